/*
 * Gives every child tk2dSprite an endless squash-and-stretch loop while the object is enabled. The
 * sequences are kept so they can be killed on disable, or before rebuilding on the next enable.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PillarPropeller : MonoBehaviour
{

	List<Sequence> tweens;
	void OnEnable ()
	{
		if (tweens != null) {
			int s = tweens.Count;
			while (s-- > 0) {
				tweens [s].Kill ();
			}
		}
		tweens = new List<Sequence> ();

		int i = 0;
		foreach (tk2dSprite spr in GetComponentsInChildren<tk2dSprite>()) {
			Sequence sq = new Sequence ();
			sq.loops = -1;
			sq.autoKillOnComplete = false;
			// The starting scale equals the last step's target, so each loop wraps without a jump.
			spr.transform.localScale = new Vector3 (1.6f, .5f, 1);

			sq.Append (HOTween.To (spr.transform, .07f,
				new TweenParms ().Ease (EaseType.EaseInSine).Prop ("localScale", new Vector3 (.7f, 1.4f, 1))));
			sq.Append (HOTween.To (spr.transform, .06f,
				new TweenParms ().Ease (EaseType.EaseOutSine).Prop ("localScale", new Vector3 (.9f, 1.14f, 1))));
			sq.Append (HOTween.To (spr.transform, .1f,
				new TweenParms ().Ease (EaseType.EaseInOutSine).Prop ("localScale", new Vector3 (1, 1, 1))));
			
			sq.Append (HOTween.To (spr.transform, .1f,
				new TweenParms ().Ease (EaseType.EaseOutSine).Prop ("localScale", new Vector3 (1.2f, .7f, 1))));
			sq.Append (HOTween.To (spr.transform, .1f,
				new TweenParms ().Ease (EaseType.EaseInOutSine).Prop ("localScale", new Vector3 (1.6f, .5f, 1))));
			
			tweens.Add (sq);
			// Staggers the sprites by a quarter cycle. The steps total 0.43 s, so sprite 1 starts
			// at 0.1075 s, and sprite 4 lands on a full cycle, in step with sprite 0.
			sq.position = sq.duration * (i++ / 4f);
			sq.Play ();

	
		}
	}

	void OnDisable ()
	{
		int s = tweens.Count;
		while (s-- > 0) {
			tweens [s].Kill ();
		}
		tweens = new List<Sequence> ();
	}
}
