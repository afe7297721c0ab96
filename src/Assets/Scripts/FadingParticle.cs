/*
 * A particle that shrinks by a fixed random step each update, slows down and is pulled along +y.
 * Its update reports the particle as finished once the scale reaches zero.
 */
using UnityEngine;

public class FadingParticle : NormalParticle 
{
	private float scaleDecrease;
	public override bool update() 
	{
		float scale = tran.localScale.x;
		scale -= scaleDecrease;
		if (scale < 0)
		{
			scale = 0;
		}
		tran.localScale = new Vector3(scale, scale, 1);
		vX *= 0.98f;
		vY *= 0.98f;
		vY += 0.25f;
		base.update();
		return scale > 0;
	}
	
	public override void begin() 
	{
		// Example: a step of 0.05 takes a scale of 1 down to zero in 20 updates.
		scaleDecrease = Random.Range(0.09f, 0.03f);
		base.begin();
	}
}
