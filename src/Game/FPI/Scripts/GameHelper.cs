/*
 * Runs one match session. init subscribes handlers to GameMaster.caller signals and schedules
 * timed work through PuppetMaster, so it must run before those signals are raised. On "ready",
 * onReady spawns every player and schedules the "set" and "go" signals. Power-up boxes come from
 * spawnBonus, timed first by onStartPower and then by beginNewPowerup, which shares
 * prevPowerUpSpawnTime with it. finishGame picks the finish popup, the debrief and their timing by
 * mode. destroy clears the static references that this session set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameHelper
{
	public int numPlayers;
	int timeTillNextSpawn;
	public TargetChallengeMode targetMode;
	public bool bubbleLevel;
	public GameObject currentBonus;
	/// <summary>
	/// Last power-up delay chosen. beginNewPowerup reads it to pull the next delay toward the other
	/// side of its range.
	/// </summary>
	int prevPowerUpSpawnTime;
	/// <summary>
	/// Counts update calls so that propagation runs only on every fourth call.
	/// </summary>
	int propagationPhase;

	int cToSpawn = 13;

	public GameHelper (Initializer initializer)
	{
	}

	public void init ()
	{
		GameMaster.caller.Listen ("beginGameplay", onBeginGameplay);
		GameMaster.caller.Listen ("ready", onReady);

		BaseParticle.particleCam = GameMaster.cam;
		AdjustmentCamera.instance.associatedCam = GameMaster.cam.GetComponent<tk2dCamera> ();
		GameMaster.caller.Listen ("dieBegin", onDieBegin);

		// Explosive Goat skips the "startPower" timer. It gets a single scheduled spawn at the
		// initial target instead, just below.
		if (FPI.sessionStats.currentMode != "Explosive Goat")
		{
			GameMaster.caller.Listen ("startPower", onStartPower);
		}
		Pooled.preload ("GoatFollower");
		Pooled.preload ("SlashDash");
		Pooled.preload ("simplePts");
		Pooled.preload ("particles/totoParticles");

		GameMaster.canPause = false;

		if (FPI.sessionStats.currentMode == "Explosive Goat")
		{
			PuppetMaster.WaitToDo (() => {spawnBonus (true);}, 60, "spawnBonus", ActiveState.Play, 0, true);
		}
		
		if (FPI.sessionStats.currentMode != "Collector")
		{
			// Collector mode never propagates AI identifiers.
			PuppetMaster.SetUpdate (updatePropagation, "updatePorpagation", ActiveState.Play, 0, true);
		}

		FPI.firstTimeGoat = true;
	}

	void updatePropagation ()
	{
		// The count goes 1, 2, 3, 4. At 4, propagate runs and the count resets to 0.
		propagationPhase++;
		if (propagationPhase > 3)
		{
			AIidentifier.propagate ();
			propagationPhase = 0;
		}
	}

	public void onStartPower ()
	{
		if (FPI.sessionStats.currentMode == "Assassin Goat")
		{
			return;
		}
		// A frequency of 0, or a locked game, schedules no power-up at all. A negative frequency
		// keeps the previous delay.
		if (GameMaster.mainStats.powerupFrequency == 0 || !Master.stats.progressionStats.unlockedGame)
		{
			return;
		}
		if (GameMaster.mainStats.powerupFrequency == 1)
		{
			prevPowerUpSpawnTime = Random.Range (600, 1500);
		}
		else if (GameMaster.mainStats.powerupFrequency > 1)
		{
			// Higher frequencies shorten the delay. With frequency 2 and a roll of 1000, the delay
			// is 1000/2+100 = 600.
			prevPowerUpSpawnTime = Random.Range (600, 1500) / GameMaster.mainStats.powerupFrequency + 100;
		}
		PuppetMaster.WaitToDo (() => {spawnBonus ();}, prevPowerUpSpawnTime, "spawnBonus", ActiveState.Play, 0, true);
	}

	public void spawnBonus (bool init = false)
	{
		// Spawns only while no bonus is tracked, so at most one box is held in currentBonus.
		if (currentBonus == null)
		{
			BonusTarget bContainerTarget = BonusTarget.getTarget ();

			// This check comes before the init substitution, so even the initial spawn is skipped
			// when getTarget finds nothing.
			if (bContainerTarget == null)
				return;

			if (init)
			{
				bContainerTarget = BonusTarget.initialTarget;
			}
			GameObject bonus;
			if (FPI.sessionStats.currentMode != "Explosive Goat")
			{
				bonus = Pooled.instantiate ("PowerBox");
			}
			else
			{
				bonus = Pooled.instantiate ("PowerBoxBomb");
			}
			currentBonus = bonus;
			// The scale is set while the box has no parent, so it has unit world scale. Unity
			// keeps that world scale when the box is then parented under the target's parent.
			bonus.transform.parent = null;
			bonus.transform.localScale = Vector3.one;
			bonus.transform.parent = bContainerTarget.transform.parent;
			bonus.GetComponent<BonusBlock> ().init2 (bContainerTarget, init);
		}
	}
	public void onReady ()
	{
		((BombModeRanker)GameRanker.bombInstance).pointsToDistribute = new List <int> ();
		FPI.instance.setSound (UI.getItem ("sound").GetComponent<Slider> ());
		MainChar.startDelay = 0;
		foreach (int i in FPI.players)
		{
			// A player listed in computerBinds gets the AI prefab.
			spawnPlayer (i, FPI.sessionStats.computerBinds.Contains (i));
		}
		// The began flag makes the tutorial page show only on the first ready of a session.
		if (!FPI.sessionStats.began)
		{
			if (Master.stats.settingsStats.showTuto)
			{
				PuppetMaster.WaitToDo (() => {UI.getPage ("sc_tuto_" + FPI.sessionStats.currentMode).show (false, false);}, 15, ActiveState.Generic, 0, true);
			}
			FPI.sessionStats.began = true;
		}
		// "set" and the start sound fire 90 after ready. go then raises "go" 85 later, at 175 in
		// total.
		PuppetMaster.WaitToDo (() => {GameMaster.caller.Call ("set");
			AudioController.Play ("beginGame");}, 90, ActiveState.Play, 0, false);
		PuppetMaster.WaitToDo (go, 90, ActiveState.Play, 0, false);
		
		ControllerPage.inputBlocked = false;
		FPI.instance.setAllParticlesColor ("GameHelper");
	}

	void go ()
	{
		PuppetMaster.WaitToDo (() => {GameMaster.caller.Call ("go");}, 85, ActiveState.Play, 0, false);
		FPI.instance.showGo ();
	}

	void onBeginGameplay ()
	{
	}

	public void StopRightThere ()
	{
		// With a delay of 0, the pause state is set on the next tick. unStop restores it 60 later.
		PuppetMaster.WaitToDo (() => {GameMaster.playState = GameMaster.gameState = ActiveState.PlayAlternative;}, 0, ActiveState.Generic, 0, true);
		PuppetMaster.WaitToDo (() => {
			unStop ();}, 60, ActiveState.Generic, 0, true);
	}

	public void unStop ()
	{
		// Both states are restored only if nothing else changed gameState in the meantime.
		// Otherwise only playState goes back to Play.
		if (GameMaster.gameState == ActiveState.PlayAlternative)
		{
			GameMaster.playState = GameMaster.gameState = ActiveState.Play;
		} else
		{
			GameMaster.playState = ActiveState.Play;
		}
	}

	void onDieBegin ()
	{
		UI.hideGroup ("hud");
		GameMaster.canPause = false;
	}

	public void update ()
	{
		updateTime ();
	}

	void updateTime ()
	{
	}

	/// <summary>
	/// forceLast ends the series for charToWin, which is used directly as an index into
	/// UIToto.points.
	/// </summary>
	public void finishGame (bool forceLast = false, int charToWin = 0)
	{
		FPI.instance.beginGameEnd ();
		GameMaster.caller.Call ("finishGame");
		GameMaster.canPause = false;
		// PauseMusic is also repeated at delays 2, 4 and 10, alongside StopMusic below.
		AudioController.PauseMusic (0);
		PuppetMaster.WaitToDo (() => {AudioController.PauseMusic (0);}, 2, ActiveState.Generic, 0, true);
		PuppetMaster.WaitToDo (() => {AudioController.PauseMusic (0);}, 10, ActiveState.Generic, 0, true);

		if (FPI.sessionStats.currentMode == "Collector")
		{
			UI.getPage ("pop_finish2").show (false, false);
			PuppetMaster.WaitToDo (() => {GameMaster.gameState = ActiveState.Interface;}, 120, ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebrief0, 50, "showDebrief0", ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebriefCollector, 70, "showDebrief", ActiveState.Generic, 0, true);
		}
		else if (FPI.sessionStats.currentMode == "Explosive Goat")
		{
			((BombModeRanker)GameRanker.bombInstance).distributePoints ();
			int whoWon = 0;
			if (!forceLast)
			{
				// Takes the first entry of alive, shifted down by one to index UIToto.points.
				whoWon = GameRanker.instance.alive [0] - 1;
			}
			else
			{
				FPI.last = true;
				whoWon = charToWin;
			}
			if (FPI.sessionStats.headHunter)
			{
				((BombModeRanker)GameRanker.bombInstance).distributePoints ();
				// In head-hunt mode no level name is added here. The series ends when the winner's
				// count reaches the head-hunt threshold, or when forceLast is set.
				FPI.last = UIToto.points [whoWon].Count >= FPI.sessionStats.numMatchesToWinBombHeadHunt || forceLast;
			}
			else
			{
				// Records the level as a win for this player. Reaching numMatchesToWinBomb marks
				// the final match.
				UIToto.points [whoWon].Add (FPI.currentInfo.systemName);
				FPI.last = UIToto.points [whoWon].Count >= FPI.sessionStats.numMatchesToWinBomb;
			}

			UI.getPage ("pop_finish2").show (false, false);
			// In Collector and bomb modes the debrief follows at 50 and 70, and the interface
			// state at 120. Other modes use 200, 220 and 270.
			PuppetMaster.WaitToDo (() => {GameMaster.gameState = ActiveState.Interface;}, 120, ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebrief0, 50, "showDebrief0", ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebriefBomb, 70, "showDebrief", ActiveState.Generic, 0, true);
		}
		else
		{
			UI.getPage ("pop_finish").show (false, false);
			PuppetMaster.WaitToDo (() => {GameMaster.gameState = ActiveState.Interface;}, 270, ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebrief0, 200, "showDebrief0", ActiveState.Generic, 0, true);
			PuppetMaster.WaitToDo (FPI.instance.showDebrief, 220, "showDebrief", ActiveState.Generic, 0, true);
		}

		AudioController.StopMusic ();
		//to make the fadeout work
		PuppetMaster.WaitToDo (() => {GameMaster.caller.Call ("destroyRemains"); AudioController.PauseMusic (0);}, 4, ActiveState.Generic, 0, true);

		AudioController.Play ("ui_finishstinger_000");
		// For every mode, the token on pop_finish is named after the current level.
		UI.getPage ("pop_finish").transform.FindChild ("token").GetComponent <tk2dSprite> ().SetSprite ("winToken_" + FPI.currentInfo.systemName);
	}

	public void destroy ()
	{
		// Clears static targets and references so the next session does not reach objects from
		// this one.
		BonusTarget.wipeTargets ();
		GameRanker.instance.clean ();
		AdjustmentCamera.instance.associatedCam = null;
		FollowingGoatTeam.inst = null;
	}


	internal void spawnPlayer (int player, bool isAI)
	{
		SpawnPoint spawnPoint = SpawnPoint.spawnPointStart ();
		GameObject toInstantiate;
		{
			if (!isAI)
			{
				toInstantiate = (GameObject)GameObject.Instantiate (Resources.Load ("MainChars/MainChar"));
			}
			else
			{
				toInstantiate = (GameObject)GameObject.Instantiate (Resources.Load ("MainChars/AI Char"));
			}
			toInstantiate.GetComponent <MainChar> ().setPlayer (player);
			spawnPoint.spawnForStart (toInstantiate.GetComponent<MainChar> ());
			// Only on the underwater level in Collector mode, each player gets a bubble placed one
			// unit lower on z than its spawn point. The player takes it on when landing.
			if (FPI.currentInfo.systemName == "level_05_underwater" && FPI.sessionStats.currentMode == "Collector")
			{
				TrappingBubble bub = Pooled.instantiate ("ElecBall").GetComponent <TrappingBubble> ();
				Vector3 posB = spawnPoint.transform.position;
				posB.z -= 1;
				bub.transform.position = posB;
				toInstantiate.GetComponent <MainChar> ().bubbleWhenLand = bub;
			}
			else
			{
				toInstantiate.GetComponent <MainChar> ().bubbleWhenLand = null;
			}
		}
	}

	internal void targetTouched ()
	{
	}

	internal void showAllBonuses ()
	{
	}

	internal void beginNewPowerup ()
	{
		if (FPI.sessionStats.currentMode == "Explosive Goat")
		{
			return;
		}
		// With 4 characters, decrease is 2. That gives min 880, max 1860, midpoint 1370 and steps
		// 1096 and 1644. A previous delay under 1096 draws from 1370 to 1860; one over 1644 draws
		// from 880 to 1370. Anything in between uses the full range.
		int decrease = GameRanker.instance.mainChars.Count - 2;
		int min = 1000 - decrease * 60;
		int max = 2100 - decrease * 120;
		int range = (int)((max + min) * 0.5f);
		int stepMin = (int)((max + min) * 0.4f);
		int stepMax = (int)((max + min) * 0.6f);
		if (prevPowerUpSpawnTime < stepMin)
		{
			min = range;
		}
		else if (prevPowerUpSpawnTime > stepMax)
		{
			max = range;
		}
		int nextTime = Random.Range (min, max);
		if (GameMaster.mainStats.powerupFrequency > 1)
		{
			nextTime /= GameMaster.mainStats.powerupFrequency;
		}
		{
			// Applied on every call. A draw of 1500 at frequency 1 becomes 1320.
			nextTime = (int)(nextTime * 0.88f);
		}
		prevPowerUpSpawnTime = nextTime;
		PuppetMaster.WaitToDo (() => {spawnBonus ();}, nextTime, "spawnBonus", ActiveState.Play, 0, true);
	}
}
