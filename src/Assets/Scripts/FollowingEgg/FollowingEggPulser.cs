/*
 * A pulse ring follows a gem. init2 starts appear, which grows the ring to 0.7 at 0.6 alpha, then
 * firstPulse bursts it to 2.5 while fading it out, and canNowPulse enables pulsing after a delay
 * of 30. Once the gem calls addPulserListener, each "makeAPulse" broadcast runs pulse, and
 * pulsePool stops listening and ends the effect.
 */
using UnityEngine;
using Holoville.HOTween;

public class FollowingEggPulser : FollowingEffect
{
	bool canPulse;
	int inst;
	
	public override void init2(Transform toFol, float range)
	{
		GameMaster.caller.Listen("destroyRemains", onFinishGame);
		inst = GetInstanceID();
		pup.SetUpdate(null, "mainUpdate");
		toFollow = toFol;
		// The follow offset is taken before the ring is snapped onto the target.
		diff = transform.position - toFol.position;
		spr = GetComponent<tk2dSprite>();
		transform.position = toFol.position;
		canPulse = false;
		appear();
	}
	
	void pulse()
	{
		if(canPulse)
		{
			// The ring starts just under the gem's size (scale 1 gives 0.01) and expands to 1.3
			// times the gem's x scale while it fades to transparent.
			transform.localScale = new Vector3(toFollow.localScale.x-0.99f, toFollow.localScale.x-0.99f, 1);
			spr.color = new Color(1, 1, 1, 1);
			pup.Tween(transform, 1, new TweenParms().Prop("localScale", new Vector3(toFollow.localScale.x*1.3f, toFollow.localScale.x*1.3f, 1)).Ease(Holoville.HOTween.EaseType.EaseOutExpo), "gemPulse"+inst);
			pup.Tween(spr, 0.9f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(Holoville.HOTween.EaseType.EaseOutCubic).Delay(0.1f), "gemChangeColor"+inst);
		}
	}
	
	public void pulsePool()
	{
		// Stops the listener before ending the effect, so a pooled ring ignores later pulse
		// broadcasts.
		GameMaster.caller.CancelListen("makeAPulse", pulse);
		transform.localScale = Vector3.zero;
		finishEffect();
	}
	
	public void addPulserListener()
	{
		GameMaster.caller.Listen("makeAPulse", pulse);
	}
	
	void appear()
	{
		transform.localScale = Vector3.zero;
		spr.color = new Color(1, 1, 1, 0);
		pup.Tween(transform, 0.55f, new TweenParms().Prop("localScale", new Vector3(0.7f, 0.7f, 1)).Ease(Holoville.HOTween.EaseType.EaseOutBack, 2f).OnComplete(firstPulse), "gemPulse"+inst);
		pup.Tween(spr, 0.45f, new TweenParms().Prop("color", new Color(1, 1, 1, 0.6f)).Ease(Holoville.HOTween.EaseType.EaseOutCubic), "gemChangeColor"+inst);
	}
	
	void firstPulse()
	{
		pup.Tween(transform, 0.7f, new TweenParms().Prop("localScale", new Vector3(2.5f, 2.5f, 1)).Ease(Holoville.HOTween.EaseType.EaseOutExpo).OnComplete(canNowPulse), "gemPulse"+inst);
		pup.Tween(spr, 0.65f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(Holoville.HOTween.EaseType.EaseOutCubic), "gemChangeColor"+inst);
	}
	
	void canNowPulse()
	{
		pup.WaitToDo(() => {canPulse = true;}, 30);
	}
}
