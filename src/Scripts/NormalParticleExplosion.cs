/*
 * Pooled burst made from this object's children. init snapshots each child's local position,
 * rotation and scale. The first explode turns each child into a BaseParticle, and every explode
 * places the burst, launches the particles outward and reparents them beside it. Update steps all
 * particles each frame; once none reports itself alive, it destroys everything when deleteMe is
 * set and otherwise returns to the pool. similiInit and stop put the children back under this
 * object with their snapshot transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NormalParticleExplosion : MonoBehaviour, IPoolable
{
	ParticlesListItem[] items;
	BaseParticle[] parts;

	public float explosionStrengthMin;
	public float explosionStrengthMax;
	public float explosionXForce;
	public float explosionYForce;
	public float randomFactor;
	public bool deleteMe;


	private Pooled pool;


	public string particleBehaviour = "NormalParticle";


	public bool animatedSprites;
	public tk2dAnimatedSprite[] anims;

	public float rotationSpeed = 7;

	public void explode(Transform trans, Vector3 diff)
	{
		// Takes the parent and scale of the given transform, with z scale forced to 1, and places
		// the burst at its position plus diff.
		transform.parent = trans.parent;
		Vector3 scale = trans.localScale;
		scale.z = 1;
		transform.localScale = scale;
		this.transform.position = trans.position + diff;
		initExplode ();
		initParts (parts);
		if (animatedSprites) {
			int i = anims.Length;
			while ( i --> 0)
				anims[i].Play();
		}
	}
	public void explode(Vector3 pos)
	{
		Vector3 scale = new Vector3(1,1,1);
		scale.z = 1;
		transform.localScale = scale;
		this.transform.position = pos;
		initExplode ();
		initParts (parts);
		if (animatedSprites) {
			int i = anims.Length;
			while ( i --> 0)
				anims[i].Play();
		}
	}



	
	protected virtual void initParts( BaseParticle[] parts )
	{
		// Each direction runs from the burst center to the particle, jittered by up to
		// randomFactor per axis and biased by the explosion forces, then normalized and scaled by
		// a random strength.
		int i = parts.Length;
		Vector3 localPos = transform.position;
		while ( i --> 0 )
		{
			BaseParticle part = parts[i];
			Vector3 diff = part.transform.position - localPos;

			diff.x += UnityEngine.Random.Range(-randomFactor, randomFactor);
			diff.y += UnityEngine.Random.Range(-randomFactor, randomFactor);

			diff += new Vector3(explosionXForce, explosionYForce);
			diff.Normalize();

			// Spin comes from the local position with x and y weighted by the opposite forces.
			// E.g. local (1,0) with explosionYForce 2 normalizes to (1,0), so vR = (-rotationSpeed
			// + k) / 2, where k is an integer from -3 to 2; with k 0 and rotationSpeed 7 this
			// gives -3.5.
			Vector3 ref_ = part.transform.localPosition;
			ref_.x *= explosionYForce;
			ref_.y *= explosionXForce;

			ref_.Normalize();

			part.vR = ((ref_.x + ref_.y) * -rotationSpeed + UnityEngine.Random.Range(-3, 3)) * 0.5f;

			diff *= UnityEngine.Random.Range(explosionStrengthMin,explosionStrengthMax);

			// Reparenting to the burst's parent lets the particles move on their own; similiInit
			// moves them back.
			part.transform.parent = transform.parent;

			part.vX = diff.x;
			part.vY = diff.y;

			part.begin();
		}
	}
	private void initExplode()
	{
		// Built once: each snapshot child gets the burst's layer and, if it has no BaseParticle, a
		// component added by the type name in particleBehaviour, so parts[i] matches items[i].
		if ( parts == null )
		{
			parts = new BaseParticle[items.Length];
			if ( animatedSprites )
			{
				anims = GetComponentsInChildren<tk2dAnimatedSprite>();
			}
			int i = items.Length;
			while ( i --> 0 )
			{
				GameObject go = items[i].transform.gameObject;
				parts[i] = go.GetComponent<BaseParticle>();
				go.layer = gameObject.layer;
				if ( parts[i] == null )
				{
					parts[i] = (BaseParticle)go.AddComponent(particleBehaviour);
				}
			}
		}
	}
	public void init()
	{
		List<ParticlesListItem> items = new List<ParticlesListItem> ();
		pool = GetComponent<Pooled>();
		int i = transform.childCount;
		// Walks the children from last to first, so items[0] is the last child; parts uses the
		// same indexing.
		while ( i --> 0 )
		{
			Transform child = transform.GetChild(i);
			ParticlesListItem item = new ParticlesListItem(child, child.localPosition, child.localRotation, child.localScale);
			items.Add(item);
		}
		this.items = items.ToArray();
	}
	
	public void similiInit()
	{
		// Before the first explode there are no particles to reset.
		if (parts == null) {
			return;
		}
		int i = items.Length;
		while ( i --> 0 ) {
			ParticlesListItem partItem = items [i];
			BaseParticle part = parts [i];
			
			partItem.transform.parent = transform;
				
			partItem.transform.localPosition = partItem.position;
			partItem.transform.localRotation = partItem.rotation;
			partItem.transform.localScale = partItem.scale;

			part.vX = 0;
			part.vY = 0;
		}
	}

	public void normalize()
	{
	}

	public void Update()
	{
		// Relies on parts having been built by explode; the burst ends on the first frame where no
		// particle returns true.
		int i = parts.Length;
		int count = 0;
		while ( i --> 0 )
		{
			if ( parts[i].update() )
			{
				count++;
			}
		}
		if ( count == 0 )
		{
			if ( deleteMe )
			{
				int j = parts.Length;
				while ( j --> 0 )
				{
					Destroy(parts[j].gameObject);
				}
				Destroy(gameObject);
			}
			else
			{
				pool.pool();
				if ( animatedSprites )
				{
					int j = anims.Length;
					while ( j --> 0 )
					{
						anims[j].Stop();
					}
				}
			}
		}
	}

	public void stop()
	{
		// Acts only on an active burst, so a second stop does not pool again.
		if ( ! pool.pooled )
		{
			if ( animatedSprites )
			{
				int j = anims.Length;
				while ( j --> 0 )
				{
					anims[j].Stop();
				}
			}
			similiInit();
			pool.pool();
		}
	}
	
	private bool _looksStraight = true;
	public virtual bool looksStraight
	{
		get
		{
			return _looksStraight;
		}
		set
		{
			// Pairs a half turn about y with negating each child's local z.
			if ( value != _looksStraight)
			{
				_looksStraight = value;
				Transform trans = transform;
				Vector3 locEul = trans.localRotation.eulerAngles;
				locEul.y += 180;
				trans.localRotation = Quaternion.Euler(locEul);
				foreach (Transform child in trans)
				{
					Vector3 z = child.localPosition;
					z.z *= -1;
					child.localPosition = z;
				}
			}
		}
	}
}
/// <summary>
/// Snapshot of one child's transform and local placement, taken in init.
/// </summary>
public class ParticlesListItem
{
	public Vector3 position;
	public Quaternion rotation;
	public Transform transform;
	public Vector3 scale;
	public ParticlesListItem(Transform transform, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		this.transform = transform;
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
	}
}
