/*
 * Pooled explosion graphic. init wires the animator's completion callback and the pool, and
 * similiInit resets the transform and colour and plays the current mode's clip. When the clip
 * finishes, the graphic moves 30 along z and is tweened to fade, rotate and grow. The end of the
 * transform tween returns it to the pool.
 */
using UnityEngine;
using Holoville.HOTween;
public class explosionGraphFrost : MonoBehaviour, IPoolable
{
	private Pooled pool;
	private tk2dSpriteAnimator anim;
	Puppet pup;
	void Start()
	{
		// similiInit uses anim, which only init assigns, so init must already have run.
		pup = GetComponent<Puppet> ();
		similiInit ();
	}

	public void init(){
		anim = GetComponent<tk2dSpriteAnimator> ();
		anim.AnimationCompleted = finishExplosion;
		pool = GetComponent<Pooled>();
		similiInit();
	}
	
	private void finishExplosion(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animation){
		// In "Explosive Goat" mode it flashes orange, darkens to 0.8-alpha black, fades out after
		// a delay of 30 and turns only to -10. Otherwise it fades over 1 and turns to -37.2.
		if (FPI.sessionStats.currentMode == "Explosive Goat") {
			anim.Sprite.color = new Color(1,0.68235299f,0,1);
			pup.Tween (anim.Sprite, 0.2f, new TweenParms ().Prop ("color", new Color (0,0,0,0.8f)), "finishExplosion2");
			pup.WaitToDo (() => {
				pup.Tween (anim.Sprite, .6f, new TweenParms ().Prop ("color", new Color (0, 0, 0, 0)), "finishExplosion2");
			}, 30);
			pup.Tween (transform, 1f, new TweenParms().Prop("rotation", new Vector3(0,0,-10.0f)).Prop("localScale", new Vector3(1.38f,1.38f,1)).OnComplete(completeExplosion), "finishExplosion1");
		} else {
			pup.Tween (anim.Sprite, 1f, new TweenParms ().Prop ("color", new Color (0,0,0,0)), "finishExplosion2");
			pup.Tween (transform, 1f, new TweenParms ().Prop ("rotation", new Vector3 (0, 0, -37.2f)).Prop ("localScale", new Vector3 (1.38f, 1.38f, 1)).OnComplete (completeExplosion), "finishExplosion1");
		}
		transform.Translate(0,0,30.0f);
	}
	
	void completeExplosion(){
		pool.pool();
	}
	
	public void similiInit(){
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		anim.Sprite.color = new Color(0,0,0,1);
		if (FPI.sessionStats.currentMode == "Explosive Goat") {
			anim.Play("explosionBomb");
		}else {
			anim.Play("explosion");
		}
	}
}
