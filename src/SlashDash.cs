/*
 * Short-lived slash hitbox for a character: it plays a burst animation, keeps its collider on for
 * a few ticks, shrinks once the animation ends, and returns to its pool. On contact it sends the
 * other object the message named by the collision type, tagged bubble. When the other side
 * answers, it replies with weakCollision, which is how a Seeker gets knocked away. Geysers and
 * party balls it touches are triggered directly.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class SlashDash : MonoBehaviour, ICollidable, IPoolable
{
	private Puppet pup;

	private Pooled pool;

	private tk2dSprite spr;

	private tk2dSpriteAnimator spra;

	public MainChar myMaster;

	public bool initial;

	public string touchedThing;

	private string colIdentity = "bubble";

	private int touchedThings;

	public void init()
	{
		this.pool = base.GetComponent<Pooled>();
		this.pup = base.GetComponent<Puppet>();
		this.spr = base.GetComponent<tk2dSprite>();
		this.spra = base.GetComponent<tk2dSpriteAnimator>();
		this.similiInit();
	}

	public void similiInit()
	{
		base.collider.enabled = true;
		this.spra.Play("burst");
		// Assigning rather than adding the handler keeps a reused instance from calling
		// finishSlash more than once.
		this.spra.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(this.finishSlash);
		this.spr.scale = new Vector3(1f, 1f);
	}

	private void finishSlash(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		this.pup.Tween(this.spr, 0.04f, new TweenParms().Prop("scale", new Vector3(0.7f, 0.7f)).Ease(EaseType.EaseInQuad).OnComplete(new TweenDelegate.TweenCallback(this.finishSlash2)), "spspxs");
	}

	private void finishSlash2()
	{
		this.pool.pool();
	}

	private void comeBack(TweenEvent p_callbackData)
	{
		this.pup.Tween(this.spr, 0.1f, new TweenParms().Prop("scale", new Vector3(1f, 1f)).Ease(EaseType.EaseOutQuart).OnComplete(new TweenDelegate.TweenCallbackWParms(this.comeBack), new object[0]), "spspxs");
	}

	/// <summary>
	/// The initial slash is larger (2.3) and stays live 9 ticks. Otherwise scale is 1.15 + 0.15 ×
	/// advantage and the collider lasts 4 ticks; advantage 1 gives 1.3, and the two named modes
	/// force -0.1, giving 1.135.
	/// </summary>
	public void init2(bool initial = false)
	{
		// touchedThing and touchedThings record what this slash hit and are reset on each use.
		this.touchedThing = "null";
		this.touchedThings = 0;
		this.initial = initial;
		if (initial)
		{
			base.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f);
			this.pup.WaitToDo(new Action(this.disableCollider), 9, null, 0, true);
		}
		else
		{
			float advantage = this.myMaster.calculateAdvantage(null);
			if (FPI.sessionStats.currentMode == "Assassin Goat" || FPI.sessionStats.currentMode == "Explosive Goat")
			{
				advantage = -0.1f;
			}
			float scale = 1.15f + advantage * 0.15f;
			base.transform.localScale = new Vector3(scale, scale, scale);
			this.pup.WaitToDo(new Action(this.disableCollider), 4, null, 0, true);
		}
		this.spr.color = this.myMaster.SaturatedColor;
	}

	private void disableCollider()
	{
		base.collider.enabled = false;
	}

	private void finishSlash()
	{
		this.pool.pool();
	}

	public void enterCollision(GameObject other, string type, Bounds bounds)
	{
		// Sent with answering false, so the receiver may reply, unlike the reply in
		// attackCollision.
		other.SendMessage(type, new CollisionInfo(this, this.colIdentity, false), SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void attackCollision(CollisionInfo inf)
	{
		// Only unanswered messages get a reply, and the reply carries answering true, so the
		// exchange stops after one round.
		if (!inf.answering)
		{
			this.touchedThing = "enemy";
			this.touchedThings++;
			inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, this.colIdentity, true), SendMessageOptions.DontRequireReceiver);
		}
		if (inf.tag == "trappingBubble")
		{
			Vector3 vector = inf.toucher.collider.bounds.center - base.collider.bounds.center;
			vector.z = 0f;
			vector.Normalize();
		}
		else if (inf.tag == "geyser")
		{
			this.touchedThing = "geyser";
			this.touchedThings++;
			inf.toucher.GetComponent<PropellerBubble>().touch(null, default(Vector3));
		}
		else if (inf.tag == "ball")
		{
			PartyBall ball = inf.toucher.GetComponent<PartyBall>();
			if (ball != null)
			{
				// The ball is kicked with strength 20 along the line from the slash to the ball.
				Vector2 kick = ball.transform.position - base.transform.position;
				kick.Normalize();
				kick *= 20f;
				ball.getKicked(this.myMaster, kick);
			}
		}
	}

	public Collider getCollider(string type)
	{
		return null;
	}
}
