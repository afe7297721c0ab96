/*
 * Toggles the goOn child: OnEnable shows it while FPI.countdown is above zero and hides it
 * otherwise, and the endCountdown broadcast hides it.
 */
using UnityEngine;

public class CountDowner : MonoBehaviour {
	tk2dTextMesh txt;
	GameObject countdownClip;
	GameObject goClip;

	// Use this for initialization
	void Awake () {
		goClip = transform.FindChild("goOn").gameObject;
		Master.caller.Listen("endCountdown", showGo);
	}

	void OnEnable(){
		if(FPI.countdown > 0)
			showCountdown();
		else
			showGo();
	}
	void showCountdown()
	{
		goClip.SetActive(true);
	}
	
	void showGo()
	{
		goClip.SetActive(false);
	}
}
