/*
 * Listens for five shatter messages from the sibling MovingElement's caller, each bound to its own
 * push vector. Every shatter shakes the camera and spawns two pooled particle bursts at this
 * position. The shatterClip burst is pushed by the full vector. The bubbleClip burst keeps the
 * vector's x push but always gets an upward push of 30, and it sits 177 further along z.
 */
using UnityEngine;
using Holoville.HOTween;
public class Shatterer : MonoBehaviour {
	public string shatterClip;
	public string bubbleClip;
	void Start (){
		
		GetComponent<MovingElement>().caller.Listen("shatter", () => onShatter(Vector3.zero));
		GetComponent<MovingElement>().caller.Listen("shatterUp", () => onShatter(new Vector3(0,330,0)));
		GetComponent<MovingElement>().caller.Listen("shatterDown", () => onShatter(new Vector3(0,-70,0)));
		GetComponent<MovingElement>().caller.Listen("shatterLeft", () => onShatter(new Vector3(-300,30,0)));
		GetComponent<MovingElement>().caller.Listen("shatterRight", () => onShatter(new Vector3(300,30,0)));
	}
	
	void onShatter (Vector3 direction){
		GameMaster.camShaker.shock(30,25,25,8,0.5f);
		GameObject g = Pooled.instantiate("particles/" + shatterClip);
		NormalParticleExplosion g2 = g.GetComponent<NormalParticleExplosion>();
		g2.explosionXForce = direction.x;
		g2.explosionYForce = direction.y;
		g2.explode(transform.position);
		
		GameObject b = Pooled.instantiate("particles/bubbles/" + bubbleClip);
		NormalParticleExplosion b2 = b.GetComponent<NormalParticleExplosion>();
		b2.explosionXForce = direction.x;
		b2.explosionYForce = 30;
		b2.explode(transform.position + new Vector3(0,0,177));
	}
}
