/*
 * Smoke puff that drifts along its spawn-time down direction, spins, grows, darkens and later
 * shrinks away. It drives all of this with tweens on the parent's Puppet, and update keeps
 * returning true until the shrink drops scale.y below 0.01.
 */
using UnityEngine;
using Holoville.HOTween;

public class SmokeParticle : NormalParticle
{
	private float ang;
	private float angTarget;
	private int refreshAng = 4;
	/// <summary>
	/// Shared tint that every puff copies in begin.
	/// </summary>
	public static Color theColor = default(Color);
	private tk2dSprite spr;
	private Puppet pup;
	private int inst;
	public int spawnLocation;

	void Awake ()
	{
		spr = GetComponent<tk2dSprite>();
		pup = transform.parent.GetComponent<Puppet>();
		inst = GetInstanceID();
		forceX = 0;
		forceY = 0;
		fX = 0.92f;
		fY = 0.92f;
	}

	public override void begin ()
	{
		// The int overload excludes 12, so the spin is 5 to 11.
		vR = Random.Range (5, 12);
		spr.color = theColor;
		
		// Read before the random spin, so the drift follows the original orientation.
		Vector3 v = -transform.up;
		
		transform.Rotate(0,0,Random.Range(0,360));

		forceY = Random.Range(0.03f,0.09f)*v.y;
		forceX = Random.Range(0.03f,0.09f)*v.x;
		spr.scale = new Vector3(0.02f,0.02f,0.02f);
		
		float f = Random.Range(0.4f, 1.0f);
		// For a mostly horizontal drift only the x force decays, by 0.92 per update, and y keeps
		// full strength; otherwise it is the reverse.
		if (Mathf.Round(v.x) != 0){
			fX = 0.92f;
			fY = 1;
		}else{
			fY = 0.92f;
			fX = 1;
		}
		if (vX < 0){
			vR *= -1;
		}
		// The instance ID suffix keeps each puff's tweens and timer apart on the shared parent
		// Puppet.
		pup.Tween(spr, 0.75f, new TweenParms().Prop("scale", new Vector3(f, f, f)).Ease(EaseType.EaseOutBack, 1.2f),	"smokeScaleUp" + inst);

		Color c = spr.color;
		c.r*=0.85f;
		c.g*=0.85f;
		c.b*=0.85f;
		pup.Tween(spr, 0.35f, new TweenParms().Prop("color", c).Ease(EaseType.EaseInSine).Delay (0.45f),	"smokeColorDown" + inst);
		pup.WaitToDo(() => 
		{
			disappear();
		}, 25,  "smokeDisappear" + inst);
		base.begin();
	}
	
	public override bool update ()
	{
		vX += forceX;
		vY += forceY;
		vX *= 0.92f;
		vY *= 0.92f;
		forceX*=fX;
		forceY*=fY;
		tran.Translate(vX,vY,0,par);
		tran.Rotate (0, 0, vR);
		vR*=0.965f;
		return spr.scale.y >= 0.01f;
	}

	void disappear ()
	{
		pup.Tween(spr, 1.25f, new TweenParms().Prop("scale", Vector3.zero).Ease(EaseType.EaseInSine),
		         "smokeScaleDown" + inst);
	}
}
