/*
 * Spawns the pooled effect dustParticle_1 at this object's position, first after 90 frames and
 * then every 60 frames; equal Range bounds return that bound.
 */
using UnityEngine;

public class MakeDust : MonoBehaviour {

	private int spawnDustTimer= 30;
	void Awake(){
		spawnDustTimer = Random.Range(90,90);
	}
	void Update(){
		spawnDustTimer-=1;
		if(spawnDustTimer <= 0){
			int randDust = Random.Range(1,1);
			spawnDustTimer = Random.Range(60,60);
			NormalParticleExplosion p = Pooled.instantiate("particles/dust/dustParticle_"+randDust).GetComponent<NormalParticleExplosion>();
			p.explode(this.transform.position);
		}
	}
}
