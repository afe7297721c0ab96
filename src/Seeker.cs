/*
 * Drives a homing mask that chases whichever character carries the goat while that carrier is on
 * another team than its master. A per-tick update steers it toward the carrier with a force and
 * friction that depend on the phase. Delayed calls under the key seekerState cycle it through
 * wind-up, dash and slow-down phases. When there is no opposing carrier, it retires into a powerup
 * held by its master and polls in checkIfIHaveTheGoat until one reappears, then comeBack restores
 * it. One numTime countdown keeps running in both modes and ends in explode.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class Seeker : BasicSimpleEntity, ICollidable, IPoolable
{
	public Seeker()
	{
	}

	public MainChar myMaster;

	private tk2dSprite spr;

	private Pooled pool;

	/// <summary>
	/// Movement phase read by update: 0 idle drift, 1 wind-up, 2 dash, 3 slow-down after a dash, 4
	/// knocked back by a shield.
	/// </summary>
	private int state;

	private float force0;

	private Vector3 target;

	private int numStolen;

	private float activeZ;

	private float inactiveZ;

	private Powerup myPowerupVersion;

	public static Seeker instance;

	private bool exploded;

	/// <summary>
	/// Base per-tick velocity multiplier; init2 rerolls it between 0.982 and 0.988 on each spawn.
	/// </summary>
	private float friction = 0.985f;

	private float frictionPrepare = 0.6f;

	/// <summary>
	/// Wind-up force. beginCyclePrepare resets it to forceDash (0.109), and each state-1 update
	/// subtracts 0.02. It turns negative on the sixth tick (0.109 - 0.12 = -0.011), pulling the
	/// mask back from the carrier before the dash.
	/// </summary>
	private float cForcePrepare = 0.5f;

	private Transform followingEyes;

	private float frictionSlowDown = 0.91f;

	private float frictionDash = 0.96f;

	private tk2dSprite colorEye;

	private Vector3 origPosEye;

	private float forceNormal = 0.05f;

	private float forceDash = 0.109f;

	private float forceZero = 0.02f;

	/// <summary>
	/// Factor sustainImpulse applies to velocity each tick during the first ticks of a dash.
	/// </summary>
	private float forceDashImpulse = 1.98f;

	private ColorUnifier colUni;

	private Transform centerer;

	/// <summary>
	/// Pairs with stopMeInitFlashAndStuff, which suspends pup updates; initForGood sets this and
	/// resumes them, and comeBack calls it if still unset.
	/// </summary>
	private bool initedForGood;

	private bool retired;

	private float force = 0.25f;

	private float force2 = 0.25f;

	private int timeSpawned;

	/// <summary>
	/// Lifetime countdown in ticks, shared by update and checkIfIHaveTheGoat; because the check
	/// post-decrements, explode runs on the 841st tick when starting from 840.
	/// </summary>
	public int numTime = 840;

	private AIidentifier aiIder;

	private static Action playSpawnSoundAction;

	public void init()
	{
		// Caches components once per object; followingEyes must exist as a child or the lines
		// after FindChild fail.
		this.aiIder = base.GetComponent<AIidentifier>();
		this.initedForGood = false;
		this.colUni = base.GetComponent<ColorUnifier>();
		this.spr = base.GetComponent<tk2dSprite>();
		this.pool = base.GetComponent<Pooled>();
		this.colIdentity = "mask";
		this.followingEyes = base.transform.FindChild("followingEyes");
		this.origPosEye = this.followingEyes.localPosition;
		this.colorEye = this.followingEyes.GetComponent<tk2dSprite>();
		base.init();
	}

	public override void update()
	{
		// timeSpawned gates shield knockback in weakCollision, which ignores the first 10 ticks.
		this.timeSpawned++;
		if (this.retired)
		{
			// A retired mask whose mainUpdate slot still points here switches back to the polling
			// routine instead of chasing.
			this.pup.SetUpdate(new Action(this.checkIfIHaveTheGoat), "mainUpdate", 0, true);
			return;
		}
		float bonusAdvantage = this.myMaster.bonusAdvantage;
		if (this.numTime-- <= 0)
		{
			this.explode();
			return;
		}
		// Starts the warning blink with 60 ticks left, matching the remaining countdown.
		if (this.numTime == 60)
		{
			base.GetComponent<BlinkingFlashInvisible>().Blink(60, 5, 2);
		}
		// With no carrier, or a teammate carrying, there is nothing to chase, so the mask turns
		// into its master's powerup.
		if (MainChar.theOneWithTheGoat == null || MainChar.theOneWithTheGoat.allegiance == this.myMaster.allegiance)
		{
			this.retire();
			return;
		}
		Transform carrier = MainChar.theOneWithTheGoat.transform;
		Vector2 dir = (carrier.position - base.transform.position).normalized;
		// The eye sprite leans 3.3 units toward the carrier from its rest position.
		this.followingEyes.localPosition = this.origPosEye + (Vector3)dir * 3.3f;
		float curFriction = this.friction;
		float curForce = this.forceNormal;
		switch (this.state)
		{
		case 0:
			curForce = this.forceZero;
			curFriction = this.friction;
			break;
		case 1:
			curFriction = this.frictionPrepare;
			this.cForcePrepare -= 0.02f;
			curForce = this.cForcePrepare;
			break;
		case 2:
			curForce = this.forceDash;
			curFriction = this.frictionDash;
			break;
		case 3:
			curForce = this.forceZero;
			curFriction = this.frictionSlowDown;
			break;
		case 4:
			curForce = this.forceZero;
			curFriction = this.frictionSlowDown;
			break;
		}
		// Example for state 2 at bonusAdvantage 0: force is 0.109 and the scale is 1.2, so each
		// tick adds 0.1308 toward the carrier. Velocity is then multiplied by 0.96 × 1.02 =
		// 0.9792. At bonusAdvantage 1 the push becomes 0.114 × 1.5 = 0.171, and the friction
		// becomes 0.96 × 1.012.
		curForce += this.myMaster.bonusAdvantage * 0.005f;
		dir *= curForce;
		float forceScale = 1.2f + bonusAdvantage * 0.3f;
		float frictionScale = 1.02f - bonusAdvantage * 0.008f;
		this.vX += dir.x * forceScale;
		this.vY += dir.y * forceScale;
		this.vX *= curFriction * frictionScale;
		this.vY *= curFriction * frictionScale;
		Vector3 position = base.transform.position;
		position.x += this.vX;
		position.y += this.vY;
		// Keeps the mask within x 15..1265 and y -705..-15 by stopping only outward motion; the
		// wind-up phase is exempt, so it can back past these limits while preparing.
		if (this.state != 1)
		{
			if (position.x > 1265f && this.vX > 0f)
			{
				position.x = 1265f;
			}
			else if (position.x < 15f && this.vX < 0f)
			{
				position.x = 15f;
			}
			if (position.y > -15f && this.vY > 0f)
			{
				position.y = -15f;
			}
			else if (position.y < -705f && this.vY < 0f)
			{
				position.y = -705f;
			}
		}
		base.transform.position = position;
	}

	private void retire()
	{
		// Retiring twice would spawn a second powerup.
		if (this.retired)
		{
			return;
		}
		GameObject go = Pooled.instantiate("powerup");
		Vector3 position = base.transform.position;
		// The powerup sits 10 units higher in z than the mask.
		position.z += 10f;
		go.transform.position = position;
		Powerup powerup = this.myPowerupVersion = go.GetComponent<Powerup>();
		powerup.myMaster = this.myMaster;
		// The master's goat is re-anchored to the powerup's head, and the powerup follows the
		// master's bubble if there is one, otherwise the master's head.
		if (this.myMaster.myGoat != null)
		{
			this.myMaster.myGoat.beginFollow(powerup.topOfHead, true);
		}
		if (this.myMaster.myBubble != null)
		{
			powerup.beginFollow(this.myMaster.myBubble.transform, true);
		}
		else
		{
			powerup.beginFollow(this.myMaster.topOfHead, true);
		}
		this.retired = true;
		powerup.diff = 30f;
		powerup.fromMask(this.numTime);
		this.myMaster.acquireAPowerup(powerup);
		// The mask is moved 10000 units away rather than hidden or pooled; comeBack later snaps it
		// back to the powerup's position.
		base.transform.Translate(new Vector3(10000f, 10000f, 0f));
		// Pending phase changes and the spawn sound are cancelled, so no dash cycle resumes while
		// retired.
		this.pup.CancelWaitToDo("seekerState");
		this.pup.CancelWaitToDo("seekerState2");
		this.pup.SetUpdate(new Action(this.checkIfIHaveTheGoat), "mainUpdate", 0, true);
		this.aiIder.disappear();
	}

	private void checkIfIHaveTheGoat()
	{
		if (this.numTime-- <= 0)
		{
			this.explode();
			return;
		}
		if (this.numTime == 60)
		{
			base.GetComponent<BlinkingFlashInvisible>().Blink(60, 5, 2);
			// Both the far-off mask and the visible powerup blink.
			this.myPowerupVersion.GetComponent<BlinkingFlashInvisible>().Blink(60, 5, 2);
		}
		// An opposing carrier reactivates the mask; the powerup is removed and the master's
		// powerup slot cleared.
		if (MainChar.theOneWithTheGoat != null && MainChar.theOneWithTheGoat.allegiance != this.myMaster.allegiance)
		{
			this.comeBack();
			this.myPowerupVersion.getRemoved();
			this.myMaster.myPowerup = null;
			this.myPowerupVersion = null;
		}
	}

	private void comeBack()
	{
		this.retired = false;
		if (!this.initedForGood)
		{
			this.initForGood();
		}
		this.state = 0;
		// Takes the powerup's x and y but keeps its own z, so it does not inherit the powerup's
		// +10 depth.
		Vector3 position = this.myPowerupVersion.transform.position;
		Vector3 myPos = base.transform.position;
		position.z = myPos.z;
		base.transform.position = position;
		this.vX = (this.vY = 0f);
		this.force0 = 0f;
		this.timeSpawned = 0;
		this.pup.SetUpdate(new Action(this.update), "mainUpdate", 0, true);
		// Harmless for 60 ticks, then enableCollider starts the chase cycle.
		base.collider.enabled = false;
		this.showCalm();
		// Clears any impulse or knockback update left from earlier.
		this.pup.SetUpdate(null, "sustainImpulse", 0, true);
		this.aiIder.appear();
		this.pup.WaitToDo(new Action(this.enableCollider), 60, "seekerState", 0, true);
	}

	private void enableCollider()
	{
		base.collider.enabled = true;
		this.showChasing();
		this.beginCyclePrepare();
	}

	/// <summary>
	/// Wind-up lasts 20 + 2 × bonusAdvantage ticks before beginDash, e.g. 24 at bonusAdvantage 2.
	/// </summary>
	private void beginCyclePrepare()
	{
		this.state = 1;
		this.cForcePrepare = this.forceDash;
		this.pup.WaitToDo(new Action(this.beginDash), (int)(20f + this.myMaster.bonusAdvantage * 2f), "seekerState", 0, true);
	}

	private void beginDash()
	{
		// Velocity is zeroed and update is called twice at once, so the dash starts from a fresh
		// push toward the carrier. These extra calls also advance numTime and timeSpawned.
		this.vX = 0f;
		this.vY = 0f;
		this.state = 2;
		this.update();
		this.update();
		// sustainImpulse multiplies velocity by 1.98 each tick and is removed after 5 ticks. For
		// example, 0.13 alone would grow to about 3.95 over those ticks, ignoring update's
		// friction.
		this.pup.SetUpdate(new Action(this.sustainImpulse), "sustainImpulse", 0, true);
		this.pup.WaitToDo(delegate()
		{
			this.pup.SetUpdate(null, "sustainImpulse", 0, true);
		}, 5, null, 0, true);
		// The dash lasts 14 + 2 × bonusAdvantage ticks.
		this.pup.WaitToDo(new Action(this.slowDash), (int)(14f + this.myMaster.bonusAdvantage * 2f), "seekerState", 0, true);
	}

	private void sustainImpulse()
	{
		this.vX *= this.forceDashImpulse;
		this.vY *= this.forceDashImpulse;
	}

	private void slowDash()
	{
		// Coasts with friction 0.91 for 17 + 2 × bonusAdvantage ticks, then loops back to the
		// wind-up.
		this.state = 3;
		this.pup.WaitToDo(new Action(this.beginCyclePrepare), (int)(17f + this.myMaster.bonusAdvantage * 2f), "seekerState", 0, true);
	}

	private void updateRetired()
	{
		this.update();
	}

	public void explode()
	{
		// The flag turns later calls from update or checkIfIHaveTheGoat into no-ops until init2
		// clears it.
		if (!this.exploded)
		{
			this.exploded = true;
			this.pup.CancelWaitToDo("seekerState");
			this.myMaster.stopEffect(string.Empty);
			this.destroy();
		}
	}

	public void similiInit()
	{
		this.initedForGood = false;
	}

	/// <summary>
	/// Per-spawn reset for a reused pooled mask. It clears the retirement and explosion flags and
	/// resets numTime to 840. It schedules the collider to turn on after 60 ticks and the spawn
	/// sound after 20, and it starts the mask black with player-numbered sprites.
	/// </summary>
	public void init2()
	{
		this.myPowerupVersion = null;
		this.timeSpawned = 0;
		this.retired = false;
		this.exploded = false;
		this.force = UnityEngine.Random.Range(0.28f, 0.26f);
		this.friction = UnityEngine.Random.Range(0.982f, 0.988f);
		this.force2 = this.force;
		base.collider.enabled = false;
		this.aiIder.appear();
		this.pup.WaitToDo(new Action(this.enableCollider), 60, "seekerState", 0, true);
		this.pup.WaitToDo(delegate()
		{
			AudioController.Play("Seeker Mask Spawn");
		}, 20, "seekerState2", 0, true);
		this.pup.SetUpdate(new Action(this.update), "mainUpdate", 0, true);
		this.force0 = (this.vY = (this.vX = 0f));
		this.state = 0;
		// Translate is relative, so each call shifts z a further 20 units down.
		base.transform.Translate(0f, 0f, -20f);
		this.numStolen = 0;
		this.numTime = 840;
		Color color = new Color(0f, 0f, 0f, 1f);
		this.spr.color = color;
		this.colorEye.color = color;
		this.showCalm();
		this.colorEye.SetSprite("mask_eye_p" + this.myMaster.mpmyPlayer);
	}

	private void showCalm()
	{
		this.spr.SetSprite("mask_idle_p" + this.myMaster.mpmyPlayer);
		this.followingEyes.renderer.enabled = false;
	}

	private void showChasing()
	{
		this.spr.SetSprite("mask_action_p" + this.myMaster.mpmyPlayer);
		this.followingEyes.renderer.enabled = true;
	}

	public void destroy()
	{
		this.pool.pool();
	}

	protected void attackCollision(CollisionInfo inf)
	{
		MainChar goat = inf.toucher.GetComponent<MainChar>();
		if (goat && goat.touchSeeker(this))
		{
		}
	}

	protected void weakCollision(CollisionInfo inf)
	{
		// Only a bubble from a toucher other than the master counts, and only once 10 ticks have
		// passed since spawn.
		if (inf.tag == "bubble" && inf.toucher != this.myMaster && this.timeSpawned >= 10)
		{
			SlashDash shield = inf.toucher.GetComponent<SlashDash>();
			if (shield != null)
			{
				// Knockback sets the velocity to 15 units per tick straight away from the shield's
				// center; it then decays under state 4's 0.91 friction.
				Vector3 away = (base.transform.position - shield.collider.bounds.center).normalized;
				away *= 15f;
				this.vX = away.x;
				this.vY = away.y;
				// Shields flagged initial are not credited with a repel.
				if (!shield.initial)
				{
					shield.myMaster.myStats.SeekerRepelled++;
				}
				this.state = 4;
				base.collider.enabled = false;
				this.showCalm();
				// Update is placed in the sustainImpulse slot as well; beginDash and comeBack
				// later overwrite that slot.
				this.pup.SetUpdate(new Action(this.update), "sustainImpulse", 0, true);
				// After 35 ticks the collider returns and the wind-up cycle restarts.
				this.pup.WaitToDo(new Action(this.enableCollider), 35, "seekerState", 0, true);
			}
		}
	}

	public Collider getCollider(string type)
	{
		return null;
	}

	public void enterCollision(GameObject other, string type, Bounds bounds)
	{
	}

	/// <summary>
	/// Plays the attack sound, then retires exactly as when no opposing carrier exists.
	/// </summary>
	internal void returnToMaster()
	{
		AudioController.Play("Seeker Mask Attack");
		this.retire();
	}

	/// <summary>
	/// Reparents the mask under a helper transform placed at the sprite's rendered center, so
	/// scaling happens around that center. The sprite flashes white and fades to black while the
	/// helper pops from 0.5 to 3 and back to 1. Pup updates stay suspended until initForGood
	/// resumes them.
	/// </summary>
	internal void stopMeInitFlashAndStuff()
	{
		if (this.centerer == null)
		{
			// The helper is created once and reused on later calls.
			this.centerer = new GameObject().transform;
		}
		this.centerer.localPosition = base.transform.localPosition;
		Vector3 centerOffset = base.renderer.bounds.center - base.transform.position;
		base.transform.parent = this.centerer;
		base.transform.localPosition = -centerOffset;
		this.spr.color = Color.white;
		this.centerer.localScale = new Vector3(0.5f, 0.5f, 1f);
		this.pup.Tween(this.spr, 0.15f, new TweenParms().Prop("color", Color.black).Delay(0.1f), "col");
		this.pup.Tween(this.centerer, 0.1f, new TweenParms().Prop("localScale", new Vector3(3f, 3f, 1f)).Ease(EaseType.EaseOutQuad).OnComplete(new TweenDelegate.TweenCallbackWParms(this.StopMeInitFlashAndStuff2), new object[0]), "col2");
		this.pup.SuspendUpdate(null);
	}

	private void StopMeInitFlashAndStuff2(TweenEvent p_callbackData)
	{
		this.pup.Tween(this.centerer, 0.2f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseInQuad).OnComplete(new TweenDelegate.TweenCallbackWParms(this.finishInit), new object[0]), "col2");
		// A sparkle appears at the helper's position offset by 10, 10, with z reduced by 1.
		Pooled.instantiate("sparkle").transform.position = this.centerer.position + new Vector3(10f, 10f, -1f);
	}

	private void finishInit(TweenEvent p_callbackData)
	{
		base.transform.parent = null;
		// The helper is parked at -1000, -1000 rather than destroyed, so the next flash reuses it.
		this.centerer.gameObject.transform.position = new Vector3(-1000f, -1000f);
	}

	internal void initForGood()
	{
		this.initedForGood = true;
		this.pup.ResumeUpdate(null);
	}

	private static void playSpawnSound()
	{
		AudioController.Play("Seeker Mask Spawn");
	}
}
