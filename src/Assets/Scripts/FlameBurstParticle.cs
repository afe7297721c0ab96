/*
 * A short-lived pooled flame puff. init caches components once; init2 then aims the puff along a
 * slightly jittered direction at 10 units per update and picks random yellow and orange frames. It
 * returns to the pool after a WaitToDo delay of 10.
 */
using UnityEngine;

public class FlameBurstParticle : MonoBehaviour, IPoolable
{
	private Puppet pup;
	private tk2dSprite sprYellow;
	private tk2dSprite sprOrange;
	private float vX;
	private float vY;
		
	private Pooled pool;

	public void init()
	{
		pool = GetComponent<Pooled>();
		pup = GetComponent<Puppet>();
		sprYellow = GetComponent<tk2dSprite>();
		// Requires a child named "back" that carries a tk2dSprite.
		sprOrange = transform.FindChild("back").GetComponent<tk2dSprite>();
	}
	
	public void init2(Vector3 direction)
	{
		direction.Normalize();
		// Adds up to ±0.1 of jitter per axis, then normalizes again so that the speed stays at 10.
		direction += new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
		direction.Normalize();
		vX = direction.x * 10;
		vY = direction.y * 10;
		
		pup.SetUpdate(update, "update");
		pup.WaitToDo(kill, 10);

		// Integer Random.Range excludes its maximum, so frame suffixes run from 000 to 002.
		sprYellow.SetSprite("FIRE_BALL_yellow_00" + Random.Range(0, 3));
		sprOrange.SetSprite("FIRE_BALL_orange_00" + Random.Range(0, 3));
	}
	
	private void update()
	{
		transform.position += new Vector3(vX, vY, 0);
	}
	
	private void kill()
	{
		pool.pool();
	}
	
	public void similiInit()
	{
	}
}
