/*
 * A spark that falls until it hits ground and then crawls along the surface it touches. Collision
 * callbacks pick one prime collider and read its surface normal, refined by a short raycast. They
 * turn that normal into a tangent velocity held in speeds. Update copies speeds into the velocity
 * each tick, or applies gravity when no surface is held. Past an edge, stickBackToCollider
 * raycasts ahead to wrap the spark round the corner, and it returns to its pool 720 ticks after
 * each start.
 */
using System;
using UnityEngine;

public class SurfaceCrawler : BasicSimpleEntity, IPoolable
{
	public SurfaceCrawler()
	{
	}

	private Collider primeCol;

	private Vector3 speeds;

	private Vector3 lastContactPoint;

	private Vector3 angle;

	private Collider col;

	public bool clockwise = true;

	private Rigidbody rig;

	private Ray ray;

	private float rayLen;

	public MainChar myMaster;

	/// <summary>
	/// Lets only one new collider become prime per update; update clears it.
	/// </summary>
	private bool switched;

	public float speed = 5f;

	private Pooled pool;

	private tk2dSprite spr;

	private void Awake()
	{
		this.colIdentity = "electricSpark";
		this.col = base.collider;
		// Distance from the bounds center to a corner, used as the probe length for the surface
		// raycasts.
		this.rayLen = this.col.bounds.extents.magnitude;
		this.rig = base.rigidbody;
		this.pool = base.GetComponent<Pooled>();
		this.spr = base.GetComponent<tk2dSprite>();
		this.ray = default(Ray);
	}

	public override void init()
	{
		base.init();
		this.similiInit();
	}

	public override void update()
	{
		// Zeroing the rigidbody velocity leaves vX and vY as the only source of motion.
		this.rig.velocity = Vector3.zero;
		if (this.primeCol == null)
		{
			// Free fall adds 0.3 downward speed every tick while no surface is held.
			this.vY -= 0.3f;
		}
		else
		{
			this.vX = this.speeds.x;
			this.vY = this.speeds.y;
		}
		this.myTrans.Rotate(new Vector3(0f, 0f, (!this.clockwise) ? (-13) : 13));
		base.update();
		this.switched = false;
	}

	private void OnCollisionEnter(Collision colInfos)
	{
		if (this.primeCol != colInfos.collider && !this.switched)
		{
			this.switched = true;
			this.primeCol = colInfos.collider;
			this.onCollisionStay(colInfos);
		}
	}

	private void OnCollisionStay(Collision colInfos)
	{
		if (colInfos.collider == this.primeCol)
		{
			this.onCollisionStay(colInfos);
		}
	}

	private void onCollisionStay(Collision colInfos)
	{
		this.lastContactPoint = colInfos.contacts[0].point;
		this.angle = colInfos.contacts[0].normal;
		this.ray.origin = this.col.bounds.center + this.angle * 2f;
		Vector3 toContact = this.lastContactPoint - this.ray.origin;
		this.ray.direction = toContact.normalized;
		RaycastHit raycastHit;
		if (Physics.Raycast(this.ray, out raycastHit, this.rayLen, AIPathNode.groundMask))
		{
			this.angle = raycastHit.normal;
		}
		// Tangent is the normal turned 90 degrees times speed, e.g. normal (0, 1) with clockwise
		// true gives (-1, 0) × 5 = (-5, 0).
		this.speeds = Quaternion.Euler(new Vector3(0f, 0f, (!this.clockwise) ? (-90) : 90)) * this.angle * this.speed;
	}

	private void OnCollisionExit(Collision colInfos)
	{
		if (colInfos.contacts.Length == 0)
		{
			return;
		}
		// Probes straight back into the surface from just outside it; finding no ground means the
		// spark has passed an edge.
		if (colInfos.collider == this.primeCol)
		{
			this.ray.origin = this.col.bounds.center + this.angle * 2f;
			this.ray.direction = -this.angle;
			RaycastHit raycastHit;
			if (!Physics.Raycast(this.ray, out raycastHit, this.rayLen, AIPathNode.groundMask))
			{
				this.primeCol = null;
				this.stickBackToCollider(colInfos.collider, colInfos.contacts[0]);
			}
		}
	}

	/// <summary>
	/// Casts a ray from just ahead of the spark toward just past the last contact, up to twice that
	/// distance. On a hit it adopts the new surface's normal, tangent and collider, and places the
	/// spark 0.45 × rayLen off the hit point along the normal. With no hit, primeCol stays null and
	/// the spark falls.
	/// </summary>
	private void stickBackToCollider(Collider collider, ContactPoint contactPoint)
	{
		Vector3 moved = this.lastContactPoint - contactPoint.point;
		float distLeft = (this.speeds - moved).magnitude;
		Vector3 aim = contactPoint.point + this.speeds * 0.1f;
		Vector3 start = this.col.bounds.center + this.speeds * 0.1f;
		this.ray.origin = start;
		Vector3 toAim = aim - start;
		this.ray.direction = toAim.normalized;
		RaycastHit raycastHit;
		if (Physics.Raycast(this.ray, out raycastHit, toAim.magnitude * 2f, AIPathNode.groundMask))
		{
			this.angle = raycastHit.normal;
			this.speeds = Quaternion.Euler(new Vector3(0f, 0f, (!this.clockwise) ? (-90) : 90)) * this.angle * this.speed;
			float magnitude = (this.lastContactPoint - raycastHit.point).magnitude;
			distLeft -= magnitude;
			this.myTrans.position = raycastHit.point + this.speeds * magnitude / this.speed + this.angle * this.rayLen * 0.45f;
			this.primeCol = raycastHit.collider;
		}
	}

	public void similiInit()
	{
		// Lifetime of 720 ticks per spawn.
		this.pup.WaitToDo(new Action(this.disappear1), 720, "disappear", 0, true);
	}

	private void disappear1()
	{
		this.pool.pool();
	}

	internal void start(MainChar myMaster)
	{
		this.myMaster = myMaster;
		this.spr.SetSprite("electricBall_spark" + myMaster.mp.myPlayer);
	}
}
