/*
 * Aura for a character that answers any attack contact with weakCollision tagged Thieving. It
 * grows from zero to full size in init2, after which its two tweens keep calling each other. Its
 * collider flips each update, so it is live on alternate ticks.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ThievingAura : BasicSimpleEntity, IPoolable
{
	private tk2dSprite spr;

	private Pooled pool;

	private List<MainChar> charsTouched = new List<MainChar>();

	public MainChar myMaster;

	private Collider col;

	public override void init()
	{
		this.spr = base.GetComponent<tk2dSprite>();
		this.pool = base.GetComponent<Pooled>();
		this.col = base.collider;
		base.init();
	}

	public void similiInit()
	{
	}

	protected virtual void attackCollision(CollisionInfo inf)
	{
		if (!inf.answering)
		{
			// Answering true marks this as a reply, so the receiver need not answer again.
			inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, "Thieving", true), SendMessageOptions.DontRequireReceiver);
		}
	}

	public void init2(MainChar master)
	{
		base.transform.localScale = new Vector3(0f, 0f, 1f);
		this.myMaster = master;
		this.reTween0();
		// Starts black at 20% alpha.
		this.spr.color = new Color(0f, 0f, 0f, 0.2f);
	}

	public override void update()
	{
		this.col.enabled = !this.col.enabled;
		base.update();
	}

	private void reTween0()
	{
		this.pup.Tween(base.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).OnComplete(new TweenDelegate.TweenCallback(this.reTween)), "shrink");
	}

	private void reTween()
	{
		this.pup.Tween(base.transform, 0.175f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInCirc).OnComplete(new TweenDelegate.TweenCallback(this.reTween0)), "shrink");
	}

	public bool canTouch(MainChar charToTouch)
	{
		// Accepts every character.
		return true;
	}

	public void almostEndFollow()
	{
	}

	public void endFollow()
	{
	}
}
