/*
 * Animates a pooled end-of-game token. show sets the sprite for FPI.currentInfo.systemName and
 * pops the scale from 0 to 1 with an elastic ease at (640, -360, -200). OnComplete then chains
 * three vertical moves: to -480 with a back ease, down to -580, and up to 80. After about 2 s in
 * all, finish returns the token to its pool. init must have cached the Puppet, sprite and Pooled
 * before show runs.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;

public class FinishGameToken : MonoBehaviour, IPoolable {

	Puppet pup;
	tk2dSprite spr;
	Pooled pool;

	public void init() {
		pup = GetComponent<Puppet>();
		spr = GetComponent<tk2dSprite>();
		pool = GetComponent<Pooled>();
	}

	public void show() {
		spr.SetSprite("winToken_" + FPI.currentInfo.systemName);
		transform.localScale = new Vector3(0, 0, 1);
		transform.position = new Vector3(640, -360, -200);
		pup.Tween(transform, 0.7f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutElastic).OnComplete(showTravel1), "pop");
	}

	void showTravel1 () {
		pup.Tween(transform, 0.5f, new TweenParms()
			.Prop("position", new PlugVector3Y(-480)).Ease(EaseType.EaseInBack, 2).OnComplete(showTravel2Y), "travelY");
	}

	/// <summary>
	/// Moves x out to 710 and then, through showTravel3X, back to 640.
	/// </summary>
	void showTravel2X () {
		pup.Tween(transform, 0.58f, new TweenParms()
			.Prop("position", new PlugVector3X(710)).Ease(EaseType.EaseInOutSine).OnComplete(showTravel3X), "travelX");

	}
	void showTravel3X (TweenEvent p_callbackData) {
		pup.Tween(transform, 0.3f, new TweenParms()
			.Prop("position", new PlugVector3X(640)).Ease(EaseType.EaseInOutSine), "travelX");

	}
	/// <summary>
	/// Dips 100 units below the previous stop with an ease-out, setting up the fast rise that
	/// follows.
	/// </summary>
	void showTravel2Y (TweenEvent p_callbackData) {
		pup.Tween(transform, 0.3f, new TweenParms()
			.Prop("position", new PlugVector3Y(-580)).Ease(EaseType.EaseOutSine).OnComplete(showTravel3Y), "travelY");

	}
	void showTravel3Y (TweenEvent p_callbackData) {
		pup.Tween(transform, 0.5f, new TweenParms()
			.Prop("position", new PlugVector3Y(80)).Ease(EaseType.EaseInCubic).OnComplete(finish), "travelY");
	}
	void finish (TweenEvent p_callbackData) {
		// Returns the token to the pool once the final rise to y 80 completes.
		pool.pool();
	}

	public void similiInit() {
	}
}
