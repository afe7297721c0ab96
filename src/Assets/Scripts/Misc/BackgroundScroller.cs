/*
 * Each enable snaps the object to a fixed start and loops a linear tween to an end position under
 * the id "loop". Disabling kills that tween, so re-enabling never stacks a second loop.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
	Puppet pup;
	void Awake ()
	{
		pup = GetComponent<Puppet>();
	}

	void OnEnable ()
	{
		transform.localPosition = new Vector3(727.1102f, -146.386f, 243.8418f);
		pup.Tween (transform, 5, new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(1087.11f, -47.98462f, 243.8418f)).Ease(Holoville.HOTween.EaseType.Linear).Loops(-1), "loop");
	}

	void OnDisable ()
	{
		pup.GetTween("loop").Kill();
	}
}
