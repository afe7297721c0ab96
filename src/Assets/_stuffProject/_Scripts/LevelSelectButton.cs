/*
 * Level-select button hit by a dash. It either steps the level choice left or right through
 * Master.caller, or, with goUp, opens the game parameter display in two stages. It then plays a
 * short bump away from its start position and back. A cooldown blocks repeat touches until
 * stopCoolDown runs.
 */
using UnityEngine;
using Holoville.HOTween;

public class LevelSelectButton : DashReacter
{
	private Puppet pup;
	private bool cooldowning;
	private Vector3 origPos;
	[SerializeField]
	private bool goLeft = false;
	[SerializeField]
	private bool goUp = false;

	// Use this for initialization
	void Awake ()
	{
		pup = GetComponent<Puppet> ();
		origPos = transform.localPosition;
	}

	public override string touch (MainChar mChar, Vector3 normal)
	{
		if (cooldowning) {
			return "";
		} else {
			if (!goUp) {

				Master.caller.Call (goLeft ? "levelGoLeft" : "levelGoRight");
			} else {
				FPI.instance.showGameParameters0 ();
				PuppetMaster.WaitToDo (FPI.instance.showGameParameters, 3);
			}
			cooldowning = true;
			pup.WaitToDo (stopCoolDown, 12);
			// The bump moves 10 units along the transform's axes: left by default, up when goUp is
			// set, and right when neither goUp nor goLeft is set.
			Vector3 posToGo = origPos + transform.right * -10;
			if (goUp) {
				posToGo = origPos + transform.up * 10;
			} else if (!goLeft) {
				posToGo = origPos + transform.right * 10;
			}
			pup.Tween (transform, .05f, new TweenParms ().Prop ("localPosition", posToGo).Ease (Holoville.HOTween.EaseType.EaseOutQuad).OnComplete (comeBack), "bump");
		}
		return "";
	}

	void comeBack (TweenEvent p_callbackData)
	{
		pup.Tween (transform, .18f, new TweenParms ().Prop ("localPosition", origPos).Ease (Holoville.HOTween.EaseType.EaseInQuad), "bump");
	}

	void stopCoolDown ()
	{
		cooldowning = false;
	}
}
