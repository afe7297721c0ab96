/*
 * Makes the object wander in a loose, random drift, updated on its Puppet each tick. Each tick it
 * moves by its velocity, faces left or right by the sign of vX and damps the velocity. It then
 * accelerates toward the current vertical and horizontal edge, and once an edge is crossed it
 * picks a random new edge on the other side of the local origin. Both edges start at 0 with both
 * flags false, so the first push is down and to the left.
 */
using UnityEngine;

public class DisposableAIChar : MonoBehaviour {

	Puppet pup;

	float vX;
	float vY;

	bool goUp;
	bool goRight;

	private float edgeX;
	private float edgeY;


	void Start () {
		pup = GetComponent<Puppet>();
		pup.SetUpdate(update);
	}

	void update() {
		transform.Translate(new Vector3(vX, vY, 0));

		if(vX > 0) {
			transform.localScale = new Vector3(1, 1, 1);
		}
		else {
			transform.localScale = new Vector3(-1, 1, 1);
		}

		// Horizontal speed decays faster (0.96) than vertical speed (0.98), so sideways bursts die
		// out sooner.
		vX *= 0.96f;
		vY *= 0.98f;
		Vector3 pos = transform.localPosition;

		if(goUp) {
			vY += Random.Range(0.01f, 0.1f);
			if(pos.y > edgeY) {
				goUp = false;
				edgeY = Random.Range(-5, -15);
			}
		}
		else {
			vY -= Random.Range(0.01f, 0.1f);
			if(pos.y < edgeY) {
				goUp = true;
				edgeY = Random.Range(5, 15);
			}
		}

		if(goRight) {
			vX += Random.Range(0.01f, 0.1f);
			if(pos.x > edgeX) {
				goRight = false;
				edgeX = Random.Range(-5, -25);
			}
		}
		else {
			vX -= Random.Range(0.01f, 0.1f);
			if(pos.x < edgeX) {
				goRight = true;
				edgeX = Random.Range(5, 25);
			}
		}

	}


}
