/*
 * A physics bubble that players kick, get trapped in and steer from inside. Puppet update slots
 * drive it. "mainUpdate" switches among idle bobbing, kick damping and grab damping.
 * "frictionControl" adds short bursts of extra drag, and "directionUpdate" mirrors the sprite
 * while someone is inside. A kick from outside can move the goat from the trapped player to the
 * kicker.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class TrappingBubble : BasicEntity{

	private bool electrified;

	public MainChar myMaster;

	private Collider attackCol;

	private Collider weakCol;

	private bool onCooldown;

	private int currSparks;

	private tk2dSprite spr;

	private Transform bubbleMaker;

	private float sinePhase;

	private bool justCollided;

	private bool isEnabled;

	private bool disabledKick;

	private bool grabbing;

	public MainChar  myGrabbed;

	private bool beginningToRelease;

	public MainChar myHitter;

	public static TrappingBubble instance;

	private ColliderContainer collectorCol;

	private int burstBubbleTimer;

	void Awake(){
		instance = this;
		colIdentity = "trappingBubble";
		collectorCol = getCollider("collectorCollision").GetComponent<ColliderContainer>();
		weakCol = transform.FindChild("colliderContainer").collider;
		spr = GetComponent<tk2dSprite>();
		bubbleMaker = transform.FindChild("bubbleMaker");
		weakCol.enabled = true;
		if(GetComponentInChildren<BoxCollider>()){
			// Keeps the bubble's own collider from colliding with its child box collider.
			Physics.IgnoreCollision(collider,GetComponentInChildren<BoxCollider>());
		}
		GameMaster.caller.Listen("ready",onReady);
	}


	protected virtual void onReady(){
		if(FPI.sessionStats.currentMode == "Collector"){
			Destroy(this.gameObject);
		}else if(FPI.sessionStats.currentMode == "Explosive Goat"){
			transform.position = new Vector3(-10000,-10000,transform.position.z);
		}
	}
	void OnDestroy(){
		instance = null;
	}

	void Start(){
		init();
		isEnabled = true;
		rig.angularVelocity = new Vector3(0,0,3);
	}

	public void getKicked (MainChar mChar, Vector3 direction){
		// The trapped player cannot kick their own bubble from here; getKickedFromInside handles
		// that.
		if(mChar == myGrabbed)return;

		// myHitter is cleared 30 ticks later by unHit.
		pup.WaitToDo(unHit,30);
		disabledKick = true;



		rig.velocity =  direction*1000;
		if(!grabbing){
			pup.SetUpdate(updateKick,"mainUpdate");
		}
		// While grabbed, updateGrab keeps the main slot and applies its own damping instead of
		// updateKick.
		rig.angularVelocity = new Vector3(0,0,10);
		if(myGrabbed != null){

			// The kicker takes the goat from the trapped player.
			if(myGrabbed.hasTheGoat && mChar != myGrabbed){
				myGrabbed.loseTheGoat();
				myHitter = mChar;
				mChar.AcquireGoat(FollowingGoat.instance);
			}
			updateGrab();
		}
	}
	void unHit(){
		myHitter = null;
	}




	void restart(){
		isEnabled = true;
	}

	void unKick(){
		weakCol.enabled = true;
		currSparks = 0;
		electrified = false;
		// Together with restart, this leaves the bubble disabled until the scheduled restart runs;
		// release schedules it 60 ticks later.
		isEnabled = false;
	}

	void OnCollisionEnter(Collision col){

		if(electrified){
			// While electrified, each hit removes 17% of the speed.
			rig.velocity = rig.velocity * 0.83f;
		}
	}

	public void grab(MainChar mChar){
		collectorCol.mediator = mChar;
		weakCol.enabled = true;
		// Pending "unkick" and "restart" calls are cancelled so an earlier release cannot
		// re-enable the bubble while it holds someone.
		pup.CancelWaitToDo("unkick");
		pup.SetUpdate(updateGrab,"mainUpdate");
		pup.CancelWaitToDo("restart");
		grabbing = true;
		myGrabbed = mChar;

		getCollider("collectorCollision").GetComponent<ColliderContainer>().mediator = mChar;

		pup.SetUpdate(furtherFriction,"frictionControl");
		pup.WaitToDo(unFurtherFriction,4,"unfurtherFriction");
		pup.SetUpdate(directionUpdate,"directionUpdate");

		NormalParticleExplosion p = Pooled.instantiate("particles/bubbles/bubbleParticle_EnterFish").GetComponent<NormalParticleExplosion>();
		p.explode(this.transform.position+new Vector3(0,0, 167));
	}



	private void directionUpdate(){
		Vector3 spsc = spr.scale;
		// Scale and offset are made positive first, so the sign depends only on the grabbed
		// player's current facing.
		spsc.x = Mathf.Abs(spr.scale.x);
		Vector3 bmpos = bubbleMaker.localPosition;
		bmpos.x = Mathf.Abs(bubbleMaker.localPosition.x);
		if(!myGrabbed.looksStraight){
			spsc.x*=-1;
			bmpos.x*=-1;
		}
		spr.scale = spsc;
		bubbleMaker.localPosition = bmpos;
		// Counts down the delay that getKickedFromInside uses to limit bubble bursts.
		burstBubbleTimer--;
	}

	void updateGrab(){
		vX = vY = 0;
		// Fast bubbles lose 7% per update and slower ones 4%.
		if(rig.velocity.magnitude>600){
			rig.velocity= rig.velocity*0.93f;
		}else{
			rig.velocity= rig.velocity*0.96f;
		}
	}
	private void removeJustCollided(){
		justCollided = false;
	}
	private void unCooldown(){
		onCooldown = false;
	}




	public void updateKick(){
		if(rig.angularVelocity.magnitude>1){
			rig.angularVelocity *=0.9f;
		}
		if(electrified){
			rig.velocity *=0.980f;
		}else if(disabledKick){
			rig.velocity *=0.94f;
		}else{
			rig.velocity*=0.88f;
		}
		// With the 0.94 factor, a 1000 speed kick falls below 1 after 112 updates, then the bubble
		// stops and returns to idle update.
		if(rig.velocity.magnitude<1){
			rig.velocity = Vector3.zero;
			pup.SetUpdate(update,"mainUpdate");
		}


	}

	public void getKickedFromInside(float vX, float vY){
		rig.velocity *= 0.96f;
		rig.velocity += new Vector3(vX*450,vY*450,0);

		pup.SetUpdate(furtherFriction,"frictionControl");
		pup.WaitToDo(unFurtherFriction,5,"unfurtherFriction");
		// The larger input axis decides the squash. For example, vX 1 and vY 0.5 give a scale of
		// 0.55 by 0.85, which then tweens back to 0.7.
		float defX = Mathf.Abs(vX);
		float defY = Mathf.Abs(vY);
		Vector3 mediumSpriteScale = new Vector3(0.7f,0.7f,1);
		if(defX > defY){
			mediumSpriteScale.x-= defX*0.15f;
			mediumSpriteScale.y+= defX*0.15f;
		}else{
			mediumSpriteScale.x+= defY*0.15f;
			mediumSpriteScale.y-= defY*0.15f;
		}
		Vector3 backToNormalScale = new Vector3(0.7f,0.7f,1);

		// The same mirroring as directionUpdate, so the squash and the rest scale face the grabbed
		// player's way.
		if(!myGrabbed.looksStraight){
			mediumSpriteScale.x*=-1;
			backToNormalScale.x*=-1;
		}


		spr.scale = mediumSpriteScale;
		pup.Tween(spr,1,new TweenParms().Prop("scale",backToNormalScale).Ease(EaseType.EaseOutElastic),"boing");
		AudioController.Play("player_dashwater_003");




		if(burstBubbleTimer <= 0){

			// Variants 4 to 9, then the next burst waits 45 to 89 ticks of directionUpdate.
			int randBubble = Random.Range(4,10);
			NormalParticleExplosion p = Pooled.instantiate("particles/bubbles/bubbleParticle_"+randBubble).GetComponent<NormalParticleExplosion>();
			p.explode(this.transform,new Vector3(10,0,117));
			burstBubbleTimer = Random.Range(45,90);
		}
	}
	public void getPushed (float vX, float vY){
		rig.velocity += new Vector3(vX*15,vY*15,0);
		// A push cancels any extra drag so the push is not damped away.
		pup.SetUpdate(null,"frictionControl");
	}

	void unFurtherFriction(){
		pup.SetUpdate(null,"frictionControl");
		// Ending the extra drag also drops a further 20% of speed.
		rig.velocity *= 0.8f;
	}
	void furtherFriction(){
		rig.velocity *= 0.92f;
	}

	public override void update(){
		if(rig.angularVelocity.magnitude>1){
			rig.angularVelocity *=0.85f;
		}
		// The phase grows 0.075 per update, so one bob cycle takes about 84 updates, while 0.98
		// damping keeps the drift small.
		sinePhase+=0.075f;
		rig.velocity*=0.98f;
		rig.velocity += new Vector3(0,Mathf.Sin(sinePhase)*4,0);

	}

	internal void release ()
	{
		electrified = false;
		// unKick clears isEnabled, and the "restart" scheduled below sets it again after 60 ticks.
		unKick();
		pup.SetUpdate(update,"mainUpdate");
		grabbing = false;
		pup.WaitToDo(restart,60,"restart");
		myMaster = null;
		myGrabbed = null;
		pup.SetUpdate(null,"directionUpdate");
		beginningToRelease = false;
		// Restores the idle spin only if the bubble has almost stopped turning.
		if(rig.angularVelocity.magnitude<1){
			rig.angularVelocity = new Vector3(0,0,3);
		}

	}
	internal void beginRelease(){
		beginningToRelease = true;
	}

	internal void trap (MainChar mainChar)
	{
		// The current occupant is let out before the new one goes in.
		if(myGrabbed){
			myGrabbed.releaseFromBubble();
		}
		collectorCol.setMediator(mainChar);

		Vector3 pos = this.transform.position;
		Vector3 pPos = mainChar.transform.position;
		// The bubble takes the character's x and y but keeps its own z.
		pos.x = pPos.x;
		pos.y = pPos.y;
		this.transform.position = pos;
		mainChar.getTrapped(this);
	}
	internal void almostStop(){
		// Reverses and shrinks the velocity; for example (100,0) becomes (-15,0).
		rig.velocity*=-0.15f;
	}
}
