using UnityEngine;

public class Lava : BasicSimpleEntity
{
	//the boolean to set up progressions in the lava's action list
	bool growing;
	bool exploding;
	bool called;
	//current target in the landscape
	float myTarget;
	//the boolean to say stahp growing you crazy lava
	bool goingBack;
	
	void Start()
	{
		init();
	}
	
	public override void init()
	{
		GameMaster.caller.Listen("throwLava", explode);
		base.init();
		reset();
	}
	
	public override void update()
	{
		//0. physics
		if(exploding)
		{
			vY = 30;
		}
		else if(growing)
		{
			vY = 2;
		}
		else if(goingBack)
		{
			vY = -6;
		}
		else
		{
			vY = 0;
		}
		
		//cool progressions
		float curY = myTrans.position.y;
		// Above 650 the lava returns to its start at y -1258. Crossing -1024 raises
		// "activateSwitches" once per cycle, because called is cleared only in reset.
		if(curY >= 650)
		{
			reset();
		}
		else if(curY >= -1024 && !called)
		{
			call();
		}
		else if(curY >= myTarget && growing)
		{
			growing = false;
			pup.WaitToDo(goBack, 120);
		}
		base.update ();
	}
	
	void goBack()
	{
		goingBack = true;
		growing = false;
	}
	
	void call()
	{
		called = true;
		GameMaster.caller.Call("activateSwitches");
	}
	
	public void explode()
	{
		exploding = true;
		growing = false;
	}
	
	public void reset()
	{
		called = exploding = false;
		growing = true;
		myTrans.position = new Vector3(640, -1258, 140);
	}
}
