/*
 * Rotates its object by rotationSpeed degrees around Z every frame. The speed is read once, in
 * Awake.
 */
using UnityEngine;

public class rotate : MonoBehaviour {
	public float rotationSpeed = 3;
	Transform myTrans;
	Vector3 Vec;
	
	void Awake () {
		myTrans = transform;

		Vec.z = rotationSpeed;
	}

	void Update () {
		myTrans.Rotate(Vec);
	}
}
