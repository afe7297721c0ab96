/*
 * Hooks the caller of the object's Timeline: "finished" hides the sibling Page, and "CamShake"
 * shocks GameMaster.camShaker.
 */
using UnityEngine;


public class FinishInterpreter : MonoBehaviour {

	Caller caller;

	void Start () {
		caller = GetComponent<Timeline>().caller;
		caller.Listen("finished", close);
		caller.Listen("CamShake", camShake);
	}

	void camShake() {
		GameMaster.camShaker.shock(20, 20, 20, 10, 0.5f);
	}

	void close () {
		GetComponent<Page>().hide(true);
	}
	
}
