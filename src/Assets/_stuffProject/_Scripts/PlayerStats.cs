/*
 * Plain record of one player's match counters, almost all floats starting at 0, with no methods.
 * The three static ints are shared by every instance instead of belonging to one player.
 */
using UnityEngine;

public class PlayerStats
{
	/// <summary>
	/// The MainChar this record belongs to; it is null until assigned from outside.
	/// </summary>
	public MainChar character;

	/// <summary>
	/// These are static, so creating a new PlayerStats for another player or match leaves these
	/// totals untouched.
	/// </summary>
	public static int totalTime = 0;
	public static int numGames = 0;
	public static int maxGoatTime = 0;

	public float pointsTotal;

	public float comeback = 0;

	public float repelledOnGoat = 0;
	public float repelledNotOnGoat = 0;
	public float effectiveRepel = 0;

	public float goatGet = 0;

	public float shieldAttempt = 0;

	public float timeOnGround = 0;
	public float dashingTime = 0;
	
	public float goatTimeOneTime = 0;
	public float goatTime = 0;
	
	public float crosses = 0;
	public float bombs = 0;
	
	public float explosives = 0;

	public float caughtByBomb = 0;
	public float caughtByCross = 0;

	public float coinGet = 0;
	public float coinStolenFromMagnet = 0;
	public float coinGotYoung = 0;

	public float hitOnWall= 0;
	public float hitOnWallCountdown = 0;

	public float hyperactiveCountDown = 0;
	public float hyperactive = 0;

	public float expeditionForce = 0;

	public float touchedSomeoneWithShield = 0;
	public float gotTouchedBySomeoneWithShield = 0;
	public float crownHunter = 0;

	public float slowPoints= 0;

	public float SeekerRepelled = 0;

	public float timeBeignFirst = 0;

	public float powerupsTaken = 0;

	/// <summary>
	/// These are separate fields from caughtWithBomb and caughtWithCross, and nothing here updates
	/// either pair.
	/// </summary>
	public float caughtWithBombThisExpl = 0;
	public float caughtWithCrossThisExpl = 0;

	public float caughtWithBomb = 0;
	public float caughtWithCross = 0;
	public float comebackAverage = 0;
	public float firstGoatGet = 0;
	public float receivedSlow = 0;
	public float receivedBadMagnet = 0;
	public float badMagnetCoins = 0;
	public float comebackFinal = 0;
	public float bullyStats = 0;
	public bool hasWon = false;

	/// <summary>
	/// These two have no initializer, but a float field defaults to 0 anyway.
	/// </summary>
	public float caughtByExplosive;
	public float caughtWithExplosive;
}
