/*
 * Spawns ArrowTeleport arrows from the pool at this object's position on a repeating WaitToDo
 * delay of 25. For each arrow it sets the direction and rotation, then broadcasts
 * "readyToMoveArrow" to launch it. In fromTeleportOut mode the arrows take their direction from
 * TeleportOut.currentDest and are narrowed to 0.75 on x. Otherwise they point right when the
 * generator is left of x = 640, and left when it is not.
 */
using UnityEngine;

public class ArrowTeleportGenerator : MonoBehaviour
{
	[SerializeField] private bool fromTeleportOut;
	private int instanceID;
	private int arrowGenPacing;
	
	private Puppet pup;
	
	// Use this for initialization
	void Awake()
	{
		pup = GetComponent<Puppet>();
		instanceID = gameObject.GetInstanceID();
		arrowGenPacing = 25;
	}
	
	// Use this for initialization
	private void Start () 
	{
		if (fromTeleportOut)
		{
			pup.Listen("fadeOutNowCauseSomeoneJustPopedOut", stopGeneratingArrows);
		}
		
		// Every reschedule reuses this one timer name, so cancelling "ArrowGenerator"+instanceID
		// stops the whole chain.
		pup.WaitToDo( startGeneratingArrows, arrowGenPacing, "ArrowGenerator" + instanceID);
	}
	
	private void createArrow()
	{
		GameObject arrow = Pooled.instantiate("ArrowTeleport");
		arrow.transform.position = transform.position;
		int dest;
		if (fromTeleportOut)
		{
			arrow.GetComponent<ArrowTeleport>().fromTeleportOut = true;
			arrow.GetComponent<tk2dSprite>().scale = new Vector3(0.75f, 1f, 1f);
			dest = TeleportOut.currentDest;
		}
		else
		{
			// Example: a generator at x = 300 gets dest 1 (right, rotation 270), and one at x =
			// 900 gets dest 3 (left, rotation 90).
			if(transform.position.x < 640f) 
			{
				dest = 1;
			}
			else
			{
				dest = 3;
			}
		}
		
		arrow.transform.localEulerAngles = setMyRotation(dest);
		arrow.GetComponent<ArrowTeleport>().myDirection = dest;
		
		GameMaster.caller.Call("readyToMoveArrow");
	}
	
	private Vector3 setMyRotation(int direction)
	{
		// These Z angles match ArrowTeleport's movement codes: 0 up, 270 right, 180 down, 90 left.
		// Unknown codes fall back to 0.
		switch (direction)
		{
		case(0):
		{
			return new Vector3(0, 0, 0);
		}
		case(1):
		{
			return new Vector3(0, 0, 270f);
		}
		case(2):
		{
			return new Vector3(0, 0, 180f);
		}
		case(3):
		{
			return new Vector3(0, 0, 90f);
		}
		default:
		{
			return new Vector3(0, 0, 0);
		}
		}
	}
	
	private void startGeneratingArrows()
	{
		createArrow();
		
		// Reschedules itself, which forms a loop that runs until the named timer is cancelled.
		pup.WaitToDo( startGeneratingArrows, arrowGenPacing, "ArrowGenerator" + instanceID);
	}
	
	private void stopGeneratingArrows()
	{
		// Drops the pending spawn and schedules the next one after 15 instead of 25; after that
		// the loop goes on at the normal pace.
		pup.CancelWaitToDo("ArrowGenerator" + instanceID);
		
		pup.WaitToDo(startGeneratingArrows, 15, "ArrowGenerator" + instanceID);
	}
}
