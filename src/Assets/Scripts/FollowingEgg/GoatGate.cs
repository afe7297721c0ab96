/*
 * A gate blocks an AI path node for the goat. In "Collector" mode it opens and deactivates itself;
 * otherwise it starts invisible at zero width. switchState(1) pops it up in the carrier's color
 * and marks the node blocked, and switchState(-1) folds it away. Carrier changes (and bomb
 * explosions in "Explosive Goat") call reset, which hides the gate and resets the parent switch.
 * With startingCut set, the gate pops up after a delay of 30 and flickers until "startPower".
 */
using UnityEngine;
using Holoville.HOTween;

public class GoatGate : MonoBehaviour
{
	tk2dSprite spr;
	Puppet pup;
	OneWayAreaSwitch swtch;
	public AIPathNode myNode;
	
	float gateHeight;
	
	void Awake()
	{
		if(FPI.sessionStats.currentMode == "Collector")
		{
			switchState(0);
			gameObject.SetActive(false);
			return;
		}
		swtch = transform.parent.GetComponent<OneWayAreaSwitch>();
		spr = GetComponent<tk2dSprite>();
		// The sprite's own height is cached so every tween only animates the x scale.
		gateHeight = spr.scale.y;
		pup = GetComponent<Puppet>();
		collider.enabled = false;
		flickerState = 1;
		
		spr.color = new Color(0,0,0,0);
		spr.scale = new Vector3(0, gateHeight, 1);
		if(startingCut)
		{
			pup.WaitToDo(pupTheStartingCut, 30);
		}
		
		GameMaster.caller.Listen("GoatCarrierChanged0", reset);
		if(FPI.sessionStats.currentMode == "Explosive Goat")
		{
			GameMaster.caller.Listen("BombExploded", reset);
		}
		
		GameMaster.caller.Listen("startPower", stopFlickering);
	}
	
	[SerializeField]
	bool startingCut;
	
	int flickerState;
	
	void pupTheStartingCut()
	{
		collider.enabled = true;
		gatePop();
		myNode.stopsTheGoat = true;
		startFlickering();
	}
	
	void startFlickering()
	{
		// The flicker sprite index cycles 1, 2, 3, 4 and back to 1 on every rescheduled tick.
		spr.SetSprite("level_teleport_gate_active_"+flickerState);
		flickerState++;
		if(flickerState > 4)
		{
			flickerState = 1;
		}
		pup.WaitToDo(startFlickering, 0, "flickeringLikeAKing");
	}
	
	void stopFlickering()
	{
		// Flickering stops 15 after "startPower", and the listener is removed once it has.
		pup.WaitToDo(stopFlickeringForReal, 15);
	}
	
	void stopFlickeringForReal()
	{
		pup.CancelWaitToDo("flickeringLikeAKing");
		GameMaster.caller.CancelListen("startPower", stopFlickering);
	}
	
	void reset()
	{
		// Any running tween with this id is killed before a new one is started.
		if(pup.GetTween("gateDoingCoolStuff") != null)
			pup.GetTween("gateDoingCoolStuff").Kill();
		pup.Tween(spr, 0.15f, new TweenParms().Prop("color", new Color(0,0,0,0)).Prop("scale", new Vector3(0, gateHeight, 1)).Ease(EaseType.EaseInBack, 4.6f), "gateDoingCoolStuff");
		swtch.reset();
		switchState(-1);
	}
	
	void gatePop()
	{
		if(pup.GetTween("gateDoingCoolStuff") != null)
			pup.GetTween("gateDoingCoolStuff").Kill();
		if(pup.GetTween("colorBurst") != null)
			pup.GetTween("colorBurst").Kill();
		
		
		// The pop overshoots to width 1, then startWobbleGate1 and startWobbleGate2 swing the
		// width between 1.2 and 1 every 0.05 s until a later pop or unpop kills the id.
		pup.Tween(spr, 0.1f, new TweenParms().Prop("scale", new Vector3(1, gateHeight, 1)).Ease(EaseType.EaseOutBack, 12.6f).OnComplete(startWobbleGate1), "gateDoingCoolStuff");
		// The color flashes to light grey and then, in colorUnBurst, to opaque black.
		pup.Tween(spr, 0.03f, new TweenParms().Prop("color", new Color(0.8f,0.8f,0.8f,0.9f)).OnComplete(colorUnBurst), "colorBurst");
	}
	
	void colorUnBurst()
	{
		pup.Tween(spr, 0.03f, new TweenParms().Prop("color", new Color(0,0,0,1)), "colorBurst");
	}
	
	void gateUnpop()
	{
		if(pup.GetTween("gateDoingCoolStuff") != null)
			pup.GetTween("gateDoingCoolStuff").Kill();
		if(pup.GetTween("colorBurst") != null)
			pup.GetTween("colorBurst").Kill();
		
		pup.Tween(spr, 0.15f, new TweenParms().Prop("color", new Color(0,0,0,0)).Prop("scale", new Vector3(0, gateHeight, 1)).Ease(EaseType.EaseInBack, 4.6f).Delay(0.15f), "gateDoingCoolStuff");
	}
	
	void startWobbleGate1()
	{
		pup.Tween(spr, 0.05f, new TweenParms().Prop("scale", new Vector3(1.2f, gateHeight, 1)).OnComplete(startWobbleGate2), "gateDoingCoolStuff");
	}
	
	void startWobbleGate2()
	{
		pup.Tween(spr, 0.05f, new TweenParms().Prop("scale", new Vector3(1, gateHeight, 1)).OnComplete(startWobbleGate1), "gateDoingCoolStuff");
	}
	
	public void forceSwitchOn()
	{
		// A gate that already blocks the node does not re-trigger its switch.
		if(myNode.stopsTheGoat)
			return;
		swtch.turnOn();
	}
	
	public void switchState(int state)
	{
		// State 1 does nothing if the node is already blocked, and state -1 does nothing if it is
		// not; state 0 always clears it, with no animation.
		if(state == 1)
		{
			if(myNode.stopsTheGoat)
				return;
			collider.enabled = true;
			spr.color = MainChar.theOneWithTheGoat.SaturatedColor;
			spr.SetSprite("level_teleport_gate_active_"+MainChar.theOneWithTheGoat.mpmyPlayer);
			gatePop();
			myNode.stopsTheGoat = true;
		}
		else if(state == 0)
		{
			collider.enabled = false;
			myNode.stopsTheGoat = false;
		}
		else if(state == -1)
		{
			if(!myNode.stopsTheGoat)
				return;
			collider.enabled = false;
			myNode.stopsTheGoat = false;
			gateUnpop();
		}
	}
}
