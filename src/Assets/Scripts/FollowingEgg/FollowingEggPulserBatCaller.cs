/*
 * Broadcasts "makeAPulse" first after a delay of 150 and then every 90, rescheduling itself before
 * each call.
 */
using UnityEngine;

public class FollowingEggPulserBatCaller : MonoBehaviour
{
	protected Puppet pup;
	
	void Start()
	{
		pup = GetComponent<Puppet>();
		pup.SetUpdate(null, "mainUpdate");
		pup.WaitToDo(callAPulse, 150);
	}
	
	void callAPulse()
	{
		pup.WaitToDo(callAPulse, 90);
		GameMaster.caller.Call("makeAPulse");
	}
}
