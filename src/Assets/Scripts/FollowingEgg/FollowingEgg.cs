/*
 * A pooled gem spawns at a dispenser, grows in, bobs in place and, when the character carrying the
 * goat touches it, pays out point orbs scaled by its rank before waiting for a nest event to pool
 * itself. init caches components, then init2 starts the spawn sequence, whose tween chain ends in
 * canCol enabling the collider. While live, every "eggTouched" broadcast from another gem raises
 * this gem's rank, and "eggDispensed" sets it back to zero. collectibleCollision plays a collect
 * tween that ends in touched, which detaches the gem, spawns particles and orbs, and listens for
 * "nestTouched" so that hatch and then hatch2 can return it to the pool.
 */
using UnityEngine;

public class FollowingEgg : BasicSimpleEntity, IPoolable
{
	
	private Pooled pool;
	public EggDispenser myDispenser;
	int myOrder;
	Transform toFol;
	MainChar myMaster;
	float wantedDist = 100;
	float sinePhase;
	
	//gem thingy
	tk2dSprite spr;
	GameObject myPulse;
	int myRank;
	bool gemCollected;
	/// <summary>
	/// Starts at -100 so the first onGoatCarrierChanged call sees a mismatch and draws the sprite,
	/// as long as no carrier has that player number.
	/// </summary>
	int myPlayerNow = -100;
	int inst;
	static System.Action gs;
	
	public override void init()
	{
		pool = GetComponent<Pooled>();
		spr = GetComponent<tk2dSprite>();
		inst = GetInstanceID();
		base.init();
	}
	
	void onGoatCarrierChanged()
	{
		if(MainChar.theOneWithTheGoat.mpmyPlayer != myPlayerNow)
		{
			spr.color = Color.white;
			pup.Tween(spr, 0.22f, new Holoville.HOTween.TweenParms().Prop("color", Color.black), "gemFlash"+inst);
			// Sprite names join the carrier's player number and the rank, e.g. player 2 at rank 1
			// gives "gem2_001".
			spr.SetSprite("gem"+MainChar.theOneWithTheGoat.mpmyPlayer+"_00"+myRank);
			myPlayerNow = MainChar.theOneWithTheGoat.mpmyPlayer;
			// A change of carrier also drops the rank back to 0.
			resetRank();
		}
	}
	
	public override void update()
	{
	}
	
	void updateSine()
	{
		Vector3 p = transform.position;
		// The cosine step is added to the current position each call, so the offsets add up: with
		// a phase step of 0.03 the gem swings about ±10 units (0.3 / 0.03), and one cycle takes
		// about 209 calls.
		p.y += Mathf.Cos(sinePhase)*0.3f;
		sinePhase += 0.03f;
		
		myTrans.position = p;
	}
	
