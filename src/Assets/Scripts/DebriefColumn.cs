/*
 * Drives one podium pillar of the debrief screen from events broadcast on Master.caller. Start
 * registers the listeners and collects the star-socket children. reset then picks the socket group
 * matching the session's win count as slot, which setNumMatchsWon and getTarget read, so reset
 * must run before either of them. Lowering swaps per-column PuppetMaster updates under a key built
 * from the column's x position: first the pillar sinks, then its points writing. The shared
 * toLower count lets the last column to land trigger FPI.showMedalsForReal.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;

public class DebriefColumn : MonoBehaviour {

	[System.NonSerialized]
	public Transform columnWriting;

	/// <summary>
	/// Shared by all columns and decremented in lower as each column reaches the floor; the column
	/// that brings it to zero or below schedules the medal reveal.
	/// </summary>
	public static int toLower;

	Vector3 initPosition;
	float lowerSpeed;
	[System.NonSerialized]
	public int index;
	List<Transform> slots = new List<Transform>();
	Page myMedals;
	Transform slot;
	/// <summary>
	/// Holds the z of the last socket scanned in Start; reset returns the chosen socket to this
	/// depth.
	/// </summary>
	float slotZ;

	protected virtual void Start () {
		Master.caller.Listen("undoColumns", undo);
		Master.caller.Listen("hidePillars", onHidePillars);
		Master.caller.Listen("lowerPillars", onLowerPillars);
		Master.caller.Listen("showMedals", onShowMedals);
		Master.caller.Listen("CastShadow", onCastShadow);
		myMedals = transform.FindChild("ColumnContainer/MedalDisplay").GetComponent<Page>();
		myMedals.hide(true);

		columnWriting = transform.FindChild("ColumnContainer/writings");
		initPosition = columnWriting.localPosition;
		int i = columnWriting.childCount;
		// Walks the children from last to first and keeps those whose name contains "starSocket".
		while(i-- > 0) {
			Transform t = columnWriting.GetChild(i);
			if(t.name.Contains("starSocket")) {
				slots.Add(t);
				slotZ = t.localPosition.z;
			}
		}

	}

	void onCastShadow() {
		transform.FindChild("ColumnContainer/shadow").GetComponent<SpriteRenderer>().enabled = true;
	}

	protected void undo() {
		reset();
		gameObject.SetActive(false);
	}

	protected virtual void onHidePillars() {
		myMedals.hide(true);
		transform.FindChild("ColumnContainer/shadow").GetComponent<SpriteRenderer>().enabled = false;
	}

	/// <summary>
	/// Pushes every socket to z -3000, except the one named "starSockets" plus numMatchesToWin (for
	/// example "starSockets3"), which returns to slotZ. In Explosive Goat mode that socket stays
	/// pushed back but still becomes slot.
	/// </summary>
	public virtual void reset() {
		int i = slots.Count;
		while(i-- > 0) {
			Vector3 pos = slots[i].localPosition;
			pos.z = -3000;
			if(slots[i].name == ("starSockets" + FPI.sessionStats.numMatchesToWin)) {
				if(FPI.sessionStats.currentMode != "Explosive Goat") {
					pos.z = slotZ;
				}
				slot = slots[i];
			}
			slots[i].localPosition = pos;
		}

		if(FPI.sessionStats.currentMode == "Explosive Goat") {
			columnWriting.FindChild("points").renderer.enabled = false;
		}
		else {
			columnWriting.localPosition = initPosition;
			// The points label sits at y 48.27 when more than three wins are needed outside
			// Collector mode, and at y 92 otherwise.
			if(FPI.sessionStats.numMatchesToWin > 3 && FPI.sessionStats.currentMode != "Collector") {
				columnWriting.FindChild("points").localPosition = new Vector3(-3, 48.26904f, 0);
			}
			else {
				columnWriting.FindChild("points").localPosition = new Vector3(-3, 92, 0);
			}
			columnWriting.FindChild("points").renderer.enabled = true;
		}

	}

	void onShowMedals() {
		if(gameObject.activeSelf) {
			// The delay is 15 times this column's position in FPI.instance.ranks, so medals appear
			// in rank order.
			PuppetMaster.WaitToDo(showMedal, FPI.instance.ranks.IndexOf(index) * 15, "column " + (int)transform.position.x);
		}
	}

	void showMedal() {
		if(gameObject.activeSelf) {
			myMedals.show(false, false);
			foreach(MedalDisplay disp in GetComponentsInChildren<MedalDisplay>()) {
				disp.showMedal(FPI.instance.medalsToPlayers[index], index);
			}
		}
	}

	void onLowerPillars() {
		if(gameObject.activeSelf) {
			lowerSpeed = 0;
			PuppetMaster.SetUpdate(lower, "column " + (int)transform.position.x);
		}
	}

	/// <summary>
	/// Speed follows s = (s + 0.33) * 0.99 each tick: 0.3267 on the first tick, rising toward about
	/// 32.7.
	/// </summary>
	void lower() {
		lowerSpeed += 0.33f;
		lowerSpeed *= 0.99f;
		Vector3 pos = transform.position;
		pos.y -= lowerSpeed;
		if(pos.y <= -785) {
			pos.y = -785;
			if(-- toLower <= 0) {
				PuppetMaster.WaitToDo(() => {
					FPI.showMedalsForReal();
				}, 45);
			}
			// Replaces this column's update with lowerWriting under the same key, and lowerSpeed
			// carries over so the writing keeps the pillar's speed.
			PuppetMaster.SetUpdate(lowerWriting, "column " + (int)transform.position.x);
		}
		transform.position = pos;
	}

	void lowerWriting() {
		lowerSpeed += 0.33f;
		lowerSpeed *= 0.99f;
		Transform t = columnWriting.FindChild("points");
		Vector3 pos = t.position;
		pos.y -= lowerSpeed;
		// Clearing the keyed update once the label is below y -1000 ends the column's animation.
		if(pos.y < -1000) {
			PuppetMaster.SetUpdate(null, "column " + (int)transform.position.x);
		}
		t.position = pos;
	}

	/// <summary>
	/// Walks star numbers from numMatchesToWin down to 1. Star i shows the sprite for medals[i - 1]
	/// when i is at most medals.Count, and is hidden otherwise, or always in Explosive Goat mode.
	/// For example, with 3 to win and medals ["gold", "silver"], star3 is hidden, star2 gets
	/// "tokenPillar_silver" and star1 gets "tokenPillar_gold".
	/// </summary>
	public void setNumMatchsWon(List<string> medals, bool isWinning = false) {
		Transform t = slot;
		int i = FPI.sessionStats.numMatchesToWin + 1;
		int stop = medals.Count;
		while(i-- > 1) {
			if(i <= stop && FPI.sessionStats.currentMode != "Explosive Goat") {
				tk2dSprite star = t.FindChild("star" + i).GetComponent<tk2dSprite>();
				star.SetSprite("tokenPillar_" + medals[i - 1]);
				t.FindChild("star" + i).renderer.enabled = true;
				// When winning, only the newest star (i equal to medals.Count) flashes: it starts
				// white and tweens to black over 0.2 s.
				if(i == stop && isWinning) {
					star.color = new Color(1, 1, 1, 1);
					PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(star, 0.2f, new TweenParms()
						.Prop("color", new Color(0, 0, 0, 1)), "flashTokenAtTarget");
				}
			}
			else {
				t.FindChild("star" + i).renderer.enabled = false;
			}
		}
	}

	internal Transform getTarget(int p) {
		// Looks up star p inside the socket group that reset chose.
		return slot.FindChild("star" + p);
	}
}
