/*
 * A pooled power-up block. init caches its child sprites and builds a looping color timeline.
 * init2 sizes and places the block over a BonusTarget and plays an intro animation that keeps the
 * collider off until the shine starts. When a character dashes into it, touch marks it given and
 * plays a knock-back and shrink; after a short wait, GiveBonus picks a power-up from a luck- and
 * advantage-weighted roll and hands it out through MakePower. The block then bursts into
 * particles, except in Explosive Goat mode, and returns to its pool.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class BonusBlock : DashReacter, IPoolable 
{
	tk2dSprite spr;
	Pooled pool;
	Puppet pup;

	/// <summary>
	/// Index passed to BonusTarget.MakeAvailable when the block is pooled.
	/// </summary>
	public int myBlock;

	tk2dSlicedSprite frame;

	tk2dSlicedSprite bg;

	tk2dSprite head;

	BoxCollider col;

	ParticleSystem parts;

	/// <summary>
	/// Collider size captured in init; init2 divides the resized collider by it to get the scale
	/// ratio for head and shine.
	/// </summary>
	Vector2 origSize;

	/// <summary>
	/// Endless color cycle on bg, built in init, paused on touch and while the component is
	/// disabled.
	/// </summary>
	private Sequence timeline;

	/// <summary>
	/// Power from this block's previous roll; it is left out of the next roll when more than three
	/// candidates remain.
	/// </summary>
	private string lastPower = string.Empty;

	/// <summary>
	/// Set by the first successful touch, so later touches return an empty string until init2
	/// clears it.
	/// </summary>
	private bool given;

	private Vector3 originalPlace;

	private tk2dSlicedSprite spawnBG;

	// Bonus item appearance animation
	private tk2dSpriteAnimator shine;

	tk2dSprite spark;

	/// <summary>
	/// Local scale at touch time, used to scale the knock-back direction and the shrink target.
	/// </summary>
	Vector3 scale;

	int timeAppeared;

	/// <summary>
	/// When true, GiveBonus also fires the startPower and GoatCarrierChanged calls.
	/// </summary>
	bool initing;

	public bool inBomb;

	AIPathNode myIder;

	static int tmpLckBooster = 0;
	// Use this for initialization
	public void init2(BonusTarget go, bool init = false)
	{
		initing = init;
		given = false;
		if(go != null)
		{
			Vector2 dimensions = go.dimensions*2.0f;
			Vector3 tmp = dimensions;
			tmp.z = col.size.z;
			col.size = tmp;
			frame.dimensions = dimensions + new Vector2(2.3f, 2f);
			bg.dimensions = dimensions - new Vector2(13, 15.2f);

			Vector3 mlm = go.transform.position;
			// Fixed depth for every placed block, whatever the target's own z.
			mlm.z = 122;

			transform.position = mlm;
		}

		// Ratio of the new collider to its original size; e.g. a collider 40 tall over an original
		// 80 gives y 0.5, so the head drops to 0.6.
		Vector3 scaleRatio = new Vector3(col.size.x / origSize.x, col.size.y / origSize.y, 1.0f);

		// A shorter block takes priority over a narrower one; only a block at least as large on
		// both axes keeps the head at full size.
		if(scaleRatio.y < 1.0f)
		{
			head.scale = new Vector2(0.6f, 0.6f);
		}
		else if(scaleRatio.x < 1.0f)
		{
			head.scale = new Vector2(0.8f, 0.8f);
		}
		else
		{
			head.scale = new Vector2(1f, 1f);
		}
		

		shine.renderer.enabled = false;
		shine.transform.localScale = scaleRatio*1.02f;

		timeline.Play();

		spawnBG.dimensions = bg.dimensions;


		// Recorded after positioning so the knock-back in disappearTouched returns to the placed
		// spot.
		originalPlace = transform.localPosition;

		beginIntroAnim();

		myIder.appear();
	}

	private void beginIntroAnim()
	{
		// Hides bg and disables the collider, so the block cannot be touched until beginShine
		// re-enables it after the wait of 14.
		AudioController.Play("powerup_appear_000");

		spark.color = new Color(0,0,0,0);
		spark.transform.rotation = Quaternion.Euler(new Vector3(0,0,40));


		pup.WaitToDo(beginShine, 14);
		
		spawnBG.color = new Color(1,1,1,0); //remove this line to make whole block start from white
		col.enabled = false;
		bg.renderer.enabled = false;
		
		// Frame and head start at zero scale and overshoot past full size before their scale-back
		// callbacks settle them at 1.
		frame.transform.localScale = new Vector3(0, 0, 1);
		head.transform.localScale = new Vector3(0, 0, 1);
		
		frame.color = head.color = Color.white;
		
		// Flash the cobalt vortex - start dim, kick up to full intensity
		pup.Tween(spark, 0.15f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutQuart), "SparkColor");
		pup.Tween(spark.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(3.4f, 3.4f, 1)).Ease(EaseType.EaseInQuart).OnComplete(sparkScaleBack), "Spark");
		pup.Tween(spark.transform, 0.4f, new TweenParms().Prop("rotation", new Vector3(0, 0, -15)).Ease(EaseType.EaseOutExpo), "Spark2");
		
		// Tween in the main crystal element
		pup.Tween(head.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(2.8f, 2.8f, 1)).Ease(EaseType.EaseInQuart).OnComplete(headScaleBack), "tweenHead");
		
		// Tween the border around the tile block
		pup.Tween(frame.transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(1.18f, 1.18f, 1)).Delay(0.18f-0.06f).Ease(EaseType.EaseInQuart).OnComplete(frameScaleBack), "tweenCadre");
		
		// start of appear animation - fade to black - fill whole tile background
		pup.Tween(head, 0.3f, new TweenParms().Prop("color", Color.black).Delay(0.1f).Ease(EaseType.EaseInQuad), "tweenHead2");
		pup.Tween(frame, 0.3f, new TweenParms().Prop("color", Color.black).Delay(0.1f).Ease(EaseType.EaseInQuad), "tweenCadre2");
		// Once the flash layer is filled black, onSpawnedBG shows bg and fades the flash layer out
		// to reveal it.
		pup.Tween(spawnBG, 0.05f, new TweenParms().Prop("color", Color.black).Delay(0.35f).OnComplete(onSpawnedBG), "tweenFilling");
	}
	
	/// <summary>
	/// Second half of the spark pulse, chained from the 3.4x scale-up.
	/// </summary>
	private void sparkScaleBack(TweenEvent p_callbackData)
	{
		//scale down the shimmer crystal after it pulses
		pup.Tween(spark.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuart), "Spark");

		// Fade crystal color & intensity
		pup.Tween(spark, 0.25f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInQuart), "SparkColor");
	}

	void beginShine()
	{
		// Turns the shine on, plays its intro clip and makes the block touchable again.
		shine.renderer.enabled = true;
		shine.Play("intro");
		timeAppeared = 0;

		col.enabled = true;
	}

	void increment()
	{
		timeAppeared ++;
	}

	void onSpawnedBG (TweenEvent p_callbackData)
	{
		bg.renderer.enabled = true;

		pup.Tween(spawnBG, 0.05f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)), "tweenFilling");
	}

	private void frameScaleBack(TweenEvent p_callbackData)
	{
		pup.Tween(frame.transform, 0.23f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuart), "tweenCadre");
	}

	void headScaleBack()
	{
		pup.Tween(head.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuart), "tweenHead");
	}
	
	public override string touch(MainChar mChar, Vector3 normal)
	{
		col.enabled = false;
		myIder.disappear();
		col.enabled = true;

		if(given)
		{
			return string.Empty;
		}

		if(mChar.isCloneOf != null)
		{
			mChar = mChar.isCloneOf;
		}

		given = true;
		scale = transform.localScale;

		col.enabled = false;
		// Pausing the color cycle keeps bg from being recolored over the white set in
		// disappearTouched.
		timeline.Pause();
		disappearTouched(normal);

		mChar.myStats.powerupsTaken ++;

		// Explosive Goat uses a much shorter delay before the power is given.
		if(FPI.sessionStats.currentMode == "Explosive Goat") 
		{
			pup.WaitToDo(()=>{GiveBonus(mChar);}, 1);
		} else {
			pup.WaitToDo(()=>{GiveBonus(mChar);}, 12);
		}

		return "bonus";
	}

	void explodeInParticles()
	{
		if(FPI.sessionStats.currentMode == "Explosive Goat") 
		{
			return;
		}

		GameObject	a = Pooled.instantiate("powerupPop");
		a.transform.position = transform.position + new Vector3(0, 0, 2.0F);
	}

	void disappearTouched(Vector3 normal)
	{
		tk2dBaseSprite[] hiders = GetComponentsInChildren<tk2dBaseSprite>();
		foreach(tk2dBaseSprite h in hiders)
		{
			h.color = Color.white;
		}

		// The contact normal is multiplied by the block's scale, so a larger block is pushed
		// further. The block moves 20 units against the normal, then returns via disappearTouched2
		// while shrinking to 20%.
		normal = new Vector3(normal.x * scale.x, normal.y * scale.y, 0);


		pup.Tween(transform, 0.06f, new TweenParms().Prop("localPosition", originalPlace - normal*20.0f).Ease(EaseType.EaseOutQuad).OnComplete(disappearTouched2), "disappear");
		pup.Tween(transform, 0.12f, new TweenParms().Prop("localScale", new Vector3(0.2f*scale.x, 0.2f*scale.y, 1)).Delay(0.05f).Ease(EaseType.EaseInCubic), "disappear2");
	}

	void disappearTouched2(TweenEvent p_callbackData)
	{
		pup.Tween(transform, 0.08f, new TweenParms().Prop("localPosition", originalPlace).Ease(EaseType.EaseInQuad), "disappear");
	}


	// ITENS ---
	
	public void GiveBonus(MainChar mainChar)
	{
		mainChar.addSkills(200f);
		mainChar.numPowerUpsThisGame += 0.25f;
		GameMaster.helper.currentBonus = null;

		
		// Order matters, because the biased index roll below makes position in this list set how
		// likely each power is.
		List<string> _powerUps = new List<string>(new string[]{"ReverseMagnet", "SuperToto", "Tomb", "Seeker", "Bleeding", "Magnet", "Bomb", "Aura", "Bundle", "PiggyBank", "StealingCross"});
		
		if(mainChar.isAI)
		{
			// AI characters never receive Bundle.
			_powerUps.Remove("Bundle");
		}
		
		foreach(KeyValuePair<string, bool> kv in GameMaster.mainStats.itemSwitch)
		{
			if(kv.Value == false) _powerUps.Remove(kv.Key);
		}
		
		// Both repeat filters run only with more than three candidates, so neither filter takes
		// the list below three.
		if(lastPower != string.Empty && _powerUps.Count > 3)
		{
			_powerUps.Remove(lastPower);
		}

		string lastPowerHatLol = mainChar.lastPower;

		if(_powerUps.Contains(lastPowerHatLol) && _powerUps.Count > 3)
		{
			_powerUps.Remove(lastPowerHatLol); // IT ONLY WORKS IF PU COUNT > 3
		}
		
		float adRatio = mainChar.calculateAdvantage();

		// The base center is 42.5% of the count plus 10% of the count per unit of advantage,
		// clamped to between 0 and 80% of the count. With 11 candidates and zero advantage it is
		// (11 - 1.65) * 0.5 = 4.675.
		float agressiveNess = (_powerUps.Count - _powerUps.Count*0.15f)*0.5f;
		agressiveNess += adRatio*_powerUps.Count*0.1f;
		agressiveNess =  Mathf.Clamp(agressiveNess, 0f, _powerUps.Count*0.8f);
		
		// Luck stuff
		float addLuck = 0f;
		float tempLuck = UnityEngine.Random.value;

		// 2.5% of rolls are a jackpot that raises the center by 18.75% to 75% of the count and
		// cuts luck to 70%. Otherwise, a roll under luck - 0.12 gives the same boost and resets
		// luck to 0. A roll of 0.91 or more lowers the center by 30% of the count and adds 0.1 to
		// luck.
		if(tempLuck <= 0.025f)
		{
			Debug.Log("SUPER LUCKY BASTARD, as a reward, you get an awesome power-up!");

			addLuck = _powerUps.Count*0.75f*(0.25f+UnityEngine.Random.value*0.75f);
			mainChar.luck *= 0.7f;;
		}
		else if(tempLuck < mainChar.luck - 0.12f)
		{
			addLuck = _powerUps.Count*0.75f*(0.25f+UnityEngine.Random.value*0.75f);
			Debug.Log("AWESOME SAUCE!!! It's finaly your lucky power-up! It was about darn time right? " + tempLuck + " < " + mainChar.luck  + " - 0.12f Add Luck:" + addLuck);
			mainChar.luck = 0;
		}
		else if(tempLuck >= 0.91f)
		{
			Debug.Log("DARN IT CAGEEEEEE... What a bad luck you got there budy...");
			addLuck = -_powerUps.Count*0.3f;
			mainChar.luck += 0.10f;
		}

		// The spread shrinks by half the absolute advantage; 11 candidates at zero advantage give
		// 11*0.52 + 1.02 = 6.74.
		float range = _powerUps.Count*0.52f + 1.02f;
		range -= 0.5f * Mathf.Abs(adRatio);

		
		// Precision, the number of damping factors, is 2 at zero advantage and grows with the
		// absolute advantage, pulling picks closer to the center. The result is rounded and
		// clamped to a valid index.
		int theChoosenOne = Mathf.RoundToInt(aimFor(agressiveNess+addLuck, range, (int)(2.6f + Mathf.Abs(adRatio)*1.1f), 0, _powerUps.Count-1));

		
		float halfSideCount = GameRanker.instance.mainChars.Count*0.5f;
		// The taker gains more luck the lower the pick. With 4 characters, 11 candidates,
		// advantage 0 and pick 4, the gain is 0.06*7*2*0.15 = 0.126.
		mainChar.luck += (0.06f+0.040f * adRatio)*(_powerUps.Count-theChoosenOne)*halfSideCount*0.15f;


		Debug.Log("Player: " + mainChar.mp.myPlayer + "(ADV: " + adRatio + ") LuckBase: " + agressiveNess + " AddLuck: " + addLuck + " RANGE: " + range + " FINAL: " + theChoosenOne + " " + _powerUps[theChoosenOne] + " new Luck =" + mainChar.luck);

		// Every other character gains luck in proportion to its own advantage term, the candidate
		// count and the player count.
		int i = PointsOrb.chars.Length;
		while(--i > -1)
		{
			MainChar mc = PointsOrb.chars[i];
			if(mc != mainChar)
			{
				mc.luck += (0.06f+0.040f * mc.calculateAdvantage())*_powerUps.Count*halfSideCount*0.05f;
			}
		}

		lastPower = _powerUps[theChoosenOne];
		
		if(FPI.sessionStats.currentMode == "Explosive Goat") 
		{
			// Explosive Goat always hands out a Bomb, whatever was drawn.
			lastPower = "Bomb";
		}


		// Stealing cross and reverse magnet get rarer the more of them are handed out
		if(_powerUps.Count > 3)
		{

			if(lastPower == "StealingCross")
			{
				// Each accepted StealingCross adds 2 to the session counter, cutting the chance to
				// keep it by 50% per award. Once the counter reaches 4 this check can no longer
				// pass, and a pick 1 to 3 places lower is used instead.
				if(UnityEngine.Random.value > FPI.sessionStats.stealingCross*0.25f)
				{
					FPI.sessionStats.stealingCross += 2;
				}
				else
				{
					lastPower = _powerUps[Mathf.Max(0, theChoosenOne - UnityEngine.Random.Range(1,4))]; //TOTO and others at the end make more sense
				}
			}
			else if(lastPower == "ReverseMagnet")
			{
				// ReverseMagnet uses the same scheme at 30% per award, so the check cannot pass
				// once the counter reaches 7 or more; the fallback is a pick 1 to 3 places higher.
				if(UnityEngine.Random.value > FPI.sessionStats.magnets*0.15f)
				{
					FPI.sessionStats.magnets += 2;
				}
				else
				{
					lastPower = _powerUps[Mathf.Min(_powerUps.Count-1, theChoosenOne + UnityEngine.Random.Range(1,4))]; //TOTO and others at the end make more sense
				}
			}
			else if(lastPower == "PiggyBank" && mainChar.allegianceScore > FPI.sessionStats.numPointsToGet-500)
			{
				//piggy bank is worthless in the end of the game... just put a cool power instead :P
				lastPower = _powerUps[Mathf.Clamp((int)(theChoosenOne + UnityEngine.Random.Range(-1.5f,1.5f)),0, _powerUps.Count-1)]; //TOTO and others at the end make more sense
			}
		}

		MakePower(lastPower, mainChar);
		
		if(initing)
		{
			GameMaster.caller.Call("startPower");
			GameMaster.caller.Call("GoatCarrierChanged");

		}
		
		GameMaster.helper.beginNewPowerup();

		AudioController.Play("PowerUp Block Default");
	}
	
	
	/// <summary>
	/// Returns center plus or minus a random offset: a uniform value damped by precision factors in
	/// [0.7, 1], scaled by range, given a coin-flip sign, then clamped. E.g. 0.8 with factors 0.85
	/// and 0.9 gives 0.612; times range 6.74 that is 4.12, so a center of 4.675 yields 8.80 or
	/// 0.56.
	/// </summary>
	public float aimFor(float center, float range, int precision = 4, float min = -100000, float max = +100000)
	{
		float returnVar = UnityEngine.Random.value;
		while(precision-- > 0){
			float extra = 0.7f + UnityEngine.Random.value * 0.3f;
			returnVar *= extra; //centers the average
		}
		
		returnVar *= range;
		if(UnityEngine.Random.value > 0.5f)
		{
			returnVar *= -1;
		}
		returnVar+= center;
		returnVar = Mathf.Clamp(returnVar, min, max);
		
		return returnVar;
	}
	
	private void MakePower(string p, MainChar mainChar)
	{ 
		// Records the power on the character so the next roll can exclude it, then spawns it. The
		// block pools itself at the end whichever branch ran.
		mainChar.lastPower = p;

		// Seeker clears the taker's current effect and spawns 15 units in front of the block (z -
		// 15). It starts the seeker and the taker's effect only after a wait of 20.
		if(p == "Seeker")
		{
			mainChar.stopEffect(string.Empty);

			GameObject	a = Pooled.instantiate("seeker");
			Vector3		thisPos2 = transform.position;
			thisPos2.z -= 15;
			a.transform.position = thisPos2;
			Seeker		ss = a.GetComponent<Seeker>();
			ss.myMaster = mainChar;
			ss.init2();
			ss.stopMeInitFlashAndStuff();
			mainChar.receiveSeeker(ss);
			ss.GetComponent<Puppet>().WaitToDo(()=>{  ss.initForGood();  mainChar.startEffect(p);}, 20);
		}
		else if(p == "Bleeding" || p == "ReverseMagnet")
		{
			// Bleeding and ReverseMagnet go onto every character of another allegiance rather than
			// the taker, and the taker is stored in MainChar.curser.
			foreach(MainChar m in PointsOrb.chars)
			{
				if(m.allegiance != mainChar.allegiance)
				{
					popHat(p, m);
				}

				MainChar.curser = mainChar;
			}
		}
		else
		{
			popHat(p, mainChar);
		}
		
		
		disappear();
	}
	
	
	
	private void popHat(string p, MainChar mainChar)
	{
		mainChar.stopEffect(string.Empty);
		GameObject a;
		if(FPI.sessionStats.currentMode == "Explosive Goat") 
		{
			a = Pooled.instantiate("powerupBomb");
		}
		else
		{
			a = Pooled.instantiate("powerup");
		}
		Vector3 thisPos = transform.position;
		thisPos.z += 0.1f;
		a.transform.position = thisPos;
		Powerup power = a.GetComponent<Powerup>();
		power.myMaster = mainChar;
		power.type = p;
		power.diff = mainChar.getDiff();
		power.init2();
		power.stopMeInitFlashAndStuff();
		if(FPI.sessionStats.currentMode == "Explosive Goat") 
		{
			power.GetComponent<Puppet>().WaitToDo(()=>{  popHat2(mainChar, power);  }, 1);
		}
		else
		{
			power.GetComponent<Puppet>().WaitToDo(()=>{  popHat2(mainChar, power);  }, 20);
		}
	}
	
	private void popHat2(MainChar mainChar, Powerup power)
	{
		string poweruptype = power.type;

		//THIS IS A WORK AROUND FOR AURA (No idea why)... ON COLLECTOR THIS IS NOT NEEDED AS AURA IS NOT AN OPTION IN THAT MODE
		if(poweruptype != "Aura")
		{
			if(mainChar.myBubble == null)
			{
				power.beginFollow(mainChar.topOfHead);
			}
			else
			{
				power.beginFollow(mainChar.myBubble.transform);
				
				mainChar.acquireAPowerup(power);
			}
		}
		else
		{
			if(mainChar.myBubble == null)
			{
				power.beginFollow(mainChar.transform);
			}
			else
			{
				power.beginFollow(mainChar.myBubble.transform);
				
				mainChar.acquireAPowerup(power);
			}
		}


		power.initForGood();
		
		// PiggyBank reaches acquireAPowerup only through the bubble branch above.
		if(poweruptype != "PiggyBank")
		{
			mainChar.acquireAPowerup(power);
		}
	}
	
	protected void disappear()
	{
		explodeInParticles();
		disappearSubtle();
	}
	
	public void init()
	{
		myIder = GetComponent<AIPathNode>();

		spark = transform.FindChild("spark").GetComponent<tk2dSprite>();
		shine = transform.FindChild("shine").GetComponent<tk2dSpriteAnimator>();
		spawnBG = transform.FindChild("bgAppear").GetComponent<tk2dSlicedSprite>();
		head = transform.FindChild("center").GetComponent<tk2dSprite>();
		frame = transform.FindChild("frame").GetComponent<tk2dSlicedSprite>();
		bg = transform.FindChild("bg").GetComponent<tk2dSlicedSprite>();
		
		parts = GetComponentInChildren<ParticleSystem>();
		
		pool = GetComponent<Pooled>();
		pup = GetComponent<Puppet>();
		col = collider as BoxCollider;
		origSize = col.size;
		
		// Loops forever on FixedUpdate; turning autoKillOnComplete off keeps the timeline alive to
		// be paused and replayed across pool reuse.
		timeline = new Sequence(new SequenceParms().UpdateType(UpdateType.FixedUpdate).Loops(-1, LoopType.Restart));
		timeline.autoKillOnComplete = false;
		
		// Normal blocks cycle bg through red, yellow, green, blue and back to red over 0.9 s.
		// Blocks in a bomb stay dark grey with an empty timeline.
		if(!inBomb)
		{
			bg.color = new Color(0.89f, 0.23f, 0.23f);
			timeline.Append(HOTween.To(bg, 0.2f, new TweenParms().Prop("color", new Color(0.88f, 0.88f, 0.23f)).Ease(EaseType.Linear)));
			timeline.Append(HOTween.To(bg, 0.2f, new TweenParms().Prop("color", new Color(0.23f, 0.89f, 0.23f)).Ease(EaseType.Linear)));
			timeline.Append(HOTween.To(bg, 0.25f, new TweenParms().Prop("color", new Color(0.23f, 0.23f, 0.89f)).Ease(EaseType.Linear)));
			timeline.Append(HOTween.To(bg, 0.25f, new TweenParms().Prop("color", new Color(0.89f, 0.23f, 0.23f)).Ease(EaseType.Linear)));
		}
		else
		{
			bg.color = new Color(34f/255f,34f/255f,34f/255f);
		}
	}

	public void similiInit()
	{
		transform.localScale = Vector3.one;
		bg.color = new Color(34f/255f,34f/255f,34f/255f);
	}
	
	void OnEnable()
	{
		if(timeline != null) 
		{
			timeline.Play();
		}
	}
	
	void OnDisable()
	{
		if(timeline != null) 
		{
			timeline.Pause();
		}
	}
	
	internal void disappearSubtle()
	{
		BonusTarget.MakeAvailable(myBlock);

		removeChildPlatformers();
		pool.pool ();
	}
}
