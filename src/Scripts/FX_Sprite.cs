/*
 * Pooled one-shot sprite effect: similiInit plays the animated sprite, and its completion callback
 * returns the object to the pool.
 */
using UnityEngine;

[RequireComponent(typeof(Pooled))]
[RequireComponent(typeof(Puppet))]
public class FX_Sprite : MonoBehaviour, IPoolable
{
	private tk2dAnimatedSprite sprite;
	private Pooled pool;

	public void init()
	{
		sprite = GetComponent<tk2dAnimatedSprite>();
		pool = GetComponent<Pooled>();
		// Plain assignment, so this replaces any completion delegate set earlier on the sprite.
		sprite.animationCompleteDelegate = onCompletePool;
		
	}
	
	private void onCompletePool (tk2dAnimatedSprite sprite, int clipId)
	{
		pool.pool();
	}

	public void similiInit()
	{
		sprite.Play();
	}
}
