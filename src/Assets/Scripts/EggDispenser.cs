/*
 * When "startPower" fires (outside "Explosive Goat" mode), spawns one pooled hatching egg just
 * below itself and links the egg back to itself. It disappears through its AIidentifier when the
 * egg is taken, or after a WaitToDo delay of 10.
 */
using UnityEngine;

public class EggDispenser : MonoBehaviour 
{
	public FollowingEgg myEgg;
	public AIidentifier myIder;
	
	private void Start()
	{
		myIder = GetComponent<AIidentifier>();
		if (FPI.sessionStats.currentMode != "Explosive Goat")
		{
			GameMaster.caller.Listen("startPower", makeAnEgg);
		}
		PuppetMaster.WaitToDo(myIder.disappear, 10, ActiveState.Generic);
	}
	
	private void makeAnEgg()
	{
		// Allows one egg at a time. The listener is dropped after the first spawn, so later eggs
		// come only through loseEgg, which also does nothing while myEgg is set.
		if (myEgg != null) return;
		GameMaster.caller.CancelListen("startPower", makeAnEgg);
		GameObject egg = Pooled.instantiate("hatchingEgg");
		myEgg = egg.GetComponent<FollowingEgg>();
		myEgg.transform.position = transform.position + new Vector3(0,-10,10);
		myEgg.myDispenser = this;
		myEgg.init2();
	}
	
	public void loseEgg()
	{
		makeAnEgg();
	}

	internal void eggTaken()
	{
		myIder.disappear();
	}
}
