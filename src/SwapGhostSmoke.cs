/*
 * Smoke trap that catches the nearest non-ghost character. It appears black at double size, then
 * pops after 30 ticks by shrinking and turning white. Its collider is on only between ticks 3 and
 * 8 of the pop, after which it returns to its pool. Characters that enter are collected, and 2
 * ticks after an entry the closest one receives weakCollision tagged ghostTrap.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class SwapGhostSmoke : CurseSmoke, ICollidable
{
	private Collider col;

	private tk2dSprite top2;

	private tk2dSprite back2;

	private List<Transform> touchers;

	public override void init()
	{
		base.init();
		this.col = base.collider;
		this.back2 = this.transform.FindChild("back").GetComponent<tk2dSprite>();
		this.top2 = this.transform.FindChild("top").GetComponent<tk2dSprite>();
	}

	public override void init2(Transform toFol, float range)
	{
		// A fresh list per spawn, so touchers from a previous use are not carried over.
		this.touchers = new List<Transform>();
		this.transform.localScale = new Vector3(2f, 2f, 1f);
		base.init2(toFol, range);
		this.col.enabled = false;
		this.pup.WaitToDo(new Action(this.pop), 30, null, 0, true);
		this.top2.color = new Color(0f, 0f, 0f, 1f);
		this.back2.color = new Color(0f, 0f, 0f, 1f);
	}

	private void pop()
	{
		this.top2.color = new Color(1f, 1f, 1f, 1f);
		this.back2.color = new Color(1f, 1f, 1f, 1f);
		this.pup.Tween(this.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(0.5f, 0.5f, 1f)).Ease(EaseType.EaseInBack), "pop");
		this.pup.WaitToDo(new Action(this.pop2), 3, null, 0, true);
		this.pup.WaitToDo(new Action(this.pop3), 8, null, 0, true);
	}

	private void pop2()
	{
		this.col.enabled = true;
	}

	private void pop3()
	{
		this.pool.pool();
	}

	/// <summary>
	/// Empty override turns off the base LateUpdate behaviour for this smoke.
	/// </summary>
	protected override void LateUpdate()
	{
	}

	public void enterCollision(GameObject other, string type, Bounds bounds)
	{
		if (other.GetComponent<MainChar>() && !other.GetComponent<MainChar>().isGhost)
		{
			this.touchers.Add(other.transform);
		}
		// Waiting 2 ticks lets characters entering around the same time be added before the
		// nearest is picked.
		this.pup.WaitToDo(new Action(this.enterCollision2), 2, "enterCollision2", 0, true);
	}

	private void enterCollision2()
	{
		this.touchers.Sort(new Comparison<Transform>(this.sortTouchers));
		if (this.touchers.Count > 0)
		{
			// Only the closest toucher is trapped; sortTouchers orders them by squared distance
			// from the smoke.
			this.touchers[0].SendMessage("weakCollision", new CollisionInfo(this, "ghostTrap", false), SendMessageOptions.DontRequireReceiver);
		}
	}

	private int sortTouchers(Transform x, Transform y)
	{
		return (int)((x.position - this.transform.position).sqrMagnitude - (y.position - this.transform.position).sqrMagnitude);
	}

	public Collider getCollider(string type)
	{
		return null;
	}
}
