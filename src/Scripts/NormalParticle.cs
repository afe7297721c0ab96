/*
 * Particle step: adds constant forces, damps the velocity, moves relative to par and spins; it
 * returns false once the particle drops below y -1000.
 */
using UnityEngine;

public class NormalParticle : BaseParticle
{
	public float forceX;
	public float fX = 0.978f;
	public float fY = 0.980f;
	public float forceY = -0.5f;

	public override bool update ()
	{
		vX += forceX;
		vY += forceY;

		// E.g. vY 0 with forceY -0.5 becomes -0.49 after one step.
		vX *= fX;
		vY *= fY;

		tran.Translate(vX, vY,0,par);
		tran.Rotate(0,0,vR);
		return tran.position.y > -1000;
	}
}
