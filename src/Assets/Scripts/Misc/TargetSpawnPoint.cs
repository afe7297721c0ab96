/*
 * Marks a target spawn location that only "Collector" mode uses; in any other mode it destroys
 * itself. In that mode it hides itself and, on "ready", hands its transform to
 * TargetChallengeMode's pool of free points.
 */
using System;
using UnityEngine;

public class TargetSpawnPoint : MonoBehaviour
{
	private bool isDestroyed = false;
	void Awake ()
	{
		if (FPI.sessionStats.currentMode == "Collector") {
			GameMaster.caller.Listen("ready", new Action(awake2));
			gameObject.SetActive (false);
		} else {
			Destroy(gameObject);
		}
	}
	
	void awake2 ()
	{
		// The "ready" listener is not removed here, so this flag keeps a destroyed point out of
		// the pool.
		if (!isDestroyed) {
			TargetChallengeMode.instance.addPosition (transform);
		}
	}
	
	void OnDestroy ()
	{
		isDestroyed = true;
		if (TargetChallengeMode.instance.targetSpawnPoints0.Contains (transform)) {
			TargetChallengeMode.instance.targetSpawnPoints0.Remove (transform);
		}
	}
}
