/*
 * Sends each part flying away from the explosion center, using a direction jittered at random and
 * offset by the explosion forces, then scaled to a random strength. Parts are moved under this
 * object's parent and handed this object's Puppet for the trails they spawn.
 */
using UnityEngine;

public class FireworkExplosion : NormalParticleExplosion
{
    protected override void initParts(BaseParticle[] parts)
    {
        int i = parts.Length;
        Vector3 parentPos = transform.position;
        while (i-- > 0)
        {
            BaseParticle part = parts[i];

            Vector3 diff = part.transform.position - parentPos;
            diff.x += Random.Range(-randomFactor, randomFactor);
            diff.y += Random.Range(-randomFactor, randomFactor);
            diff += new Vector3(explosionXForce, explosionYForce);
            // Normalizing leaves only the strength roll below to set the speed.
            diff.Normalize();

            Vector3 diffLocal = part.transform.localPosition;
            // Local x is weighted by the Y force and local y by the X force. The spin is their
            // normalized sum times -rotationSpeed, plus a random integer from -3 to 2, then
            // halved.
            diffLocal.x *= explosionYForce;
            diffLocal.y *= explosionXForce;
            diffLocal.Normalize();

            part.vR = ((diffLocal.x + diffLocal.y) * -rotationSpeed + Random.Range(-3, 3)) * 0.5f;

            diff *= Random.Range(explosionStrengthMin, explosionStrengthMax);

            part.transform.parent = transform.parent;
            part.vX = diff.x;
            part.vY = diff.y;
			part.begin();
			
			// Set after begin, so pup is available to the particle only from its first update
			// onward.
			part.GetComponent<FireworkParticle>().pup = GetComponent<Puppet>();
        }
    }
}
