/*
 * Spawns pooled bubble effects at this object's position, pushed 177 along z, on a frame countdown
 * that drops by one each Update. Awake sets the first delay, and each spawn draws the next delay
 * and a random effect variant. The ranges depend on the two inspector flags, and
 * fromGroundDeepUnder wins when both are set.
 */
using UnityEngine;

public class MakeBubbles : MonoBehaviour {

	private int spawnBubbleTimer = 66;
	void Awake(){
		if(fromGroundDeepUnder){
			spawnBubbleTimer = Random.Range(90,1200);
		}else if(makeALotOfBubbles){
			spawnBubbleTimer = Random.Range(4,8);
		}else{
			spawnBubbleTimer = Random.Range(60,150);
		}
	}
	void Update(){
		spawnBubbleTimer-=1;
		if(spawnBubbleTimer <= 0){
			int randParticle;
			if(fromGroundDeepUnder){
				// Int Random.Range excludes its maximum, so this picks variants 1 to 9.
				randParticle = Random.Range(1,10);
				spawnBubbleTimer = Random.Range(300,1050);
			}else if(makeALotOfBubbles){
				randParticle = Random.Range(1,6);
				spawnBubbleTimer = Random.Range(4,8);
			}else{
				randParticle = Random.Range(1,7);
				spawnBubbleTimer = Random.Range(60,150);
			}
			NormalParticleExplosion p = Pooled.instantiate("particles/bubbles/bubbleParticle_"+randParticle).GetComponent<NormalParticleExplosion>();
			p.explode(this.transform.position+new Vector3(0,0, 177));
		}
	}
	[SerializeField]
	private bool fromGroundDeepUnder;
	[SerializeField]
	private bool makeALotOfBubbles;
}
