/*
 * Animates a god face that reacts to the chest event through its Puppet's listeners, except in
 * Collector, Assassin Goat and Explosive Goat modes. Opening the eyes, the scream and the wave
 * loop each start from a separate event. The wave loop schedules itself under "godWaves" until the
 * shake-over event cancels it and raises "chestHitChestHit".
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TotoGodFace: MonoBehaviour{

	private Puppet pup;

	private GameObject projectile;

	private tk2dSprite projectileSpr;

	private Transform eyeLeftTop;

	private Transform eyeLeftBot;

	private Transform eyeRightTop;

	private Transform eyeRightBot;

	private Transform jaws;

	private int waveRot;

	void Awake(){
		pup = GetComponent<Puppet>();
		eyeLeftTop = transform.FindChild("eye_left_top").transform;
		eyeLeftBot = transform.FindChild("eye_left_bot").transform;
		eyeRightTop = transform.FindChild("eye_right_top").transform;
		eyeRightBot = transform.FindChild("eye_right_bot").transform;
		jaws = transform.FindChild("jaws").transform;
		waveRot = 1;

		// waveRot is +1 or -1 with even odds and flips after every wave, so wave spin alternates
		// from a random start.
		if(Random.value < 0.5f){
			waveRot*=-1;
		 }

	}
	void Start(){
		if(FPI.sessionStats.currentMode == "Collector" || FPI.sessionStats.currentMode == "Assassin Goat" || FPI.sessionStats.currentMode == "Explosive Goat"){
			deactivateTheGod();
		}else{
			// openYourEyes and godScream unsubscribe themselves, so they run once; chestHit stays
			// subscribed.
			pup.Listen("chestEventHasStarted",openYourEyes);
			pup.Listen("chestEventShakeOver",chestHit);
			pup.Listen("generateWaves",godScream);
		}
	}

	void godScream(){
		AudioController.Play("monster_horn_01");
		pup.CancelListen("generateWaves",godScream);
		Vector3 jawsPos = jaws.position;
		jawsPos.y-=40;
		pup.Tween(jaws,0.5f,new TweenParms().Prop("position",jawsPos).Ease(EaseType.EaseOutBounce),"jaws");
		pup.WaitToDo(generateGodWave,15);

	}
	void generateGodWave(){
		GameObject aWave = Pooled.instantiate("Toto_god_scream_wave");
		tk2dSprite aWaveSpr = aWave.GetComponent<tk2dSprite>();
		Puppet aWavePup = aWave.GetComponent<Puppet>();
		// A pooled wave keeps the values its last tween ended on (alpha 0, full scale), so both
		// are reset before the new tween.
		aWaveSpr.color = new Color(1,1,1,1);
		aWaveSpr.scale = new Vector3(0.01f,0.01f,1);
		aWave.transform.position = this.transform.position+new Vector3(0,-134,0);
		// The tween id includes the instance id so waves alive at the same time don't share a
		// tween name.
		aWave.GetComponent<Puppet>().Tween(aWaveSpr,0.8f,new TweenParms().Prop("scale",Vector3.one).Prop("color",new Color(1,1,1,0)).Ease(EaseType.EaseOutCubic).OnComplete(()=>{aWave.GetComponent<Pooled>().pool();}),"thatWaveNo"+aWave.GetInstanceID());

		// Copied to a local so the lambda keeps this wave's sign, not the field, which flips on
		// the next line.
		int waveRotten = waveRot;
		aWavePup.SetUpdate(()=>{aWaveUpdate(aWave,waveRotten);},"waveUpd");
		waveRot *=-1;
		pup.WaitToDo(generateGodWave,9,"godWaves");
	}

	/// <summary>
	/// With randRot +1 the wave turns +0.5 degrees per update, and with -1 it turns -0.5.
	/// </summary>
	void aWaveUpdate(GameObject theWave, float randRot){
		float currRotZ = 0;
		float vel = 0.5f;

		if(randRot <0.5f){
			vel *=-1;
		}
		currRotZ+=vel;
		theWave.transform.Rotate(0,0,currRotZ);
	}

	void openYourEyes(){
		pup.CancelListen("chestEventHasStarted",openYourEyes);
		Vector3 eyeTopPos = eyeLeftTop.position;
		// The top lids rise 17 and the bottom lids drop 17, so each eye opens 34 units in total.
		eyeTopPos.y+=17;
		pup.Tween(eyeLeftTop,0.5f,new TweenParms().Prop("position",eyeTopPos).Ease(EaseType.EaseOutBounce),"eyeLeftTop");

		Vector3 eyeBotPos = eyeLeftBot.position;
		eyeBotPos.y-=17;
		pup.Tween(eyeLeftBot,0.5f,new TweenParms().Prop("position",eyeBotPos).Ease(EaseType.EaseOutBounce),"eyeLeftBot");

		eyeTopPos = eyeRightTop.position;
		eyeTopPos.y+=17;
		pup.Tween(eyeRightTop,0.5f,new TweenParms().Prop("position",eyeTopPos).Ease(EaseType.EaseOutBounce),"eyeRightTop");

		eyeBotPos = eyeRightBot.position;
		eyeBotPos.y-=17;
		pup.Tween(eyeRightBot,0.5f,new TweenParms().Prop("position",eyeBotPos).Ease(EaseType.EaseOutBounce),"eyeRightBot");
	}

	void chestHit(){
		// Stops the self-rescheduling wave loop started in godScream.
		pup.CancelWaitToDo("godWaves");
		GameMaster.caller.Call("chestHitChestHit");
	}
	void deactivateTheGod(){
	}
}
