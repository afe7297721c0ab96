using UnityEngine;
using Holoville.HOTween;

public class DebriefColumnCollector : DebriefColumn {

	public static DebriefColumnCollector instance;

	[SerializeField]
	GameObject propeller;

	Tweener tween;

	protected override void Start () {
		Master.caller.Listen("undoColumns", undo);
		Master.caller.Listen("hidePillars", onHidePillars);
		instance = this;
	}

	public override void reset () {
	}

	protected override void onHidePillars() {
		propeller.SetActive(false);
	}

	public void propel() {
		propeller.SetActive(true);
	}

}
