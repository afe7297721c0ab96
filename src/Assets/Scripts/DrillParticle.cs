/*
 * At Awake, tints every child sprite with the shared static theColor, so theColor has to be set
 * before the object is created.
 */
using UnityEngine;

public class DrillParticle : NormalParticleExplosion 
{
	public static Color theColor;
	private void Awake()
	{
		tk2dSprite[] sprs = GetComponentsInChildren<tk2dSprite>();
		int i = sprs.Length;
		while (i-- > 0)
		{
			sprs[i].color = theColor;
		}
	}
}
