/*
 * Plays its tk2d sprite animation and, when the clip completes, returns the object through its
 * Pooled component. init wires this up, and similiInit replays the animation.
 */
using UnityEngine;

public class explosionGraph : MonoBehaviour, IPoolable {
	Pooled pool;
	tk2dSpriteAnimator anim;

	// Use this for initialization
	void Start () {
		
	}

	public void init(){
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted=finishExplosion;
		pool = GetComponent<Pooled>();
		
		similiInit();
	}

	void finishExplosion (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animation) {
		pool.pool();
	}

	public void similiInit(){
		anim.Play();
	}
}
