/*
 * One-shot rays burst tied to a followed transform. init2 resets scale, rotation and alpha to
 * 0.55, records the offset to the target, then runs a 0.05 s tween to startScale with a -6 degree
 * tilt. Its completion starts a 0.4 s grow to endScale and -16 degrees while the sprite fades to
 * alpha 0. The end of the scale tween hands off to finishEffect.
 */
using UnityEngine;
using Holoville.HOTween;

public class MiniRaysChangeColor : FollowingEffect
{

	private float theRange;
	[SerializeField]
	private float startScale;
	[SerializeField]
	private float endScale;
	// Use this for initialization
	void Awake ()
	{
	
	}


	public override void init2 (Transform toFol, float range)
	{
		transform.localScale = new Vector3 (startScale, startScale, 1);
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		spr.color = new Color (1, 1, 1, .55f);
		toFollow = toFol;
		theRange = range;
		diff = transform.position - toFol.position;
		startEffect ();
	}

	private void startEffect ()
	{
		pup.Tween (transform, .05f, new TweenParms ().Prop ("localScale", new Vector3 (startScale, startScale, 1)).Prop ("rotation", new Vector3 (0, 0, -6))
			.OnComplete (finishingEffect), "raysMiniSize");
	}

	private void finishingEffect ()
	{
		pup.Tween (transform, .4f, new TweenParms ().Prop ("localScale", new Vector3 (endScale, endScale, 1)).Ease (Holoville.HOTween.EaseType.EaseOutCubic).Prop ("rotation", new Vector3 (0, 0, -16))
			.Ease (Holoville.HOTween.EaseType.EaseOutCubic).OnComplete (completedEffect), "raysMiniSize");
		
		// The fade key includes the string form of toFollow, so bursts on different targets use
		// different keys.
		pup.Tween (spr, .4f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 0)).Ease (Holoville.HOTween.EaseType.EaseOutCubic),
			"raysMiniColor" + toFollow);
	}

	public void completedEffect ()
	{		
		finishEffect();
	}

}
