/*
 * Runs the timed target challenge. Players register through receivePlayer; reset clears the lists
 * and removes the update callback; start places three targets and registers update on the Puppet.
 * Each update advances time once GameRanker.begun is true, ranks players, and shows the team total
 * and a shrinking timeline. Near the end it spawns a burst of extra targets, switches the music
 * and flashes the timeline before finishing the game. Spawn points form a pool:
 * spawnNewTargetSingle takes one out for each live target, and Target returns it through
 * addPosition.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class TargetChallengeMode : MonoBehaviour
{
	public static TargetChallengeMode instance;

	/// <summary>
	/// Free spawn points; a point leaves this list while a target stands on it.
	/// </summary>
	public List<Transform> targetSpawnPoints0;
	/// <summary>
	/// The last five points used, excluded from the next pick.
	/// </summary>
	private Queue<Transform> lastPoints;
	private tk2dClippedSprite timeline;
	private Flasher timelineFlasher;
	private Transform edge;
	private tk2dTextMesh time;
	private Puppet pup;
	private tk2dTextMesh pts;
	private int maxTime;
	private int currentTime;
	public int bestScore;
	private bool nearDeath;
	private Vector3[] rankPts;
	private int tim1;
	private int tim2;
	/// <summary>
	/// Extra spawns left in the closing burst; set to 12 or 8 when the end phase starts.
	/// </summary>
	private int burst = 4;
	bool gameFinished = false;
	private int currentTimeBetweenTarget;

	public List<MainChar> mainChars = new List<MainChar> ();

	void Awake ()
	{
		instance = this;

		lastPoints = new Queue<Transform>(5);
		targetSpawnPoints0 = new List<Transform>();
		pup = GetComponent<Puppet>();
		timeline = transform.FindChild ("leader/timeline2").GetComponent<tk2dClippedSprite>();
		pts = transform.FindChild ("leader/points").GetComponent<tk2dTextMesh>();
		timelineFlasher = timeline.GetComponent<Flasher>();
		edge = transform.FindChild ("leader/edge");
	}

	public void receivePlayer (MainChar player)
	{
		mainChars.Add (player);
	}

	public void reset ()
	{
		mainChars = new List<MainChar> ();
		lastPoints = new Queue<Transform> (5);
		targetSpawnPoints0 = new List<Transform> ();
		nearDeath = gameFinished = false;
		pup.SetUpdate (null, "targetChallengeUpdate");
	}

	static System.Action iw = null;

	internal void start ()
	{
		GameRanker.begun = false;
		currentTime = 0;
		maxTime = 60 * 60;//1 minute
		GameMaster.helper.numPlayers = mainChars.Count;

		// The instant pass ranks players and draws the UI without advancing time.
		update (true);
		
		PointsOrb.chars = mainChars.ToArray ();
		pup.SetUpdate (update, "targetChallengeUpdate");
		


		spawnNewTargetSingle ();
		spawnNewTargetSingle ();
		spawnNewTargetSingle ();
	}

	/// <summary>
	/// Sort comparer: more points first, and on a tie the lower mp.myPlayer first.
	/// </summary>
	int compareChars (MainChar firstChar, MainChar nextChar)
	{
		int res = nextChar.points - firstChar.points;
		if (res == 0){
			res = firstChar.mp.myPlayer-nextChar.mp.myPlayer;
		}
		return res;
	}

	void update ()
	{
		update (false);
	}

	void update (bool instant)
	{
		if (!instant && GameRanker.begun){
			currentTime++;
		}

		if (nearDeath){
			//spawn extra targets
			if (currentTimeBetweenTarget -- <= 0){
				if (--burst <= 1){
					currentTimeBetweenTarget = 9999999;
				}else{
					currentTimeBetweenTarget = UnityEngine.Random.Range(2,6);
				}
				spawnNewTargetSingle();
			}
		}

		float max = 0;
		int totalPts = 0;
		mainChars.Sort(compareChars);
		// After the sort, currentRanking becomes the sorted index, 0 for the leader.
		for (int i = mainChars.Count; i --> 0;){
			MainChar player = mainChars[i];
			totalPts += player.points;
			max = Mathf.Max (max, player.points);
			MainChar.topPlayerSkillzPts = Mathf.Max (MainChar.topPlayerSkillzPts, player.mySkillz);
			if (player.currentRanking != i || instant){
				player.currentRanking = i;
			}
		}

		if (currentTime == 0) {
			edge.renderer.enabled = false;
		} else if (!edge.renderer.enabled) {
			edge.renderer.enabled = true;
		}

		// With maxTime 3600, the end phase starts at 2700 for one player and 2940 for several.
		int seconds = 15;//how many seconds before the game ends
		if (mainChars.Count > 1){
			seconds = 11;
		}
		if (currentTime >= maxTime && !gameFinished) {
			gameFinished = true;
			GameMaster.helper.finishGame (false,0);
		} else if (currentTime >= maxTime - 60*seconds && !nearDeath) {

			spawnNewTargetSingle();
			nearDeath = true;
			currentTimeBetweenTarget = 5;
			if (mainChars.Count > 1){
				burst = 12;
			}else {
				burst = 8;
			}
			// Keeps the playback position as a fraction, so the fast track resumes at that
			// fraction of its length after the chime.
			float curTime = AudioController.GetCurrentMusic().audio.time / AudioController.GetCurrentMusic().audio.clip.length;
			AudioController.StopMusic();
			PuppetMaster.WaitToDo(() => AudioController.Play("ending_chime"), 1);
			PuppetMaster.WaitToDo(() => 
				                      AudioController.PlayMusic("gameplay FAST").audio.time = curTime*AudioController.GetCurrentMusic().audio.clip.length, 110
				);

			timelineFlasher.defaultColor = timeline.color;
			tim1 = tim2 = 0;
			pup.SetUpdate (flashForaWhile, "flashForaWhile");


		}
		bestScore = totalPts;
		pts.text = UI.spacify (totalPts);
		// At currentTime 1800 the visible fraction is 0.5.
		timeline.clipTopRight = new Vector2 (1 - Mathf.Min (currentTime, maxTime) / (float)maxTime, 1);
		Vector3 pos = edge.position;
		// The edge marker rides the timeline's right bound, 1.5 inside.
		pos.x = timeline.renderer.bounds.max.x - 1.5f;
		edge.position = pos;
	}

	internal void targetTouched (Target target)
	{
		// In the end phase touched targets are not replaced; only the burst spawns new ones.
		if (!nearDeath){
			spawnNewTargetSingle (target);
		}else {
			
		}
	}

	void flashForaWhile ()
	{
		// Flashes on every fifth call and stops after the 22nd flash.
		if (tim1-- <= 0) {
			tim1 = 4;
			timelineFlasher.flash (Color.white, 0.04f);

			if (tim2++ > 20){
				pup.SetUpdate(null, "flashForaWhile");
			}
		}
	}

	void spawnNewTargetSingle (Target target = null)
	{
		Transform pos;
		// Filters a copy so the pool stays intact, and returns without spawning if no point is
		// free or every free one is excluded.
		List<Transform> allowed = new List<Transform>(targetSpawnPoints0.ToArray ());

		if (allowed.Count < 1){
			return;
		}

		foreach (Transform pt in lastPoints) {
			allowed.Remove (pt);
		}
		if (target != null)	{
			allowed = getAllowedTargets(allowed, target.transform.position);
		}
		if (allowed.Count < 1){
			return;
		}
		int index = UnityEngine.Random.Range(0, allowed.Count);

		pos = allowed [index];
		targetSpawnPoints0.Remove(pos);
		lastPoints.Enqueue (pos);
		// Trims the history to five; the constructor's 5 is only the queue's initial capacity.
		if (lastPoints.Count > 5){
			lastPoints.Dequeue();
		}
		spawnTargetWithCoords (pos);
	}

	void spawnTargetWithCoords (Transform pos)
	{
		GameObject go = Pooled.instantiate("Target");
		// The target takes the point's parent and local position.
		go.transform.parent = pos.parent;
		go.transform.localPosition = pos.localPosition;
		go.GetComponent<Target>().init2(pos);
	}

	/// <summary>
	/// Keeps points whose distance from pos is between a random minimum (200 to 399) and a random
	/// maximum (600 to 1199, or 10000 when multi). If none qualify, it returns the unfiltered list
	/// so a spawn can still happen.
	/// </summary>
	List<Transform> getAllowedTargets (List<Transform> allowed, Vector3 pos, bool multi = false)
	{
		float min = UnityEngine.Random.Range(200,400);
		float max;
		if (multi){
			max = 10000;
		}else {
			max = UnityEngine.Random.Range(600, 1200);
		}
		List<Transform> res = new List<Transform>();
		foreach (Transform tform in allowed){
			Vector3 newPos = tform.position;
			float dist = (pos-newPos).magnitude;

			if (dist >= min && dist <= max){ //target +200 units away
				res.Add (tform);
			}
		}
		if (res.Count < 1) {
			return allowed;
		}
		return res;
	}

	public void addPosition (Transform pos)
	{
		targetSpawnPoints0.Add (pos);
	}

	internal void clearTargets ()
	{
		targetSpawnPoints0.Clear ();
	}
}
