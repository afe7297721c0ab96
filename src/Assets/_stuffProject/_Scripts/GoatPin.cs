/*
 * Moves a single pin marker onto a chosen transform: show reparents it and drops it from local
 * height 75 to 30, and hide lifts it back to 75. Calling show while it is already shown lifts it
 * away first, then reshows it on the new parent when that tween completes.
 */
using UnityEngine;
using Holoville.HOTween;

public class GoatPin : MonoBehaviour
{
	private bool shown;
	private Puppet pup;

	public static GoatPin inst;

	void Start ()
	{
		pup = GetComponent<Puppet> ();
		// inst is only set in Start, so it stays null until this object's first frame has run.
		inst = this;
	}

	public void hide (bool instant = true, Transform tr = null)
	{
		shown = false;
		Vector3 lp = new Vector3 (0, 75, -3);
		if (instant) {
			transform.localPosition = lp;
		} else {
			if (tr != null) {
				pup.Tween (transform, .15f, new TweenParms ().Prop ("localPosition", lp).OnComplete (delegate {
					show (tr);
				}), "move");
			} else {
				pup.Tween (transform, .15f, new TweenParms ().Prop ("localPosition", lp), "move");
			}
		}
	}

	public void show (Transform tr)
	{	
		if (shown) {
			hide (false, tr);
		} else {
			transform.parent = tr;
			transform.localPosition = new Vector3 (0, 75, -3);
			shown = true;
			pup.Tween (transform, .15f, new TweenParms ().Prop ("localPosition", new Vector3 (0, 30, -3)).Ease(Holoville.HOTween.EaseType.EaseInSine), "move");
		}
	}
}
