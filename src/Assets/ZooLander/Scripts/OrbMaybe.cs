/*
 * An orb variant that hands out either the real goat or a fake one. Every instance gets a
 * sequential number, and one number drawn at random marks the good orb. Orbs start deactivated and
 * wait for "hideGoat2". That event reactivates them, re-subscribes their listeners and draws a new
 * good orb. Collecting an orb, or any goat carrier change, deactivates it again.
 */
using UnityEngine;

public class OrbMaybe: Orb{


	public static int numOrbs = 0;
	public static int goodOrb;

	private int myOrb;

	private bool isGood;


	public override void Awake(){
		// The first orb gets 0, the second 1, and so on, matching the range that chooseGoodOrb
		// draws from.
		myOrb = numOrbs++;

		base.Awake();
		GameMaster.caller.Listen("setGoodOrb",onSetGoodOrb);
		GameMaster.caller.Listen("GoatCarrierChanged",onGoatFound);
		// Runs right after subscribing, so every orb starts inactive and subscribed only to
		// "hideGoat2".
		destroyMe();
	}

	void onGoatFound(){
		destroyMe();
	}
	private void  destroyMe(){
		GameMaster.caller.CancelListen("setGoodOrb",onSetGoodOrb);
		GameMaster.caller.CancelListen("GoatCarrierChanged",onGoatFound);
		GameMaster.caller.Listen("hideGoat2",onGoatHidden);
		gameObject.SetActive(false);
	}


	void onSetGoodOrb(){
		isGood = myOrb == goodOrb;
	}

	public static void chooseGoodOrb(){
		// With three orbs numbered 0 to 2, Range(0,3) yields 0, 1 or 2. Each orb that reactivates
		// calls this, so with several orbs the last broadcast decides isGood for the orbs
		// listening by then.
		goodOrb =Random.Range(0,numOrbs);
		GameMaster.caller.Call("setGoodOrb");
	}
	public FollowingGoat followingGoatFake;

	protected override void collect (MonoBehaviour toucher)
	{
		MainChar mChar = (MainChar)toucher;
		NormalParticleExplosion p = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		NormalParticleExplosion p2 = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		NormalParticleExplosion p3 = Pooled.instantiate("particles/totoParticles").GetComponent<NormalParticleExplosion>();
		p3.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		p.explosionXForce = mChar.vX*4;
		p.explosionYForce = mChar.vY*4;
		p2.explosionXForce = mChar.vX;
		p2.explosionYForce = mChar.vY;
		p.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		p2.explode(transform.FindChild("supportingToto"), new Vector3(0,0,-40));
		GameObject follower;
		// Unlike Orb, this checks the toucher's own goat, not the global FollowingGoat instance.
		if(mChar.myGoat == null){

				if(isGood){
					follower = Pooled.instantiate("GoatFollower");
					follower.GetComponent<FollowingGoat>().fake = false;
					GameMaster.caller.Call("startPower");
				}else{
					// A fake goat gets its master set here. Only the good orb raises "startPower".
					follower = Pooled.instantiate("GoatFollowerFake");
					follower.GetComponent<FollowingGoat>().myMaster = mChar;
					follower.GetComponent<FollowingGoat>().fake = true;
				}

		}else{
			return;
		}

		follower.transform.position = this.transform.position;
		mChar.AcquireGoat(follower.GetComponent<FollowingGoat>());



		AudioController.Play("Goat_Steal");
		destroyMe();


	}

	void onGoatHidden(){
		GameMaster.caller.CancelListen("hideGoat2",onGoatHidden);
		gameObject.SetActive(true);
		GameMaster.caller.Listen("setGoodOrb",onSetGoodOrb);
		GameMaster.caller.Listen("GoatCarrierChanged",onGoatFound);
		chooseGoodOrb();

	}
}
