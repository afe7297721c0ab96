/*
 * A particle flashes white on begin and fades to black after 0.2 s; it drives the tween through
 * its parent's Puppet.
 */
using UnityEngine;
using Holoville.HOTween;

public class GemParticle : NormalParticle
{
	tk2dSprite spr;
	Puppet pup;
	int inst;

	void Awake()
	{
		spr = GetComponent<tk2dSprite>();
		// The Puppet comes from the parent, so the particle must already be parented when Awake
		// runs.
		pup = transform.parent.GetComponent<Puppet>();
		inst = GetInstanceID();
	}
	
	public override void begin()
	{
		spr.color = Color.white;
		pup.Tween(spr, 0.5f, new TweenParms().Prop("color", Color.black).Delay(0.2f), "gemPartFlash"+inst);
		base.begin();
	}
}
