/*
 * Animates a pair of join check boxes, this one for a human join and its sibling JoinCheckMarkBox2
 * for a CPU join, by bouncing one box up to its start position or dropping it 200 units below.
 * isCPU and isShown record which box is up, so sendJoined can swap boxes and sendUnJoined knows
 * which one to retract.
 */
using UnityEngine;
using Holoville.HOTween;


public class JoinCheckmark : MonoBehaviour
{
	Vector3 posHigh;
	Vector3 posLow;
	Puppet pup;
	bool isCPU;
	bool isShown;
	Transform myOtherJoin;


	// Use this for initialization
	void Awake ()
	{
		pup = PuppetMaster.getStaticPuppet (ActiveState.Generic);
		myOtherJoin = transform.parent.FindChild ("JoinCheckMarkBox2");
		// Both boxes move between the same two points, taken from this box's start position.
		posHigh = posLow = transform.localPosition;
		posLow.y = posHigh.y - 200;
		myOtherJoin.localPosition = transform.localPosition = posLow;
		gameObject.SetActive (false);
		myOtherJoin.gameObject.SetActive (false);
	}

	void Start ()
	{
	}

	public void sendJoined (bool CPU, string color)
	{
		// Switching kind while a box is up drops the current box first, and its completion calls
		// sendJoined again. The end of this method has already set isCPU to CPU and isShown to
		// true by then, so that second call falls to the else branch and raises the other box.
		if (isCPU != CPU && isShown) {
			isShown = false;
			if (isCPU) {
				pup.Tween (myOtherJoin, .3f, new TweenParms ().Prop ("localPosition", posLow).Ease (EaseType.EaseInQuad).OnComplete (delegate {
					myOtherJoin.gameObject.SetActive (false);
					sendJoined (CPU, color);
				}), "checkbox" + transform.position.x);
			} else {
				pup.Tween (transform, .3f, new TweenParms ().Prop ("localPosition", posLow).Ease (EaseType.EaseInQuad).OnComplete (delegate {
					gameObject.SetActive (false);
					sendJoined (CPU, color);
				}), "checkbox" + transform.position.x);
			}
		} else {
			if (CPU) {
				myOtherJoin.gameObject.SetActive (true);
				pup.Tween (myOtherJoin, .75f, new TweenParms ().Prop ("localPosition", posHigh).Ease (EaseType.EaseOutBounce, 1.2f), "checkbox" + transform.position.x);
			} else {
				gameObject.SetActive (true);
				pup.Tween (transform, .75f, new TweenParms ().Prop ("localPosition", posHigh).Ease (EaseType.EaseOutBounce, 1.2f), "checkbox" + transform.position.x);
			}
		}
		isCPU = CPU;
		isShown = true;
	}

	public void sendUnJoined ()
	{
		isShown = false;
		if (isCPU) {
			pup.Tween (myOtherJoin, .3f, new TweenParms ().Prop ("localPosition", posLow).Ease (EaseType.EaseInQuad).OnComplete (delegate {
				myOtherJoin.gameObject.SetActive (false);
			}), "checkbox" + transform.position.x);
		} else {
			pup.Tween (transform, .3f, new TweenParms ().Prop ("localPosition", posLow).Ease (EaseType.EaseInQuad).OnComplete (delegate {
				gameObject.SetActive (false);
			}), "checkbox" + transform.position.x);
		}
	}
}
