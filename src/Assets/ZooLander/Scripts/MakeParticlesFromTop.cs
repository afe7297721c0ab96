/*
 * Plays short bursts of pooled particle effects spread sideways from this object, started by two
 * GameMaster events. Each event handler sets how many effects to spawn and how many of them may be
 * big. Update then spawns one effect every 2 to 8 frames until the count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MakeParticlesFromTop : MonoBehaviour {

	private string impactstrength;
	int numExplos;
	float randBigParticles;
	int maxBigParticlesNum;
	private int spawnParticleTimer;
	private int minX = 60;
	private int maxX = 1220;
	private bool itHasBegun;

	[SerializeField]
	private List<GameObject> smallParticles= new List<GameObject>();
	[SerializeField]
	private List<GameObject> bigParticles= new List<GameObject>();


	void Awake(){
		GameMaster.caller.Listen("particlesFromTopBigExplo",makeBigPExplo);
		GameMaster.caller.Listen("particlesFromTopSmallExplo",makeSmallPExplo);
	}


	void makeBigPExplo(){
		// Zero always passes the 0.075 check in Update, so the first effect of a big burst is a
		// big one; later picks redraw the chance.
		randBigParticles = 0;
		itHasBegun = true;
		numExplos = 8;
		maxBigParticlesNum = 3;
	}
	void makeSmallPExplo(){
		randBigParticles = Random.value;
		itHasBegun = true;
		numExplos = 3;
		maxBigParticlesNum = 1;
	}



	void Update(){
		if(itHasBegun){
			spawnParticleTimer--;
			if(spawnParticleTimer <= 0){
				string randIndex;
				// Picks are by prefab name, so each list must hold objects whose names match
				// pooled paths under particles/, and neither list may be empty when its branch
				// runs.
				if(randBigParticles <= 0.075f && maxBigParticlesNum > 0){
					randIndex = bigParticles[Random.Range(0,bigParticles.Count)].name;
					maxBigParticlesNum--;
				}else{
					 randIndex = smallParticles[Random.Range(0,smallParticles.Count)].name;
				}
				NormalParticleExplosion p = Pooled.instantiate("particles/"+randIndex).GetComponent<NormalParticleExplosion>();
				// The x offset runs from 60 to 1219, because the int range excludes maxX.
				p.explode(this.transform.position+ new Vector3(Random.Range(minX,maxX),0,0));
				spawnParticleTimer = Random.Range(2,9);
				randBigParticles = Random.value;
				numExplos--;
				if(numExplos<=0)itHasBegun=false;
			}
		}
	}
}
