/*
 * An effect follows a transform with a fixed offset. wobble1 and wobble2 chain into each other
 * under one tween id, alternating between scale 2.2 at -6° and scale 2.7 at -16° without end.
 */
using UnityEngine;
using Holoville.HOTween;

public class FollowingGhostOutline : FollowingEffect
{
	void Awake()
	{
	}
	
	public override void init2(Transform toFol, float range)
	{
		transform.localScale = new Vector3(1,1,1);
		toFollow = toFol;
		diff = transform.position - toFol.position;
	}
	
	void wobble1()
	{
		pup.Tween(transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(2.2f,2.2f,1))
				.Prop("rotation", new Vector3(0,0,-6)).OnComplete(wobble2), "raysMiniSize");
	}
	
	void wobble2()
	{
		pup.Tween(transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(2.7f,2.7f,1))
				.Ease(Holoville.HOTween.EaseType.EaseOutCubic)
				.Prop("rotation", new Vector3(0,0,-16)).Ease(Holoville.HOTween.EaseType.EaseOutCubic)
				.OnComplete(wobble1), "raysMiniSize");
	}
}
