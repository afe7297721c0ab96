/*
 * Runs one pooled firework spark. init gives it a unique id from a static counter, so its
 * PuppetMaster update key "updateMe" plus id never collides with another spark's. init2 randomizes
 * velocity, alpha, scale and rotation and registers the update. Each tick the spark drifts with
 * 0.99 drag and 0.017 gravity and shrinks by 0.024. Below scale 0.42 it also fades and spins
 * faster, and it returns to the pool when alpha or scale reaches 0.
 */
using UnityEngine;

public class FireworkParticleParticle : MonoBehaviour, IPoolable {

	float vX;
	float vY;
	tk2dSprite spr;
	float alpha;
	Pooled pool;
	float vR;

	float scale = 1;

	static int IDs;

	int myId;

	public void init2(Puppet pup, float vX, float vY) {
		// Incoming velocity is scaled by 0.7 to 1.3 and then by 0.1, and ±0.1 jitter is added, so
		// sparks from the same burst spread apart.
		vX *= Random.Range(0.7f, 1.3f);
		vY *= Random.Range(0.7f, 1.3f);
		this.vX = vX * 0.1f;
		this.vY = vY * 0.1f;
		this.vX += Random.Range(-0.1f, 0.1f);
		this.vY += Random.Range(-0.1f, 0.1f);
		PuppetMaster.SetUpdate(update, "updateMe" + myId);
		alpha = Random.Range(0.8f, 1);
		scale = Random.Range(0.8f, 1f);
		spr.scale = new Vector3(scale, scale, 0);
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180 * Random.value));
		vR = 0;
		Color c = spr.color;
		c.a = alpha;
		spr.color = c;
		// Pre-decrements alpha so the first faded tick already sits 0.04 below the starting
		// opacity.
		alpha -= 0.04f;
	}

	void update() {
		transform.position += new Vector3(vX, vY, 0);
		vX *= 0.99f;
		vY *= 0.99f;
		vY += -0.017f;
		scale -= 0.024f;
		if(scale < 0) {
			scale = 0;
		}
		spr.scale = new Vector3(scale, scale, 0);
		// For example, a spark starting at scale 0.9 begins fading on tick 21 (0.396) and reaches
		// scale 0 on tick 38.
		if(scale < 0.42f) {
			if(alpha < 0) {
				alpha = 0;
			}
			Color c = spr.color;
			c.a = alpha;
			spr.color = c;
			alpha -= 0.04f;
			vR -= 0.3f;
			transform.Rotate(new Vector3(0, 0, vR));
		}
		if(alpha <= 0 || scale <= 0) {
			// Clears the keyed update before pooling, so the pooled object no longer moves.
			PuppetMaster.SetUpdate(null, "updateMe" + myId);
			pool.pool();
		}
	}

	public void init () {
		myId = IDs ++;
		spr = GetComponent<tk2dSprite>();
		pool = GetComponent<Pooled>();
	}

	void OnDestroy() {
		PuppetMaster.SetUpdate(null, "updateMe" + myId);
	}

	public void similiInit() {
	}
}
