/*
 * Shows a goat falling into a collectible orb when the level starts, and gives the player a
 * following goat when the orb is collected. Awake lifts the inner goat and queues a tween that
 * drops it in, with a separate landing for the underwater level. In Collector and Explosive Goat
 * modes the "ready" event destroys the orb. On collection, collect spawns effects, creates the
 * follower through Pooled, hands it to the toucher and raises "startPower".
 */
using UnityEngine;
using Holoville.HOTween;

public class Orb: BasicCollectible{

	private Transform goat;
	private Puppet goatPup;
	private tk2dSpriteAnimator goatAnimator;
	private float goatLocationZ;
	public string goatToInstantiate = "GoatFollower";
	public virtual void Awake(){
		GameMaster.caller.Listen("ready",this.onReady);
		goat = transform.FindChild("goatInside");
		goatPup = goat.GetComponent<Puppet>();
		// The goat starts 630 units above its rest spot, and the tween in startFallIntro brings it
		// down to the local origin.
		goat.localPosition = goat.localPosition + new Vector3(0,630,0);
		goatAnimator = goat.GetComponent<tk2dSpriteAnimator>();

		goatAnimator.Play("fall");
		if(FPI.currentInfo.systemName != "level_05_underwater"){
			goatPup.WaitToDo(startFallIntro,15);
		}else{
		
			goatToInstantiate = "GoatFollowerUnderwater";
			goatPup.WaitToDo(startFallIntroUnderWater,15);
		}
	}
	void startFallIntro(){
		// The tween targets Vector3.zero, which also zeroes z, so the z is saved here and goatLand
		// puts it back.
		goatLocationZ = goat.localPosition.z;
		goatPup.Tween(goat,1.175f,new TweenParms().Prop("localPosition",Vector3.zero).Ease(EaseType.EaseInQuad).OnComplete(goatLand),"goatArrival");
	
	}
	void startFallIntroUnderWater(){
		goatLocationZ = goat.localPosition.z;
		goatPup.Tween(goat,1.175f,new TweenParms().Prop("localPosition",Vector3.zero).Ease(EaseType.EaseInSine).OnComplete(goatLandUnderwater),"goatArrival");
	}
	void goatLand(){
		goat.localPosition = new Vector3(0,0,goatLocationZ);
		goatAnimator.Play("land");
		GameMaster.camShaker.shock(20,4,4,8,0.5f,0);
		// getBackToIdle removes this callback once it runs, so the switch to idle happens only
		// after the land animation.
		goatAnimator.AnimationCompleted = getBackToIdle;
	}
	void goatLandUnderwater(){
		goat.FindChild("bubbleIntro").gameObject.SetActive(false);
		GameMaster.camShaker.shock(20,4,4,8,0.5f,0);
		Pooled.instantiate("particles/bubbles/bubbleParticle_introFall").GetComponent<NormalParticleExplosion>().explode(goat.position);
	}
	void getBackToIdle(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2){
		goatAnimator.AnimationCompleted =null;
		goatAnimator.Play("idle");
	}


	protected virtual void onReady(){
		if(FPI.sessionStats.currentMode == "Collector" || FPI.sessionStats.currentMode == "Explosive Goat"){
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	protected virtual void weakCollision(CollisionInfo inf){
		collect(inf.toucher);
		// Only a collision that is not itself an answer gets a reply, so the two objects don't
		// keep messaging each other.
		if(!inf.answering)inf.toucher.SendMessage("attackCollision", new CollisionInfo(this,colIdentity,true),SendMessageOptions.DontRequireReceiver);
	}
	protected override void collect (MonoBehaviour toucher)
	{
		// The cast throws if the toucher is not a MainChar.
		MainChar mChar = (MainChar)toucher;
		// The counter and all three effects happen before the FollowingGoat check, so they also
		// happen when the early return below keeps the orb in place.
		mChar.myStats.firstGoatGet++;
		NormalParticleExplosion p = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		NormalParticleExplosion p2 = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		NormalParticleExplosion p3 = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		p3.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		// p flies at four times the character's velocity and p2 at one times it, while p3 keeps
		// its own force.
		p.explosionXForce = mChar.vX*4;
		p.explosionYForce = mChar.vY*4;
		p2.explosionXForce = mChar.vX;
		p2.explosionYForce = mChar.vY;
		p.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		p2.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		GameObject follower;
		// Only one following goat may exist; if one already does, the orb is not consumed.
		if(FollowingGoat.instance == null){
			follower = Pooled.instantiate(goatToInstantiate);
			follower.GetComponent<FollowingGoat>().fake = false;
		}else{

			return;
		}
		follower.transform.position = this.transform.position;
		mChar.AcquireGoat(follower.GetComponent<FollowingGoat>());

		AudioController.Play("Goat_Steal");

		UnityEngine.Object.Destroy(this.gameObject);

		GameMaster.caller.Call("startPower");
	}
}
