using UnityEngine;
using Holoville.HOTween;

public class DebriefColumnCollector : DebriefColumn {

	public static DebriefColumnCollector instance;

	[SerializeField]
	GameObject propeller;

	Tweener tween;

	/// <summary>
	/// Replaces the base Start entirely: no medal, lowering or shadow listeners, and no socket
	/// lookup.
	/// </summary>
	protected override void Start () {
		Master.caller.Listen("undoColumns", undo);
		Master.caller.Listen("hidePillars", onHidePillars);
		Master.caller.Listen("unite", onUnite);
		instance = this;
	}

	// the medal's parts unite on the column, then its token shows the new medal (FPI.showMedalAcquire)
	void onUnite (string medalLevel) {
		PuppetMaster.WaitToDo(() => Master.caller.Call("updateTargetToken", medalLevel), 40);
	}

	/// <summary>
	/// Does nothing, so undo only deactivates the object.
	/// </summary>
	public override void reset () {
	}

	protected override void onHidePillars() {
		propeller.SetActive(false);
	}

	public void propel() {
		propeller.SetActive(true);
	}

}
