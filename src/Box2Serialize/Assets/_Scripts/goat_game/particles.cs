/*
 * Particle behaviours built on NormalParticle and FollowingEffect: rising bubbles that wander, a
 * coin burst that shrinks and fades, and dust that slows and shrinks away. Each update returns
 * whether the particle stays alive.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class BubbleParticle : NormalParticle 
{
	private float ang;
	private float angTarget;
	private int refreshAng = 4;
	
	void Awake()
	{
		forceY = 0.135f;
		fX = 0.96f;
		fY = 0.96f;
	}
	
	public override bool update()
	{
		Vector3 v = new Vector3();
		v.x = Mathf.Cos(ang)*1.5f;
		v.y = Mathf.Sin(ang)*1.5f;
		if(v.y < 0)
		{
			v.y *= 0.5f;
		}
		transform.position += v;
		// Blends ang toward angTarget, closing 80% of the gap each step, since (a + 4t)*0.2 = 0.2a
		// + 0.8t.
		ang = (ang + angTarget*4)*0.2f;

		// Because the decrement is postfix, refreshAng 1 refreshes the angle on the third update
		// and refreshAng 2 on the fourth.
		if(refreshAng -- < 0)
		{
			newAngle();
		}
		
		base.update();
		return transform.position.y < 30f;		
	}
	
	void newAngle()
	{
		refreshAng = UnityEngine.Random.Range(1,3);
		angTarget = UnityEngine.Random.Range(0f, 6.3f);
	}
}

public class CoinExplosion : FollowingEffect
{
	public Color col;
	public int lvl;
	
	public virtual void init2(Transform toFol, float range)
	{
		toFollow = toFol;
		diff = transform.position - toFol.position;
		spr.color = col;
		Color colFinal = col;
		colFinal.a = 0;

		// Starts at four times its final scale, then shrinks to 0.5*lvl while fading to
		// transparent over 0.3 s.
		spr.scale = new Vector3(2*lvl, 2*lvl, 1);

		pup.Tween(spr, 0.3f, new TweenParms().Prop("scale", new Vector3(0.5f*lvl, 0.5f*lvl, 1)).Prop("color", colFinal).Ease(EaseType.EaseOutCubic), "showArea");

	}
}

public class DustParticle : NormalParticle 
{

	int startShrink;
	float shrink;
	
	void Awake()
	{
		startShrink = 35;
		shrink = transform.localScale.x;
		forceY = 0f;
	}
	
	public override bool update()
	{
		// Shrinking starts on the 35th update. From scale 1 it takes 19 shrinks of 0.85 to reach
		// 0.05 or below, which ends the particle.
		if((--startShrink <= 0))
		{
			shrink *= 0.85f;
			transform.localScale = new Vector3(shrink, shrink, 1);	
		}

		vX *= 0.925f;
		vY *= 0.925f;

		
		base.update();
		return transform.localScale.x > 0.05f;		
	}
}
