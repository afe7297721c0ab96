/*
 * Pooled reward star for the debrief. show lifts it into view and keeps it bobbing, gotoTarget
 * later flies it onto a target transform, and arrival triggers the next debrief steps before the
 * star returns to its pool. FPI.last picks the final-debrief branch at each stage: longer waits, a
 * spotlight, confetti and medals instead of music and ending the debrief. goingToTarget is the
 * shared flag that stops the bob loop once the flight starts.
 */
using UnityEngine;
using Holoville.HOTween;

public class RewardStar : MonoBehaviour {

	Puppet pup;
	tk2dSprite spr;
	Pooled pool;
	public float vR;
	Transform target;
	public float myValue;
	public int myIndex;
	bool goingToTarget;

	SpinnerEmitter[] emit;

	void Awake(){
		spr = GetComponent<tk2dSprite> ();
		pup = GetComponent<Puppet> ();
		pool = GetComponent<Pooled> ();
		emit = GetComponentsInChildren<SpinnerEmitter> ();
	}

	public void show(){
		spr.SetSprite ("winToken_" + FPI.currentInfo.systemName);

		goingToTarget = false;
		// For example, a star placed at (x, 0, 0) jumps to (x, 80, -100) and rises over 2 s to (x,
		// 110, -100). The fixed start height of 80 ignores the height it was placed at.
		Vector3 end = transform.position;
		end.z -= 100;
		end.y += 110;
		transform.position = new Vector3 (end.x, 80, end.z);
		pup.Tween (transform, 2, new TweenParms ().Prop ("position", end).Ease (Holoville.HOTween.EaseType.EaseInOutSine).OnComplete(show2), "getOut");

		if (FPI.last) {
			spotlight();
			pup.WaitToDo(delegate{AudioController.Play("ui_debrief_end_000");},32);
		} else {
			pup.WaitToDo(delegate{AudioController.Play("ui_debrief_mid_000");},28);
		}

	}

	void show2(){
		// show2 and show3 chain each other, moving 20 up then 20 down. Both test goingToTarget, so
		// the bob stops once gotoTarget2 has run.
		if(!goingToTarget) pup.Tween (transform, 1, new TweenParms ().Prop ("position", transform.position + new Vector3(0,20,0)).Ease (Holoville.HOTween.EaseType.EaseInOutSine).OnComplete(show3), "getOut");
	}

	void show3(){
		if(!goingToTarget)pup.Tween (transform, 1, new TweenParms ().Prop ("position", transform.position - new Vector3(0,20,0)).Ease (Holoville.HOTween.EaseType.EaseInOutSine).OnComplete(show2), "getOut");
	}

	void spinningUpdate(){
		transform.Rotate (new Vector3 (0, 0, vR));
	}

	/// <summary>
	/// Only records the target. The actual flight waits 40, or 80 on the final debrief, under the
	/// key wait.
	/// </summary>
	public void gotoTarget(Transform target, Color col){
		this.target = target;
		if (!FPI.last)
			pup.WaitToDo (gotoTarget2, 40, "wait");
		else 
			pup.WaitToDo (gotoTarget2, 80, "wait");
	}

	void slowDown(TweenEvent p_callbackData){
		pup.Tween (this, .83f, new TweenParms ().Prop ("vR", 0).Delay (1.54f).OnComplete (delegate {
			pup.WaitToDo (gotoTarget2, 10);
		}), "rotSpeed");
	}

	void gotoTarget2(){
		foreach (SpinnerEmitter emt in emit){
			emt.stopEmit();
		}
		goingToTarget = true;
		pup.SetUpdate (null, "spin");
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		pup.WaitToDo (delegate {
			pup.Tween (this, 1, new TweenParms ().Prop ("vR", 0), "rotSpeed");
		}, 30);
		// The destination is read from target.position at this moment, so later movement of the
		// target is not followed.
		pup.Tween (transform, .4f, new TweenParms ().Prop ("position", target.position).Ease (Holoville.HOTween.EaseType.EaseInBack, .5f).OnComplete (onTarget), "getOut");
		pup.Tween (spr, .3f, new TweenParms ().Prop ("scale", new Vector3 (.6f, .6f, 1)).Ease (Holoville.HOTween.EaseType.EaseInOutQuart).Delay (.1f), "getOut2");

	}

	void onTarget(){
		if (!FPI.last) {
			AudioController.PlayMusic("menu");
			FPI.canEndDebrief ();
			GameMaster.camShaker.shock (20, 5, 15, 8, .5f, 0);
		} else {
			// The buy pop-up is scheduled only while the full game is still locked.
			if (!Master.stats.progressionStats.unlockedGame) 
				PuppetMaster.WaitToDo (delayedPopUpPleaseBuyGameFromFinalDebrief, 45, "delayBuyPopUp");

			// The particle camera is switched to the UI camera before the confetti spawns at this
			// star.
			BaseParticle.particleCam = UI.Cam;
			FPI.explodeInConfettisOrWhatever (myIndex, transform.position);
			PuppetMaster.WaitToDo (FPI.showMedals, 80);
		}
		Master.caller.Call ("starOnTarget");

		FPI.shaker.shock (20, 5, 15, 8, .5f, 0);
		Pooled.instantiate ("ticercle", transform.position + new Vector3(0,0,.0001f));
		// Returning to the pool comes last, after the position has been used for the ring spawn.
		pool.pool ();

	}

	void delayedPopUpPleaseBuyGameFromDebrief(){
		FPI.instance.pleaseBuyGameFromDebrief ();
	}

	void delayedPopUpPleaseBuyGameFromFinalDebrief(){
		FPI.pleaseBuyGameFromFinalDebrief();
	}

	void spotlight(){
		// Moves the Spotlight page's x under this star, keeping its y and z.
		UI.getPage ("Spotlight").show (false, false);
		Vector3 pos = UI.getPage ("Spotlight").transform.position;
		pos.x = transform.position.x;
		UI.getPage ("Spotlight").transform.position = pos;
	}

	void flash(){
		UI.getPage ("sc_debrief").hide (true);
		UI.getItem ("whiteFlash").gameObject.SetActive (true);
		PuppetMaster.WaitToDo (delegate {
			FPI.instance.debriefing = false;
		}, 120);
		Transform ts = UI.getItem ("whiteFlash").transform;
		tk2dSprite spr = ts.GetComponent<tk2dSprite> ();
		Vector3 pos = transform.position;
		pos.z -= 100;
		ts.position = pos;
		ts.localScale = Vector3.one;
		spr.color = new Color (1, 1, 1, 1);
		Sequence sq = new Sequence (new SequenceParms ().OnComplete (hideFlash));
		sq.Insert (0, HOTween.To (ts, .3f, new TweenParms ().Prop ("localScale", new Vector3 (60, 60, 1)).Ease (Holoville.HOTween.EaseType.EaseOutQuart).OnComplete (delegate {UI.getPage ("sc_winner" + myIndex).show (false, false);})));
		sq.Insert (.6f, HOTween.To (spr, 1, new TweenParms ().Prop ("color", new Color (1, 1, 1, 0)).Ease (Holoville.HOTween.EaseType.EaseInCubic)));			
		sq.Play ();
	}

	void hideFlash(){
		UI.getItem ("whiteFlash").gameObject.SetActive (false);
	}	
}
