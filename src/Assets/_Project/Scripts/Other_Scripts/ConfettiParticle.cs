/*
 * Pooled confetti piece moved each frame by the Puppet update that begin installs. update applies
 * forces and friction, then slows the piece and bends its path according to how its velocity lines
 * up with its facing, and spins it. It returns itself to the pool once it falls below y -1000.
 */
using UnityEngine;

public class ConfettiParticle : NormalParticle, IPoolable
{
	Puppet pup;
	Pooled pool;
	
	float antiThrustFriction;
	
	
	float vRy;
	float vRx;
	
	public override bool update ()
	{
		vX+=forceX; vY+=forceY;
		vX*=fX; vY*=fY;
		
		Vector3 vec = new Vector3(vX , vY , 0);
		Vector3 normalized = vec.normalized;
		Vector3 forward = transform.forward;
		// Uses whichever face points more along the motion, so the drag does not depend on which
		// way the piece is flipped.
		if(( forward - normalized).magnitude > (-forward - normalized).magnitude)
			forward = -forward;
		
		Vector3 multed = new Vector3();
		multed.x = (normalized.x * forward.x);
		multed.y = (normalized.y * forward.y);
		
		
		float mag0 = multed.magnitude;
		
		// mag0 measures how closely the facing lines up with the motion. With antiThrustFriction
		// at 0.6, full alignment keeps 40% of the speed each frame.
		float multiplier = (1 - (mag0 * antiThrustFriction));
		
		vX *= (multiplier);
		vY *= (multiplier);
		
		
		//add in turning force
		Vector3 normalized1 = ((-forward + normalized*4)*0.2f).normalized;
		vX += normalized1.x * mag0;
		vY += normalized1.y * mag0 * 0.8f;
		
		Vector3 vec2 = new Vector3(vX , vY , 0);
		transform.position += vec2;
		vRx *= 0.97f;
		vRy *= 0.97f;
		vRx += vX * 0.25f * multiplier * multiplier + Random.Range(-0.8f, 0.8f);
		vRy += vX * 0.20f * multiplier * multiplier + Random.Range(-0.8f, 0.8f);
		
		transform.Rotate (vRx, vRy, 0);
		// The return value is always false; removal happens only through pooling here.
		if(transform.position.y < -1000)
			poolMe();
		return false;
	}
	
	void poolMe()
	{
		pool.pool();
	}
	
	void upd()
	{
		update();
	}
	
	public override void begin ()
	{
		pup.SetUpdate(upd, "update");
		vRx = vRy = 0;
		base.begin ();
	}
	
	#region IPoolable implementation
	
	public void init ()
	{
		antiThrustFriction = 0.6f;
		pup = GetComponent<Puppet>();
		pool = GetComponent<Pooled>();
		fX = 0.98f;
		fY = 0.97f;
	}
	
	#endregion
	
	#region IPoolable implementation
	
	public void similiInit ()
	{
	}
	
	#endregion
}