	internal void init2()
	{
		myRank = 0;
		renderer.enabled = true;
		// The three listeners registered here are cancelled in touched, which keeps a collected
		// gem from reacting to later broadcasts.
		GameMaster.caller.Listen("GoatCarrierChanged0", onGoatCarrierChanged);
		collider.enabled = false;
		// The scale starts at zero and the collider stays off until the grow, eggNormalSize and
		// canCol chain has run, roughly 0.8 seconds.
		transform.localScale = new Vector3(0,0,0);
		GameMaster.caller.Listen("eggTouched", onEggTouched);
		GameMaster.caller.Listen("eggDispensed", resetRank);
		
		spr.color = Color.white;
		onGoatCarrierChanged();
		pup.Tween(spr, 0.2f, new Holoville.HOTween.TweenParms().Prop("color", Color.black).Delay(0.6f).Ease(Holoville.HOTween.EaseType.EaseInCubic), "flashWhite"+inst);
		
		myDispenser.myIder.appear();
		pup.Tween(transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1.8f, 1.8f, 1)).Ease(Holoville.HOTween.EaseType.EaseInQuart).Delay(0.5f).OnComplete(eggNormalSize), "grow"+inst);
		//sine!
		sinePhase = UnityEngine.Random.Range (0f,1f);
		pup.SetUpdate(updateSine, "mainUpdate");
		transform.parent = myDispenser.transform;
		
		//particules!
		gemCollected = false;
		myPulse = Pooled.instantiate("hatchingEggPulse");
		Vector3 pulseTarg = myTrans.position;
		// The pulse ring is placed 0.1 further along z than the gem and is then told to follow the
		// gem's transform.
		pulseTarg.z+=0.1f;
		myPulse.transform.position = pulseTarg;
		myPulse.GetComponent<FollowingEffect>().init2(myTrans, 1f);
	}
	
	void onEggTouched()
	{
		myRank++;
		// The rank rises even while the collider is off, but the visual growth only plays once the
		// gem is collectible; a gem still spawning picks up its rank sprite in eggNormalSize.
		if(collider.enabled)
		{
			// The scale follows 1 + rank × 0.5, so rank 2 grows to 2.0.
			pup.Tween(transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1+myRank*.5f, 1+myRank*.5f, 1+myRank*.5f)).Ease(Holoville.HOTween.EaseType.EaseOutBack, 12.5f), "gemScale"+inst);
			// The sprite is swapped in swapGemSize, after the flash to white has finished.
			pup.Tween(spr, 0.15f, new Holoville.HOTween.TweenParms().Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(swapGemSize), "gemFlash"+inst);
		}
	}
	
	void swapGemSize()
	{
		spr.SetSprite("gem"+MainChar.theOneWithTheGoat.mpmyPlayer+"_00"+myRank);
		pup.Tween(spr, 0.2f, new Holoville.HOTween.TweenParms().Prop("color", Color.black).Ease(Holoville.HOTween.EaseType.EaseOutCubic), "gemFlash"+inst);
	}
	
	void eggNormalSize()
	{
		spr.SetSprite("gem"+MainChar.theOneWithTheGoat.mpmyPlayer+"_00"+myRank);
		pup.Tween(transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1,1,1)).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(canCol), "gemScale"+inst);
	}
	
	void canCol()
	{
		// Clears the collect guard so this pooled instance can be collected again.
		gemCollected = false;
		myPulse.GetComponent<FollowingEggPulser>().addPulserListener();
		collider.enabled = true;
		transform.localScale = new Vector3(1,1,1);
	}
	
	void touched(MainChar toucher)
	{
		// touched first unhooks the gem from the dispenser and the carrier events, then picks what
		// it trails: the toucher's last collected gem, otherwise the goat at distance 140,
		// otherwise (in "Explosive Goat" mode) the toucher at distance 100.
		GameMaster.caller.CancelListen("GoatCarrierChanged0", onGoatCarrierChanged);
		myDispenser.myEgg = null;
		collider.enabled = false;
		transform.parent = null;
		
		if(toucher.lastEggToFollow)
		{
			toFol = toucher.lastEggToFollow.transform;
		}
		else if(FPI.sessionStats.currentMode != "Explosive Goat")
		{
			toFol = FollowingGoat.instance.transform;
			wantedDist = 140;
		}
		else
		{
			toFol = toucher.transform;
			wantedDist = 100;
		}
		
		toucher.lastEggToFollow = this;
		// The post-increment gives the first gem of a chain order 0; hatch uses this order to
		// stagger hatching.
		myOrder = toucher.allOrder++;
		
		pup.SetUpdate(null, "mainUpdate", 2);
		
		// In "Explosive Goat" mode no nest listener is added, so the gem is not hatched through
		// "nestTouched".
		if(FPI.sessionStats.currentMode != "Explosive Goat")
		{
			GameMaster.caller.Listen("nestTouched", hatch);
		}
		renderer.enabled = false;
		myDispenser.eggTaken();
		toucher.addEgg();
		
		myMaster = toucher;
		
		myPulse.GetComponent<FollowingEggPulser>().pulsePool();
		
		//lasts particles
		GameMaster.caller.CancelListen("eggTouched", onEggTouched);
		GameMaster.caller.CancelListen("eggDispensed", resetRank);
		// The broadcast comes after this gem has dropped its own listeners, so only the other live
		// gems rank up.
		GameMaster.caller.Call("eggTouched");
		
		//gem particles and rank
		GameMaster.camShaker.shock(25, 4+myRank*5, 4+myRank*5, 8, 0.5f);
		// The particle prefab path uses the same player and rank pattern, e.g.
		// "particles/gem/gem2_particles_001"; the shake strength is 4 + rank × 5, which is 19 at
		// rank 3.
		GameObject inter = Pooled.instantiate("particles/gem/gem"+MainChar.theOneWithTheGoat.mpmyPlayer+"_particles_00"+myRank);
		Transform interTrans = transform;
		interTrans.localScale = Vector3.one;
		NormalParticleExplosion interExpl = inter.GetComponent<NormalParticleExplosion>();
		interExpl.explosionStrengthMin += myRank*0.5f;
		interExpl.explosionStrengthMax += myRank*0.5f;
		interExpl.explosionYForce -= myRank*0.5f;
		interExpl.explode(interTrans,new Vector3(0,0,-40));
		
		// The payout grows with rank: rank 0 gives two level-1 orbs, rank 1 gives one level-2 and
		// two level-1, rank 2 gives two level-2 and five level-1, and rank 3 gives three level-2
		// and five level-1.
		switch(myRank)
		{
		case 0:
			distribute(1, myMaster);
			distribute(1, myMaster);
			break;
		case 1:
			distribute(2, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			break;
		case 2:
			distribute(2, myMaster);
			distribute(2, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			break;
		case 3:
			distribute(2, myMaster);
			distribute(2, myMaster);
			distribute(2, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			distribute(1, myMaster);
			break;
		default:
			// Any rank of 4 or more pays one level-3 and two level-2 orbs, then broadcasts
			// "nestTouched" after a delay of 180, which hatches every gem listening for it.
			distribute(3, myMaster);
			distribute(2, myMaster);
			distribute(2, myMaster);
			pup.WaitToDo(() => {GameMaster.caller.Call("nestTouched");} , 180);
			break;
		}
		
		// Moves the hidden gem far away so it no longer overlaps anything while it waits to hatch.
		transform.position = new Vector3(-10000,-10000,0);
	}
	
	void resetRank()
	{
		myRank = 0;
		// The sprite and scale are only refreshed while the gem is live; collected or
		// still-spawning gems only reset the number.
		if(collider.enabled)
		{
			spr.SetSprite("gem"+MainChar.theOneWithTheGoat.mpmyPlayer+"_00"+myRank);
			transform.localScale = Vector3.one;
		}
	}
	
	void hatch()
	{
		myMaster.lastEggToFollow = null;
		GameMaster.caller.CancelListen("nestTouched", hatch);
		GameMaster.caller.Call("eggDispensed");
		pup.SetUpdate(null, "mainUpdate");
		// The delay is myOrder × 2 + 10 / allOrder in integer division, so with a chain of 3 gems
		// the gems with orders 0, 1 and 2 wait 3, 5 and 7.
		pup.WaitToDo(hatch2, myOrder*2 + 10/myMaster.allOrder);
		// The chain counter is cleared through WaitToDo rather than inline.
		pup.WaitToDo(() => {myMaster.allOrder = 0;}, 0);
	}
	
	void hatch2()
	{
		myDispenser.loseEgg();
		myDispenser = null;
		pool.pool();
	}
	
	protected virtual void collectibleCollision(CollisionInfo inf)
	{
		MainChar mChar = (MainChar) inf.toucher;
		if(mChar.hasTheGoat)
		{
			// Guards against a second hit during the 0.16 s collect tween, which would otherwise
			// call touched twice.
			if(gemCollected)
				return;
			gemCollected = true;
			//happy sound
			AudioObject aud = AudioController.Play("env_targetimpact_000");
			// The pitch rises with chain length, e.g. allOrder 2 gives 1.02.
			if(aud != null)
				aud.pitch = 0.9f + mChar.allOrder*0.06f;
			
			// A rank 1 gem swells to (1 + 0.5) × 1.6 = 2.4 before collection.
			float collectScale = (1+myRank*0.5f)*1.6f;
			pup.Tween(transform, 0.16f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(collectScale,collectScale,collectScale)).Ease(Holoville.HOTween.EaseType.EaseInBack, 2.5f).OnComplete(
				() => {touched(mChar);}), "gemCollect"+inst);
			
			pup.Tween(spr, 0.16f, new Holoville.HOTween.TweenParms().Prop("color", Color.white).Ease(Holoville.HOTween.EaseType.EaseInBack, 2.5f), "gemFlash"+inst);
		}
	}
	
	void distribute(int lvl, MainChar target)
	{
		// The angle is fed to Cos and Sin as radians.
		float direction = UnityEngine.Random.value*200;
		float speedBase = 0.967f;
		float strengthBase = 450;
		// The base strength ends at 465, so the throw strength falls between 465 and 1115.
		strengthBase += 15;
		
		GameObject anObj = Pooled.instantiate("Coin");
		Vector3 anObjTarg = transform.position;
		// Higher-level orbs are placed further toward negative z, and all orbs start 20 units
		// above the gem.
		anObjTarg.z += -20-lvl;
		anObjTarg.y += 20;
		anObj.transform.position = anObjTarg;
		direction += UnityEngine.Random.Range(45,10);
		float strength = UnityEngine.Random.Range(strengthBase, strengthBase+650);
		float targX = Mathf.Cos(direction)*strength;
		float targY = Mathf.Sin(direction)*strength;
		float speedTarg = speedBase+UnityEngine.Random.Range(-0.01f, 0.01f);
		anObj.GetComponent<PointsOrb>().spawn(targX, targY, speedTarg, lvl, target, true, false, false, false, false);
		anObj.GetComponent<PointsOrb>().directPts = true;
		anObj.GetComponent<PointsOrb>().comesFromBat = true;
		// The orb's points are added to the target's stolenPointsBat tally after spawn.
		target.stolenPointsBat += anObj.GetComponent<PointsOrb>().pts;
	}
	
	//IPoolable requirement.
	public void similiInit()
	{
		
	}
}
