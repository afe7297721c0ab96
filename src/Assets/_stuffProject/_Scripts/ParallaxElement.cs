/*
 * Sets this element's x each physics step to its start x plus its parent's local x times
 * parallaxEffect. For example, a start of 5, a parent x of 100 and an effect of 0.2 give 25.
 */
using UnityEngine;

public class ParallaxElement : MonoBehaviour {

	float startingX;
	public float parallaxEffect;

	Transform trans;
	Transform par;

	void Awake(){
		startingX = transform.localPosition.x;
		trans = transform;
		par = trans.parent;
	}

	void FixedUpdate () {
		Vector3 lp = trans.localPosition;
		lp.x = startingX + par.localPosition.x * parallaxEffect;
		trans.localPosition = lp;
	}
}
