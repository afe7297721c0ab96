/*
 * Makes a carried object, such as the goat, jump onto a target Transform and then ride above it.
 * beginFollow resets the state and sets upd to updateJump. updateJump either homes in from far
 * away or closes the horizontal gap while coef shrinks, then hands upd to update. update keeps x
 * on the target and applies gravity. It clamps the height to the target's y plus diff plus diff2,
 * calling onLand once, and on first landing it starts the effect and announces the new carrier, or
 * vanishes if fake.
 */
using UnityEngine;

public class FollowingGoat : CoinsDistributor, IPoolable {

	protected Transform toFollow;
	public bool supposedToFollow = true;
	public float diff2;
	protected float vY;
	public static FollowingGoat instance;
	public float diff = 30;
	/// <summary>
	/// Divisor for the horizontal closing step; the smaller it gets, the larger the share of the
	/// gap covered each tick.
	/// </summary>
	private float coef = 5;
	private string currentAnim;
	private tk2dSpriteAnimator anim;

	public bool specialFarUpdate {get;set;}
	public System.Action upd;

	protected bool overridedepth;
	protected bool effectStarted;
	private int spawnBubbleTimer = 120;

	public bool fake;

	protected bool isPowerup;
	public Transform topOfHead;
	public MainChar myMaster;
	public System.Action onLand;
	public Pooled pool;

	public bool team;


	public override void Awake () {
		topOfHead = transform.FindChild("top");
		pool = GetComponent<Pooled>();
		anim = GetComponent<tk2dSpriteAnimator>();
		base.Awake();
	}

	public void beginFollow(Transform character, bool startTransfer = true) {
		if(anim != null) {
			currentAnim = "idle";
			anim.Play("idle");
		}
		diff2 = 0;
		toFollow = character;
		vY = 12;
		upd = updateJump;
		coef = 5;
		if(startTransfer) {
			effectStarted = false;
		}
		Vector3 me = transform.position;
		Vector3 his = toFollow.position;
		// Targets more than 60 units away take the far-homing branch of updateJump.
		if((me - his).magnitude > 60) {
			specialFarUpdate = true;
		}
	}

	void updateJump() {
		Vector3 me = transform.position;
		Vector3 his = toFollow.position;

		if(specialFarUpdate) {
			his.y += 60;
			// coef decays by 0.96 per tick; from 5, the first x step covers 0.4 / 4.8, about 8% of
			// the gap.
			coef *= 0.96f;
			me.x -= (me.x - his.x) / coef * 0.4f;
			// Pulls upward only while the goat is below its aim point 60 units above the target;
			// otherwise gravity alone acts.
			if(me.y - his.y < 0) {
				me.y -= (me.y - his.y) / coef * 0.5f;
			}

			me.y += vY;
			vY -= 0.8f;
			if(((Vector2)(me - his)).magnitude < 70) {
				// On capture within 70 units in x and y, turns the remaining height gap into
				// velocity and leaves far mode.
				vY = -((me.y - his.y) / coef * 0.5f) + vY;
				specialFarUpdate = false;
			}
			transform.position = me;

			return;
		}
		// Damps strong upward speed only before the effect has started.
		if(vY > 10 && !effectStarted) {
			vY *= 0.88f;
		}
		vY -= 0.8f;
		me.x -= (me.x - his.x) / coef;
		me.z = 120;
		// Starting from 5, coef drops below 3.3 after 9 ticks, which allows landing, and reaches
		// about 2 after 15 ticks, when update takes over.
		coef -= 0.2f;
		if(coef <= 2) {
			upd = update;
		}
		me.y += vY;
		float targetY = his.y + diff + diff2;
		if(me.y < targetY && coef < 3.3f) {
			vY = 0;
			me.y = targetY;
			if(onLand != null) {
				onLand();
				onLand = null;
			}
		}
		handleGoatAnim();
		transform.position = me;
	}

	void loseTheGoat() {
		if(toFollow != null) {
			toFollow.SendMessage("loseTheGoat", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void startEffect() {
	}

	protected virtual void update() {
		Vector3 his = toFollow.position;

		float targetY = his.y + diff + diff2;
		// The target position is reused as the goat's new position: x comes from the target and y
		// from the goat's own fall.
		his.y = transform.position.y;

		his.y += vY;

		if(!effectStarted) {
			// Gravity is 0.8 per tick before the effect starts and a gentler 0.3 after.
			vY -= 0.8f;
		}
		else {
			vY -= 0.3f;
		}
		his.z = 120;

		if(his.y < targetY) {
			vY = 0;
			his.y = targetY;
			if(onLand != null) {
				onLand();
				onLand = null;
			}
			// Runs only on the first landing: startEffect fires, then a real goat that is not a
			// powerup broadcasts GoatCarrierChanged, while a fake one tells myMaster to lose it
			// and disappears.
			if(!effectStarted) {
				startEffect();
				effectStarted = true;
				if(!isPowerup) {
					if(!fake) {
						GameMaster.caller.Call("GoatCarrierChanged");
					}
					else {
						if(toFollow != null) {
							myMaster.SendMessage("loseTheGoat", SendMessageOptions.DontRequireReceiver);
						}
						disappear();
					}
				}
			}

		}
		handleGoatAnim();
		transform.position = his;


	}

	private void handleGoatAnim() {
		if(anim == null) {
			return;
		}
		// Switches to "fall" when falling faster than 4.2 per tick, and to "land" once vY recovers
		// to -0.3 or above; the completion callback then returns it to idle.
		if(vY < -4.2f) {
			if(currentAnim != "fall") {
				currentAnim = "fall";
				anim.Play("fall");
			}
		}
		else if(vY >= -0.3f && currentAnim == "fall") {
			currentAnim = "land";
			anim.Play("land");
			anim.AnimationCompleted = goBackToIdle;
		}
	}

	private void goBackToIdle (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		// Clears the callback so idle is entered once per landing.
		anim.AnimationCompleted = null;
		currentAnim = "idle";
		anim.Play("idle");
	}

	/// <summary>
	/// Marking the object fake and dropping the target before pooling leaves no old carrier behind
	/// for its next use.
	/// </summary>
	public virtual void disappear() {
		toFollow = null;
		fake = true;

		if(pool) {
			pool.pool();
		}
		else {
			Destroy(gameObject);
		}
	}

	public void init() {
	}

	public void similiInit() {
	}

	/// <summary>
	/// Clears the static instance and detaches from myMaster, then starts distributeOverTime toward
	/// it; 60 units later it credits myMaster 500 points and disappears.
	/// </summary>
	internal void explodeInPoints() {
		instance = null;
		myMaster.loseTheGoat0();
		distributeOverTime(500, 0, 60, myMaster);
		pup.WaitToDo(() => {
			myMaster.getPoints(500, false);
		}, 60);
		pup.WaitToDo(disappear, 60);
	}

	public virtual void resetAll() {
	}
}
