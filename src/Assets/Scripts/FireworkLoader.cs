/*
 * Plays a timed volley of firework bursts. Awake records each child's local position as a burst
 * point and points BaseParticle at the UI camera. start moves the loader to pos and schedules
 * bursts through its Puppet: point 0 with "fireworkExpl" immediately, and points 1 to 5 with
 * "fireworkExpl3" at delays 20, 35, 70, 105 and 140. Each burst also shakes FPI.shaker and the
 * camera, and the loader needs at least six children.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireworkLoader : MonoBehaviour {
	Vector3[] poses;

	Puppet pup;

	void Awake() {
		BaseParticle.particleCam = UI.Cam;
		pup = GetComponent<Puppet>();
		List<Vector3> temp = new List<Vector3>();
		foreach(Transform t in transform) {
			temp.Add(t.localPosition);
		}
		poses = temp.ToArray();
	}

	public void start(Vector3 pos) {
		transform.position = pos;
		pup.WaitToDo(() => {
			explode(0);
		});
		pup.WaitToDo(() => {
			explode2(1);
		}, 20);
		pup.WaitToDo(() => {
			explode2(2);
		}, 35);
		pup.WaitToDo(() => {
			explode2(3);
		}, 70);
		pup.WaitToDo(() => {
			explode2(4);
		}, 105);
		pup.WaitToDo(() => {
			explode2(5);
		}, 140);
	}

	void explode(int p) {
		FPI.shaker.shock(15, 2, 6, 8, 0.5f);
		GameMaster.camShaker.shock(15, 2, 6, 8, 0.5f);
		// Adds the stored local offset to the current world position, so the burst points move
		// with the loader but ignore its rotation and scale.
		Pooled.instantiate("particles/fireworkExpl").GetComponent<FireworkExplosion>().explode(poses[p] + transform.position);
	}

	void explode2(int p) {
		FPI.shaker.shock(15, 2, 6, 8, 0.5f);
		GameMaster.camShaker.shock(15, 2, 6, 8, 0.5f);
		Pooled.instantiate("particles/fireworkExpl3").GetComponent<FireworkExplosion>().explode(poses[p] + transform.position);
	}

}
