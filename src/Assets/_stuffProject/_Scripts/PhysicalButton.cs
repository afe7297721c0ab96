/*
 * Dash-touched button that runs the UI action named by function, then ignores touches until the
 * cooldown ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class PhysicalButton : DashReacter
{
	private Puppet pup;
	private bool cooldowning;
	[SerializeField]
	private string function;
	private Vector3 origPos;
	public static bool feedback;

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
			cooldowning = true;
			pup.WaitToDo (stopCoolDown, 12);
			Vector3 posToGo = origPos + transform.up * -10;
			UI.callFromString (function);
			// feedback is static and shared by all buttons. One press consumes it, so the bump
			// plays only when feedback was set to true beforehand.
			if (feedback) {
				pup.Tween (transform, .05f, new TweenParms ().Prop ("localPosition", posToGo).Ease (Holoville.HOTween.EaseType.EaseOutQuad).OnComplete (comeBack), "bump");
				feedback = false;
			}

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
