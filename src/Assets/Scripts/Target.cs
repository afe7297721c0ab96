/*
 * Collectible target for the target challenge. init2 shows it at a spawn point borrowed from
 * TargetChallengeMode. Collecting it notifies the player and the mode, bursts shatter particles
 * along the player's velocity, returns the borrowed point and scatters coins. It then resets its
 * look, disables its collider and goes back to the pool.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Target : BasicCollectible, IPoolable {

	private Pooled pool;
	private Puppet pup;
	private tk2dSprite spr;

	private Transform pos;

	void Awake ()
	{
		spr = GetComponent<tk2dSprite> ();
		pup = GetComponent<Puppet> ();
		pool = GetComponent<Pooled> ();
	}

	protected override void collect (MonoBehaviour toucher)
	{
		MainChar player = toucher.GetComponent<MainChar>();
		player.receiveTarget (this);
		GameMaster.helper.targetMode.targetTouched (this);
		MainChar m = (MainChar)toucher;

		GameObject g = Pooled.instantiate ("particles/targetShatters");
		NormalParticleExplosion g2 = g.GetComponent<NormalParticleExplosion>();
		// Shards fly at three times the toucher's velocity, plus 8 upward.
		g2.explosionXForce = m.vX*3;
		g2.explosionYForce = m.vY*3 + 8;
		g2.explode(transform, new Vector3(0,-10,1));


		disappear ();
		spr.color = new Color(0, 0, 0);
		spr.scale = new Vector3(1, 1, 1);
		collider.enabled = false;
		pool.pool ();
		GameMaster.camShaker.shock (20, 4, 4, 8, 0.5f);

	}

	private void disappear ()
	{
		// Handing pos back makes that spawn point selectable again.
		TargetChallengeMode.instance.addPosition (pos);
		pos = null;
		distribute (30);
	}

	internal void init2(Transform pos)
	{
		collider.enabled = true;
		this.pos = pos;

		spr.scale = new Vector3 (2, 2, 1);
		spr.color = Color.white;
		// Pops in from double size and white to normal size and black over 0.18.
		pup.Tween (spr, 0.18f, new TweenParms ().Prop ("scale", new Vector3 (1, 1, 1)).Prop ("color", Color.black).Ease (EaseType.EaseOutQuad), "appear");
	}

	public void init ()
	{
		pool = GetComponent<Pooled> ();
	}

	public void similiInit ()
	{
	}

	/// <summary>
	/// pointsLost/10 coins, each worth 2, so 30 gives three coins, placed 3 forward in z. Each coin
	/// is sent further along an angle that Mathf.Cos treats as radians. The base radius grows by 15
	/// per coin (215, 230, 245), and each coin's speed is a random value from that radius up to 100
	/// more, tripled.
	/// </summary>
	void distribute (int pointsLost, MainChar target = null){
		int numCoinsToSpawn = pointsLost/10;
		
		List<int> pts = new List<int>();
		while (numCoinsToSpawn-- > 0){
			pts.Add (2);
		}
		
		float currentTheta = UnityEngine.Random.value * 200f;
		float da = 0.971f;
		float r = 200;
		
		while (pts.Count > 0){
			
			int index = (int)(UnityEngine.Random.value * pts.Count);
			int point = pts[index];
			pts.RemoveAt(index);
			
			GameObject po = Pooled.instantiate("Coin");
			Vector3 newPos = transform.position;
			newPos.z+=(5 -point);
			po.transform.position = (newPos);
			currentTheta+=UnityEngine.Random.Range(40,15);
			r+=15;
			float nr = UnityEngine.Random.Range(r, r + 100);
			float vx = Mathf.Cos(currentTheta) * nr;
			float vy = Mathf.Sin(currentTheta)*nr;
			float g = da + UnityEngine.Random.Range(-0.01f, 0.01f);
			po.GetComponent<PointsOrb>().spawn(vx*3,vy*3,g*0.88f, point, null, false, false, false, false, true);
		}
	}
}
