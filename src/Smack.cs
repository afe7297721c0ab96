/*
 * Plays a quick impact pop: each reuse resets the sprite to half size, grows it to double over
 * 0.07 seconds with an ease-in, and returns the object to its pool when the tween completes.
 */
using Holoville.HOTween;
using UnityEngine;

public class Smack : MonoBehaviour, IPoolable
{
	private Pooled pool;

	private Puppet pup;

	private tk2dSprite spr;

	public void init()
	{
		this.spr = base.GetComponent<tk2dSprite>();
		this.pup = base.GetComponent<Puppet>();
		this.pool = base.GetComponent<Pooled>();
		this.similiInit();
	}

	public void similiInit()
	{
		this.spr.scale = new Vector3(0.5f, 0.5f, 1f);
		this.pup.Tween(this.spr, 0.07f, new TweenParms().Prop("scale", new Vector3(2f, 2f, 1f)).Ease(EaseType.EaseInQuad).OnComplete(delegate()
		{
			this.pool.pool();
		}), "tween");
	}
}
