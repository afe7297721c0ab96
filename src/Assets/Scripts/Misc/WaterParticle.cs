/*
 * Tunes NormalParticle with damping and a constant downward force, and makes its spin decay by 2%
 * each update.
 */
using Holoville.HOTween;
using UnityEngine;

public class WaterParticle : NormalParticle
{
	private void Awake ()
	{
		fX = 0.93f;
		fY = 0.945f;
		forceY = -0.4f;
	}

	public override bool update ()
	{
		vR*=0.98f;
		return base.update ();
	}
}
