/*
 * The explosion aims each particle away from the explosion center with random jitter and the
 * rotated force, and scales it by a random strength. Its spin comes from its local position, and
 * it is then reparented and started.
 */
using UnityEngine;

public class LavaBurstExplosion : NormalParticleExplosion
{
	protected override void initParts(BaseParticle[] parts)
	{
		int pN = parts.Length;
		Vector3 merBasePos = transform.position;
		Quaternion rot = transform.rotation;
		while(pN-- > 0)
		{
			BaseParticle p = parts[pN];
			Vector3 dif = p.transform.position - merBasePos;
			dif.x += Random.Range(-randomFactor, randomFactor);
			dif.y += Random.Range(-randomFactor, randomFactor);
			// The force vector is rotated by the explosion's rotation, so the burst turns with the
			// object.
			dif += rot*new Vector3(explosionXForce,explosionYForce);
			dif.Normalize();
			Vector3 locValue = p.transform.localPosition;
			// The local position is scaled crosswise (x by the y force, y by the x force) before
			// it feeds the spin.
			locValue.x *= explosionYForce;
			locValue.y *= explosionXForce;
			locValue.Normalize();
				//added rotation to the particles
			p.vR = (((locValue.x+locValue.y)*-rotationSpeed+ Random.Range(-3,3))*0.5f);
			dif *= Random.Range(explosionStrengthMin, explosionStrengthMax);
			p.vX = dif.x;
			p.vY = dif.y;
			// Reparenting to the explosion's parent lets the particles move independently of the
			// emitter.
			p.transform.parent = transform.parent;
			p.begin();
		}
	}
}
