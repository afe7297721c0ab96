/*
 * Explosion variant that launches particles at speed 12 in evenly spaced directions, with no spin
 * and a random size.
 */
using System;
using UnityEngine;

public class RoundParticlesExplosion : NormalParticleExplosion {
	protected override void initParts( BaseParticle[] parts )
	{
		float angle = 0;
		int i = parts.Length;
		// Dividing by one more than the count leaves a gap: three particles go at 0, 90 and 180
		// degrees.
		int num = parts.Length + 1;
		transform.localScale = new Vector3(1, 1, 1);
		while ( i --> 0 )
		{
			BaseParticle part = parts[i];
			angle = 360f/num * i * Mathf.Deg2Rad;

			float force = 12;
			part.vX = Mathf.Cos(angle) * force;
			part.vY = Mathf.Sin(angle) * force;

			part.vR = 0;

			float scale = UnityEngine.Random.Range(0.75f, 1);
			part.transform.localScale = new Vector3(scale, scale, 1);

			part.begin();
		}
	}
}
