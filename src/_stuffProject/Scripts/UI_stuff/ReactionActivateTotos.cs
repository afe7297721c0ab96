/*
 * UI reaction that shows or hides every child UIToto when called, after resetting the shared
 * UIToto counters for the current mode.
 */
using System;
using UnityEngine;

public class ReactionActivateTotos : UIReaction
{

	public bool DeactivateInstead;
	public bool showAll = false;
	public bool showTrueColor = false;

	public float distributeSpan = 0;

	private UIToto[] totos;
	void Awake ()
	{
		overrideBaseBehavior = false;
		totos = GetComponentsInChildren<UIToto> ();
	}

	void Start(){
		Array.Sort (totos, comparer);
	}

	private int comparer(UIToto x, UIToto y){
		return y.myIndex - x.myIndex;
	}

	public override void onCalled (GameObject go, bool instant)
	{
		
		int s = totos.Length;
		UIToto.shownChars = 0;
		if (FPI.sessionStats.currentMode == "Team Goat") {
			UIToto.associateTeams();
		} else {
			UIToto.numSelected = FPI.players.Count;
		}
		// Start sorted totos by descending myIndex, so counting s down visits them in ascending
		// order. For example, indices 0 to 3 are stored as 3, 2, 1, 0, and index 0 is handled
		// first.
		while (s-- > 0) {
			if (!DeactivateInstead) {
				totos [s].show (showAll, distributeSpan, showTrueColor);
			} else {
				totos [s].hide ();
			}
		}
	}
}
