/*
 * A spinning ball that bobs in place until it is kicked. A kick while enabled launches it at 1500
 * times the direction and switches on its attack collider and the kicker's charged sprite. It also
 * schedules unKick and restart. A kick while disabled only pushes it at 1000, with no attack.
 * During a kick, updateKick damps the velocity and hands the "mainUpdate" slot back to update once
 * the speed falls below 1.
 */
using UnityEngine;

public class ElectricBall : BasicEntity
{
	private bool electrified;
	public MainChar myMaster;
	
	private Collider attackCol;
	private Collider weakCol;
	
	private bool onCooldown;
	
	private int currSparks;
	
	private tk2dSprite spr;
	
	private float sinePhase;
	
	private bool justCollided;
	
	private bool isEnabled;
	
	private bool disabledKick;
	
	private void Awake()
	{
		colIdentity = "electricBall";
		attackCol = getCollider("attackCollision");
		weakCol = getCollider("weakCollision");
		
		spr = GetComponent<tk2dSprite>();
		attackCol.enabled = false;
	}
	
	private void Start()
	{
		init();
		isEnabled = true;
		rig.angularVelocity = new Vector3(0, 0, 3);
	}
	
	public void getKicked(MainChar mChar, Vector3 direction)
	{
		if (isEnabled)
		{
			disabledKick = false;
			rig.velocity = direction * 1500;
			electrified = true;
			weakCol.enabled = false;
			// unKick at 75 ends the charge and disables the ball, and restart at 100 enables it
			// again, so the ball cannot be kicked for 25 in between.
			pup.WaitToDo(unKick, 75, "unkick");
			myMaster = mChar;
			attackCol.enabled = true;
			pup.SetUpdate(updateKick, "mainUpdate");
			pup.WaitToDo(restart, 100, "restart");
			spr.SetSprite("electricBall_charged" + myMaster.mp.myPlayer);
			rig.angularVelocity = new Vector3(0, 0, 20);
		}
		else
		{
			disabledKick = true;
			rig.velocity = direction * 1000;
			pup.SetUpdate(updateKick, "mainUpdate");
			rig.angularVelocity = new Vector3(0, 0, 10);
		}

	}
	
	private void unKick2()
	{
		weakCol.enabled = true;
	}
	
	private void restart()
	{
		isEnabled = true;
		spr.SetSprite("electricBall_idle");
	}
	
	private void unKick()
	{
		weakCol.enabled = true;
		currSparks = 0;
		electrified = false;
		isEnabled = false;
		attackCol.enabled = false;
		spr.SetSprite("electricBall_deactivated");
	}
	
	private void OnCollisionEnter(Collision col)
	{
		if (electrified)
		{
			// Each collision while charged keeps 83% of the speed.
			rig.velocity *= 0.83f;
		}
	}
	
	private void removeJustCollided()
	{
		justCollided = false;
	}
	
	private void unCooldown()
	{
		onCooldown = false;
	}
	
	public void updateKick()
	{
		// Spin loses 10% per update until its magnitude is at most 1.
		if (rig.angularVelocity.magnitude > 1)
		{
			rig.angularVelocity *= 0.9f;
		}
		// Charged kicks glide longest (0.993 per update) and disabled kicks less (0.94). The 0.88
		// branch covers an enabled kick that is still moving after unKick has cleared electrified.
		if (electrified)
		{
			rig.velocity *= 0.993f;
		}
		else if (disabledKick)
		{
			rig.velocity *= 0.9400f;
		}		
		else
		{
			rig.velocity *= 0.88f;
		}	
		if (rig.velocity.magnitude < 1f)
		{
			// Snaps the ball to rest and puts the idle update back in the same "mainUpdate" slot.
			rig.velocity = Vector3.zero;
			pup.SetUpdate(update, "mainUpdate");
		}
	}
	
	public override void update()
	{
		if (rig.angularVelocity.magnitude > 1)
		{
			rig.angularVelocity *= 0.9f;
		}
		rig.velocity *= 0.8f;
		
		sinePhase += 0.07f;
		// Idle bob: velocity is damped to 80% each update, plus a sine push of amplitude 11. A
		// phase step of 0.07 gives one cycle about every 90 updates (2π/0.07 ≈ 89.8).
		rig.velocity += new Vector3(0, Mathf.Sin(sinePhase)*11, 0);
	}
}
