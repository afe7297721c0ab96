/*
 * A pooled trail puff: similiInit gives a random scale from 0.5 to 1 and a random spin direction,
 * keeps it transparent, and after a delay of 2 shows it. It then spins 7° per update while
 * shrinking to 0.01 over 0.3 s, and pools itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class GodProjTrail : MonoBehaviour, IPoolable
{
	Puppet pup;
	tk2dSprite spr;
	Pooled pool;
	int randRot;
	
	void Awake()
	{
		
	}
	
	public void init()
	{
		pup = GetComponent<Puppet>();
		spr = transform.GetComponent<tk2dSprite>();
		pool = GetComponent<Pooled>();
		similiInit();
	}
	
	public void similiInit()
	{
		renderer.enabled = true;
		randRot = 1;
		float randScale = Random.Range(0.5f, 1f);
		transform.localScale = new Vector3(randScale, randScale, 1);
		if(Random.value > 0.5f)
		{
			randRot *= -1;
		}
		spr.color = new Color(0,0,0,0);
		pup.WaitToDo(activateMe, 2, "projTrailActivated");
	}
	
	void activateMe()
	{
		spr.color = new Color(0,0,0,1);
		pup.SetUpdate(trailUpd, "trailUpd");
		// The shrink tween's completion is what returns the object to the pool.
		pup.Tween(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 1)).Ease(Holoville.HOTween.EaseType.EaseInBack, 2f).OnComplete(poolMe), "projScale");
	}
	
	void trailUpd()
	{
		float z = 0;
		z += 7*randRot;
		transform.Rotate(0,0,z);
	}
	
	void poolMe()
	{
		// The pending wait and the spin update are cancelled so a reused instance starts fresh.
		pup.CancelWaitToDo("projTrailActivated");
		pup.CancelUpdate("trailUpd");
		renderer.enabled = false;
		pool.pool();
	}
}
