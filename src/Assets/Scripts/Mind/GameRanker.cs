/*
 * Tracks in-game standings. Players are grouped by allegiance, and each group shares one ranking
 * avatar. update re-sorts the groups by summed points, moves each avatar to the slot for its rank,
 * fills the leader timeline, and ends the game once the best group reaches targetScore. Several
 * copies of the component exist. Awake stores a copy as teamInstance if its name contains "Team",
 * or as instance and inst if it is neither that nor a BombModeRanker. decideWhichInstance then
 * points instance at the copy for the current mode and activates only that copy. Call
 * receivePlayer for every player, then start, which registers update, and clean before the next
 * game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GameRanker : MonoBehaviour {
	public static GameRanker instance;
	public static GameRanker teamInstance;
	public static GameRanker inst;
	public static GameRanker bombInstance;
	/// <summary>
	/// Maps each player to their group's avatar, so players of one allegiance share the same
	/// GameObject.
	/// </summary>
	protected Dictionary<MainChar, GameObject> avatars = new Dictionary<MainChar, GameObject>();
	/// <summary>
	/// Keyed by allegiance minus one. Each array is kept sorted by compareChars when players are
	/// added, and element 0 stands for the group in avatars, alive and ranking.
	/// </summary>
	public Dictionary<int, MainChar[]> mainChars = new Dictionary<int, MainChar[]>();
	/// <summary>
	/// Holds the mainChars keys, ordered best first by update.
	/// </summary>
	public int[] ranks;
	/// <summary>
	/// Local positions of ingameRanking1 to ingameRanking4; index 0 is the first-place slot.
	/// </summary>
	private Vector3[] rankPts;
	private float timelineHeight;
	private tk2dClippedSprite timeline;
	private tk2dClippedSprite timeline2;
	public static bool begun;
	public int targetScore = 50;
	public int bestScore;
	public static int _bestScoreBomb;
	public int avgScore;
	public static bool gameFinished;
	private Flasher timelineFlasher;
	private Flasher timelineFlasher2;
	private Transform edge;
	protected Puppet pup;
	private Vector3 origPlace;
	public List<int> alive;
	public bool nearDeath;
	public bool nearEnd;
	protected tk2dTextMesh pts;

	public static int bestScoreBomb {
		get {
			return _bestScoreBomb;
		}
		set {
			_bestScoreBomb = value;
			Debug.Log("bestBomb "+value);
		}
	}
	
	void Awake() {
		if (name.IndexOf("Team") == -1) {
			if (!GetComponent<BombModeRanker>()) {
				instance = inst = this;
			}
		} else {
			teamInstance = this;
			timeline2 = transform.FindChild("leader/timeline2").GetComponent<tk2dClippedSprite>();
			timelineFlasher2 = timeline2.GetComponent<Flasher>();
		}
		rankPts = new Vector3[4];
		pup = GetComponent<Puppet>();
		// i-- > 1 runs the body with i = 4, 3, 2, 1, filling rankPts[3] down to rankPts[0].
		int i = 5;
		while (i-- > 1) {
			rankPts[i-1] = transform.FindChild("ingameRanking" + i).transform.localPosition;
		}
		// BombModeRanker copies have no leader timeline, points text or edge, so the update code
		// that uses them belongs to the other copies.
		if (!GetComponent<BombModeRanker>()) {
			timeline = transform.FindChild("leader/timeline").GetComponent<tk2dClippedSprite>();
			timelineFlasher = timeline.GetComponent<Flasher>();
			pts = transform.FindChild("leader/points").GetComponent<tk2dTextMesh>();
			edge = transform.FindChild("leader/edge");
		}
		origPlace = transform.localPosition;
	}
	
	public void receivePlayer(MainChar player) {
		// Allegiance 1 maps to key 0 and to the child ingameRanking1. A later player of the same
		// allegiance re-sorts the group, so its top scorer becomes element 0.
		int a = player.allegiance - 1;
		MainChar[] b;
		GameObject gObj = transform.FindChild("ingameRanking" + (a+1)).gameObject;
		if (mainChars.TryGetValue(a, out b)) {
			List<MainChar> teamChars = new List<MainChar>(b);
			teamChars.Add(player);
			teamChars.Sort(compareChars);
			mainChars[a] = teamChars.ToArray();
		} else {
			mainChars.Add(a, new MainChar[]{player});
		}
		if (instance == teamInstance) {
			gObj.GetComponent<GameRankerTeamAvatar>().addPlayer(player.mpmyPlayer);
		}
		
		// Dictionary.Add throws on a repeated key, so each player can be received only once until
		// clean.
		avatars.Add(player, gObj);
		if (gObj.transform.FindChild("dead")) {
			gObj.transform.FindChild("dead").renderer.enabled = false;
		}
		gObj.GetComponent<tk2dSprite>().color = new Color(0f,0f,0f,1f);
		// The avatar's last name digit n picks the "ranking"+n sprite. The "_cpu" suffix is added
		// when the slot bound to n (its playerBind index plus one) is in computerBinds.
		int n = int.Parse(gObj.name.Substring(gObj.name.Length - 1));
		if (this != teamInstance) {
			gObj.GetComponent<tk2dSprite>().SetSprite("ranking" + n+(FPI.sessionStats.computerBinds.Contains(Array.IndexOf(FPI.sessionStats.playerBind,n)+1)?"_cpu":string.Empty));
		}
		
		// PointsOrb.chars is rebuilt as a new array with the player appended.
		List<MainChar> orbChars = new List<MainChar>(PointsOrb.chars);
		orbChars.Add(player);
		PointsOrb.chars = orbChars.ToArray();
	}
	
	private void addPlayerToAvatar(GameObject avatar, int p) {
	}
	
	public void start() {
		begun = false;
		alive = new List<int>();
		targetScore = FPI.sessionStats.numPointsToGet;
		PlayerStats.numGames++;
		ranks = new int[mainChars.Count];
		int i = ranks.Length;
		int pi = 4;
		// Fills ranks from the back with the present keys, scanning down from 4. For example, keys
		// {0, 2} give ranks [0, 2], and update re-sorts this initial allegiance order.
		while (i-- > 0) {
			while (!(mainChars.ContainsKey(pi)) && pi >= 0) {
				pi--;
			}
			ranks[i] = pi--;
		}
		nearDeath = false;
		nearEnd = false;
		// Hides all four avatars; the loop below re-enables only the ones belonging to present
		// groups.
		i = 5;
		while (i-- > 1) {
			GameObject gObj = transform.FindChild("ingameRanking" + i).gameObject;
			gObj.SetActive(false);
		}
		
		PuppetMaster.SetUpdate(update, "updateIngameRankings");
		// In Explosive Goat, the target is 5 and the per-tick rankings hook is removed again.
		// Group points there come from the UIToto.points entry for the player.
		if (FPI.sessionStats.currentMode == "Explosive Goat") {
			targetScore = 5;
			PuppetMaster.SetUpdate(null, "updateIngameRankings");
		}
		foreach (KeyValuePair<int, MainChar[]> temp in mainChars) {
			alive.Add(temp.Value[0].mp.myPlayer);
			GameObject gObj = avatars[temp.Value[0]];
			gObj.SetActive(true);
			
			displace(gObj, temp.Key, true);
			foreach (var mChar in temp.Value) {
				mChar.currentRanking = temp.Key;
			}
			if (FPI.sessionStats.currentMode == "Explosive Goat") {
				temp.Value[0].points = UIToto.points[temp.Value[0].mp.myPlayer-1].Count;
				bestScoreBomb = Mathf.Max(bestScoreBomb,temp.Value[0].points);
			}
		}
		GameMaster.helper.numPlayers = mainChars.Count;
		// A random fraction from 0.45 to 0.7 that sets how early the GameNearEnd call fires.
		gameNearEndRand = UnityEngine.Random.Range(0.45f,0.7f);
		update(true);
		
	}
	
	public void update() {
		update(false);
		
	}
	
	public virtual void update(bool instant) {
		// Once gameFinished is set, every later call returns here until clean clears it.
		if(gameFinished||GameMaster.gameState!=ActiveState.Play){
			return;
		}
		bool comebackFlash = false;
		// Counts down to the next brightness pulse. The new cooldown is 60 - dif*55, where dif is
		// the leader's progress through the last 500 points. For example, with target 2000 and
		// best 1750, dif is 0.5 and the cooldown is 32. Its start value of 1000000 delays pulses
		// until the near-death branch resets it to 0.
		if(cooldownFlash-- < 0){
			float dif = (bestScore - (targetScore-500))/500f;
			cooldownFlash = 60-(int)(dif*55);
			comebackFlash = true;
		}
		PlayerStats.totalTime++;
		
		// sortRank puts higher summed points first.
		System.Array.Sort(ranks, sortRank); 
		
		float best = 0;
		
		int scoreSum = 0;
		
		int i = ranks.Length;
		float gap = targetScore - bestScore;
		// Walks from last place to first, so i is the rank index of ranks[i].
		while (i-- > 0) {
			int rankId = ranks[i];
			MainChar[] mCharL = mainChars[rankId];
			int ii = mCharL.Length;
			// A group is moved only when its stored ranking differs from its new index, unless
			// instant forces every group to be placed.
			bool passRanking = mCharL[0].currentRanking != i || instant;
			int allScore = 0;
			while (ii-- > 0) {
				MainChar mChar = mCharL[ii];
				if (FPI.sessionStats.currentMode == "Explosive Goat") {
					mChar.points = UIToto.points[mChar.mp.myPlayer-1].Count;
				}
				allScore += mChar.points;
				if (passRanking) {
					mChar.currentRanking = i;
				}
			}
			ii = mCharL.Length;
			while (ii-- > 0) {
				mCharL[ii].allegianceScore = allScore;
			}
			// Adds to the comeback stat for groups more than 50 behind while the leader is within
			// 500 of the target. bestScore is the previous call's value. For example, with gap 200
			// (hdif 300) and diff 100 (squared 10000), the stat gains (7500 + 1125) * 0.001 =
			// 8.625.
			if (gap < 500 && gap > 0) {
				float diff = bestScore - allScore;
				float hdif = 500-gap;
				if (diff > 50) {
					diff *= diff;
					mCharL[0].myStats.comeback += (diff*0.75f + hdif*0.0015f*diff*0.25f)*0.001f;
				}
			}
			best = Mathf.Max(best, allScore);
			scoreSum += allScore;
			
			// Only groups within 500 of the target pulse. Brightness 0.2+dif*0.7 and duration
			// 0.05+(cooldownFlash/60)*dif*0.5 both grow as the group approaches it.
			if(comebackFlash){
				float dif = (allScore - (targetScore-500))/500f;
				if(dif>0){
					Color c = new Color(0.2f+dif*0.7f,0.2f+dif*0.7f,0.2f+dif*0.7f,1);
					float t = 0.05f+(cooldownFlash/60f)*dif*0.5f;
					avatars[mCharL[0]].GetComponent<Flasher>().flash(c, t);
				}
			}
			
			if (passRanking) {
				displace(avatars[mCharL[0]], i, instant);
				// The new leader is announced only when the group actually moved into rank 0 or
				// instant is set.
				if (i == 0) {
					firstPlaceChanged(mCharL);
				}
				
			}
			
		}
		if(comebackFlash){
			float dif = (best - (targetScore-500))/500f;
			if(dif>0){
				Color c = new Color(0.2f+dif*0.7f,0.2f+dif*0.7f,0.2f+dif*0.7f,1);
				float t = 0.05f+(cooldownFlash/60f)*dif*0.5f;
				var xt = transform.FindChild("leader").GetComponent<tk2dSprite>();
				xt.color = c;
				PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(xt, t, new TweenParms().Prop("color", new Color(0,0,0,1)).Ease(EaseType.EaseInQuad),"flash2");
			}
		}
		
		// Integer average of the group scores, stored in avgScore.
		scoreSum = scoreSum / mainChars.Count;
		// Fills the timeline by best/target, capped at 1. For example, 750 of 1500 fills half.
		// timeline2 uses the same width but only half the height.
		timeline.clipTopRight = new Vector2(Mathf.Min(best, targetScore) / targetScore, 1);
		if (timeline2 != null) {
			timeline2.clipTopRight = new Vector2(Mathf.Min(best, targetScore) / targetScore, 0.5f);
		}
		
		
		// Keeps the edge marker 1.5 units inside the timeline's right end; it is hidden while best
		// is 0.
		Vector3 pos = edge.position;
		pos.x = timeline.renderer.bounds.max.x - 1.5f;
		edge.position = pos;
		
		avgScore = scoreSum;
		bestScore = (int)best;
		pts.text = UI.spacify((int) Mathf.Min(best, targetScore));
		if (best == 0) {
			edge.renderer.enabled = false;
		} else if (!edge.renderer.enabled) {
			edge.renderer.enabled = true;
		}
		// gameFinished is set at once so further updates stop, and finishGame runs later through
		// WaitToDo.
		if (best >= targetScore) {
			gameFinished = true;
			
			PuppetMaster.WaitToDo(()=>{
				GameMaster.helper.finishGame(false, 0);
			});
		}else if (best >= targetScore - 500 && !nearDeath && targetScore > 500) {
			nearDeath = true;
			float curTime = AudioController.GetCurrentMusic().audio.time/AudioController.GetCurrentMusic().audio.clip.length;
			AudioController.StopMusic();
			PuppetMaster.WaitToDo(()=>{
				AudioController.Play("ending_chime");
			});
			PuppetMaster.WaitToDo(()=>{
				AudioController.PlayMusic("gameplay FAST");
				AudioController.GetCurrentMusic().audio.time = curTime*AudioController.GetCurrentMusic().audio.clip.length;
			},110);
			tim1 = tim2 = 0;
			cooldownFlash = 0;
			pup.SetUpdate(flashForaWhile, "flashForaWhile");
		}
		// Fires once, when best reaches the random fraction of (target - 500). For example, target
		// 1500 and fraction 0.5 trigger it at 500.
		if (best >= (targetScore - 500)*gameNearEndRand && !nearEnd) {
			GameMaster .caller.Call("GameNearEnd");
			nearEnd = true;
		}
		
	}
	
	 float gameNearEndRand;
	/// <summary>
	/// Orders group keys by summed points descending. Equal sums fall back to the lower allegiance
	/// of element 0 first.
	/// </summary>
	protected int sortRank(int x, int y) {
		int resultX = 0;
		MainChar[]mCharL = mainChars[x];
		int i = mCharL.Length;
		while (i-- > 0) {
			resultX += mCharL[i].points;
		}
		
		int resultY = 0;
		mCharL = mainChars[y];
		i = mCharL.Length;
		while (i-- > 0) {
			resultY += mCharL[i].points;
		}
		if (resultX != resultY) {
			return resultY - resultX;
		}
		return mainChars[x][0].allegiance - mainChars[y][0].allegiance;
	}
	
	int cooldownFlash = 1000000;
	
	int tim1;
	int tim2;
	/// <summary>
	/// tim1 makes it flash on every fifth call. tim2 removes the hook after the 22nd flash, when
	/// tim2++ &gt; 20 first holds. Each flash recolours the timelines to the current leader.
	/// </summary>
	private void flashForaWhile(){
			if(tim1-->0){
			}else{
				tim1=4;
				timelineFlasher.defaultColor = mainChars[ranks[0]][0].color;
				timelineFlasher.flash(Color.white, .04f);
				if (timelineFlasher2 != null) {
					if (mainChars[ranks[0]].Length > 1) {
						timelineFlasher2.defaultColor = mainChars[ranks[0]][1].color;
					} else {
						timelineFlasher2.defaultColor = mainChars[ranks[0]][0].color;
					}
					timelineFlasher2.flash(Color.white, .04f);
				}
				if(tim2++>20){
					pup.SetUpdate(null,"flashForaWhile");
				}
			}
	}
	
	/// <summary>
	/// Colours the timeline with the leader group's element 0, and timeline2 with element 1 when
	/// the group has one. It then flashes them and bumps the ranker up 30 units. firstPlaceChanged2
	/// returns it to origPlace, so repeated bumps always settle at the same spot.
	/// </summary>
	protected virtual void firstPlaceChanged(MainChar[] mCharL) {
		timeline.color = timelineFlasher.defaultColor = mCharL[0].color;
		if (timelineFlasher2 != null) {
			if (mainChars[ranks[0]].Length > 1) {
				timelineFlasher2.defaultColor = mainChars[ranks[0]][1].color;
			} else {
				timelineFlasher2.defaultColor = mainChars[ranks[0]][0].color;
			}
		}
		if (timeline2 != null) {
			if (mCharL.Length > 1) {
				timeline2.color = mCharL[1].color;
			} else {
				timeline2.color = mCharL[0].color;
			}
		}
		
		timelineFlasher.flash(Color.white, .6f);
		if (timelineFlasher2 != null) {
			timelineFlasher2.flash(Color.white, .6f);
		}
		pup.Tween(transform, .1f, new TweenParms().Prop("localPosition", transform.localPosition + new Vector3(0,30,0)).Ease(EaseType.EaseOutQuad).OnComplete(firstPlaceChanged2), "bump");
    }
	
	private void firstPlaceChanged2() {
		pup.Tween(transform, .2f, new TweenParms().Prop("localPosition", origPlace).Ease(EaseType.EaseOutBack), "bump");
	}
	
	/// <summary>
	/// Returns the points behind the bomb-mode best as a fraction of the matches needed to win,
	/// never below 0. For example, best 3, player 1 and 5 needed give 0.4.
	/// </summary>
	public float getBombHandicap(MainChar mainChar){
		int maxPoints;
		if(FPI.sessionStats.headHunter){
			maxPoints = FPI.sessionStats.numMatchesToWinBombHeadHunt;
		}else{
			maxPoints = FPI.sessionStats.numMatchesToWinBomb;
		}
		float handicap = (bestScoreBomb-mainChar.points);
		handicap /= maxPoints;
		return Mathf.Max(0,handicap);
	}
	
	/// <summary>
	/// For example, with 4 groups, ranking 0 gives 0.75 and last place gives 0.
	/// </summary>
	public float getRankPercent(MainChar mainChar){
		return (mainChars.Count-mainChar.currentRanking-1)/(float)mainChars.Count;
	}
	
	/// <summary>
	/// Sorts by points descending, with ties placing the lower mpmyPlayer first.
	/// </summary>
	private int compareChars(MainChar firstChar, MainChar nextChar) {
		int compareValue = nextChar.points - firstChar.points;
		if (compareValue == 0) {
			compareValue = firstChar.mpmyPlayer - nextChar.mpmyPlayer;
		}
		return compareValue;
	}
	
	/// <summary>
	/// Empties the player maps and orb list and stops both update hooks so the next game can
	/// receive players again.
	/// </summary>
	public void clean() {
		pup.SetUpdate(null, "flashForaWhile");
		gameFinished = false;
		avatars = new Dictionary<MainChar, GameObject>();
		mainChars = new Dictionary<int, MainChar[]>();
		PuppetMaster.SetUpdate(null, "updateIngameRankings");
		PointsOrb.chars = new MainChar[0];
	}
	
	/// <summary>
	/// Moves an avatar to rank slot i, taking 0.01 s when instant and 0.6 s otherwise. Each tween
	/// is keyed by the avatar's name.
	/// </summary>
	protected void displace(GameObject gameObject, int i, bool instant) {
		var pupMas = PuppetMaster.getStaticPuppet(ActiveState.Generic);
		if (instant) {
			if (i == 0) {
				pupMas.Tween(gameObject.transform, .01f, new TweenParms().Prop("localPosition", rankPts[i]).Ease(EaseType.EaseInOutQuart), "transit"+gameObject.name);
			} else {
				pupMas.Tween(gameObject.transform, .01f, new TweenParms().Prop("localPosition", rankPts[i]).Ease(EaseType.EaseInOutQuart), "transit"+gameObject.name);
			}
		} else {
			if (i == 0) {
				pupMas.Tween(gameObject.transform, .6f, new TweenParms().Prop("localPosition", rankPts[i]).Ease(EaseType.EaseInOutQuart), "transit"+gameObject.name);
			} else {
				pupMas.Tween(gameObject.transform, .6f, new TweenParms().Prop("localPosition", rankPts[i]).Ease(EaseType.EaseInOutQuart), "transit"+gameObject.name);
			}
		}
	}
	
	public Transform getAvatar(MainChar chr) {
		return avatars[chr].transform;
	}
	
	/// <summary>
	/// Collector always reports 0. Other modes sum the points of the group for that allegiance,
	/// which starts at 1.
	/// </summary>
	internal int teamScore(int allegiance){
		if (FPI.sessionStats.currentMode == "Collector"){
			return 0;
		}else{
			MainChar[] mCharL = mainChars[allegiance-1];
			int allScore = 0;
			int ii = mCharL.Length;
			while (ii-- > 0){
				allScore += mCharL[ii].points;
			}
			return allScore;
		}
	}
	
	/// <summary>
	/// Returns element 0 of the group, which is its top scorer as of the last receivePlayer sort.
	/// </summary>
	public MainChar allegianceMaster(int allegiance){
		return mainChars[allegiance-1][0];
	}
	
	/// <summary>
	/// Mean of the comeback stat held by each group's element 0.
	/// </summary>
	public float comebackAverage{get{
		int numP = mainChars.Count;
		float sum = 0;
		foreach(var item in mainChars){
			float comeback = item.Value[0].myStats.comeback;
			sum += (comeback)/numP;
		}
		return sum;
	}}
	
	
	public static void decideWhichInstance(){
		if(FPI.sessionStats.currentMode=="Team Goat"){
			instance = teamInstance;
			bombInstance.gameObject.SetActive(false);
			inst.gameObject.SetActive(false);
			teamInstance.gameObject.SetActive(true);
		}else if(FPI.sessionStats.currentMode=="Explosive Goat"){
			instance = bombInstance;
			bombInstance.gameObject.SetActive(true);
			inst.gameObject.SetActive(false);
			teamInstance.gameObject.SetActive(false);
		}else{
			instance = inst;
			bombInstance.gameObject.SetActive(false);
			inst.gameObject.SetActive(true);
			teamInstance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// alive holds the player numbers of group representatives. When one remains, the game ends,
	/// and outside head-hunter mode the survivor's number is queued in pointsToDistribute.
	/// finishGame runs here only while MainChar.lastBomb is false.
	/// </summary>
	internal void playerDied(MainChar mainChar)
	{
		avatars[mainChar].transform.FindChild("dead").renderer.enabled = true;
		alive.Remove(mainChar.mp.myPlayer);
		
		if (alive.Count == 1) {
			gameFinished = true;
			PuppetMaster.SetUpdate(null, "updateIngameRankings");
			if (!FPI.sessionStats.headHunter) {
				((BombModeRanker)bombInstance).pointsToDistribute.Add(alive[0]);
			}
			if (!MainChar.lastBomb) {
				GameMaster.helper.finishGame(false, 0);
			}
		}
	}

	/// <summary>
	/// Maps each avatar object's name to its current local position.
	/// </summary>
	internal Dictionary<string, Vector3> FindPositions() {
		Dictionary<string, Vector3> result = new Dictionary<string, Vector3>();
		foreach (var kpv in avatars){
			result.Add(kpv.Value.name,kpv.Value.transform.localPosition);
		}
		return result;
	}
	
	internal void playerUndied(MainChar mainChar){
		avatars[mainChar].transform.FindChild("dead").renderer.enabled = false;
		alive.Add(mainChar.mp.myPlayer);
	}
}
