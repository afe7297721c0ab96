/*
 * MegaBoom variant with a two-stage look. On each start, every child sprite whose name lacks
 * center springs from a flat strip to full height, the collider is on between ticks 2 and 6, and a
 * blink runs. After the pop finishes and 70 more ticks pass, all sprites collapse and the object
 * goes back to its pool.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class StealingMegaBoom : MegaBoom
{
	private tk2dSprite[] sprs;

	private Pooled pool;

	private BlinkingFlashInvisible blink;

	public float alpha = 1f;

	public override void init()
	{
		this.pool = base.GetComponent<Pooled>();
		this.blink = base.GetComponentInChildren<BlinkingFlashInvisible>();
		this.sprs = base.GetComponentsInChildren<tk2dSprite>();
		base.init();
		// Set after base.init, so this identity is the one left in colIdentity.
		this.colIdentity = "stealingMegaBoom";
	}

	protected override void commonInit()
	{
		this.alpha = 1f;
		int i = this.sprs.Length;
		while (i-- > 0)
		{
			tk2dSprite sprite = this.sprs[i];
			if (sprite.name.IndexOf("center") == -1)
			{
				sprite.transform.localScale = new Vector3(1f, 0.1f, 1f);
				// Non-center sprites start at 10% height and overshoot to full height in 0.1
				// seconds.
				this.pup.Tween(sprite.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack).OnComplete(new TweenDelegate.TweenCallback(this.finishBoom0)), "showArea" + sprite.name);
				sprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				sprite.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		// Collision window: collide after 2 ticks, unCollide after 6.
		this.pup.WaitToDo(new Action(this.collide), 2, null, 0, true);
		this.pup.WaitToDo(new Action(this.unCollide), 6, null, 0, true);
		this.blink.Blink(100, 1, 0);
		base.commonInit();
	}

	private void finishBoom0()
	{
		this.pup.WaitToDo(new Action(this.finishBoom00), 70, null, 0, true);
	}

	private void finishBoom00()
	{
		int i = this.sprs.Length;
		while (i-- > 0)
		{
			tk2dSprite sprite = this.sprs[i];
			if (sprite.name.IndexOf("center") == -1)
			{
				// Non-center sprites flatten to zero height while the center shrinks in both axes;
				// completion pools the object.
				this.pup.Tween(sprite.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseOutQuart).OnComplete(new TweenDelegate.TweenCallback(this.finishBoom)), "showArea" + sprite.name);
				sprite.color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				this.pup.Tween(sprite.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 1f)).Ease(EaseType.EaseOutQuart).OnComplete(new TweenDelegate.TweenCallback(this.finishBoom)), "showArea" + sprite.name);
			}
		}
		this.blink.stop();
	}

	private void finishBoom()
	{
		this.pool.pool();
	}
}
