/*
 * Forwards a Horizontal(dir) message to the Caroussel found on this object or its children.
 */
using UnityEngine;

public class CarousselLink : MonoBehaviour {

	Caroussel car;

	// Use this for initialization
	void Awake () {
		car = GetComponentInChildren<Caroussel>();
	}
	
	void Horizontal(int dir){
		car.onControl(dir);
	}
}
