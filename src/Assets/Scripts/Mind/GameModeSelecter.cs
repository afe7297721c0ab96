/*
 * Keeps the list of playable game modes and steps through them, highlighting the chosen entry and
 * storing its name as the session's current mode. Awake collects the child GameMode entries and
 * sorts them from top to bottom. begin must run before changeMode or selectNext, because it fills
 * availableModes, and those methods index into it. Choosing Team Goat opens the team backdrop and
 * slides in the versus block, and any other mode collapses them. inTeamMode records which layout
 * is showing, so the animated switch only runs when the layout actually changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GameModeSelecter : MonoBehaviour{
	
	string currentMode;
	List<string> availableModes;
	GameMode[] allModes;
	int current;
	Puppet pup;
	
	public static GameModeSelecter inst;
	
	Vector3 origPos;
	bool inTeamMode = false;
	
	void Awake(){
		origPos = transform.localPosition;
		inst = this;
		pup = GetComponent<Puppet>();
		allModes = GetComponentsInChildren<GameMode>();
		Array.Sort(allModes, comparer );
		
		bgTeam = GameObject.Find("backgroundMulti").GetComponent<tk2dClippedSprite>();
		vsBlock = GameObject.Find("vsBlock").GetComponent<tk2dClippedSprite>();
	}
	
	/// <summary>
	/// The result is y minus x, so the entry placed higher sorts first. For example, x at y=100 and
	/// y at y=50 give -50, which puts x ahead of y.
	/// </summary>
	private int comparer(GameMode x, GameMode y) {
		return (int)(y.transform.localPosition.y - x.transform.localPosition.y);
	}
	
	public bool modeIsAvailable(string mode){
		return transform.FindChild(mode).GetComponent<GameMode>().isAvailable;
	}
	
	public void begin(){
		availableModes = new List<string>();
		foreach(var mode in allModes){
			mode.showAvailable();
			if(mode.isAvailable){
				availableModes.Add(mode.name);
			}
		}
		// Index 0 is the topmost available mode, and instant skips the animated team layout
		// change.
		changeMode(0,true);
	}
	
	public void changeMode(int mode, bool instant=false){
		FPI.sessionStats.newSession(false);
		Transform t = transform.FindChild(availableModes[mode]).transform;
		
		// When instant, only the balloon change is queued, with a delay of 20. Otherwise the
		// parameterless decideIfTeam, which also changes the balloon, is queued with a delay of 33
		// under the key "decideIfTeam".
		if(instant){
			foreach(var m in allModes){
				m.unselect();
			}
			t.GetComponent<GameMode>().select();
			pup.WaitToDo(()=>{Master.caller.Call("changeBalloon");},20);
		}else{
			foreach(var m in allModes){
				m.unselect();
			}
			t.GetComponent<GameMode>().select();
			pup.WaitToDo(decideIfTeam,33,"decideIfTeam");
		}
		current = mode;
		FPI.sessionStats.currentMode = t.name;
		
		// The instant path applies the team layout at once and passes true, so the layout is set
		// even if inTeamMode already matches.
		if(instant){
			decideIfTeam(true);
		}
	}
	
	tk2dClippedSprite bgTeam;
	tk2dClippedSprite vsBlock;
	void decideIfTeam(){
		Master.caller.Call("changeBalloon");
		decideIfTeam(false);
	}
	
	/// <summary>
	/// Enters team mode only when Team Goat is current and team mode is not already showing, and
	/// exits only when it is showing. instant forces either path regardless of inTeamMode.
	/// </summary>
	void decideIfTeam(bool instant){
		if(FPI.sessionStats.currentMode == "Team Goat"){
			if(!inTeamMode||instant){
				enterTeamMode(instant);
				inTeamMode=true;
			}
		}else{
			if(inTeamMode||instant){
				inTeamMode = false;
				exitTeamMode(instant);
			}
		}
	}
	
	/// <summary>
	/// Both paths reach the same end values: a full backdrop, the versus block clipped open, and
	/// its parent at y 302. Only the animated path calls callTeam, once the 0.2 s slide of the
	/// block's parent completes.
	/// </summary>
	void enterTeamMode(bool instant){
		if(instant){
			bgTeam.ClipRect = new Rect(0f,0f,1f,1f);
			vsBlock.ClipRect = new Rect(0f,0.015f,1f,1f);
			vsBlock.transform.parent.localPosition = new Vector3(132f,302f,-1014f);
		}else{
			pup.Tween(bgTeam,0.2f,new TweenParms().Prop("ClipRect",new Rect(0f,0f,1f,1f)).Delay(0.1f).Ease(EaseType.EaseOutQuart),"bgShow");
			pup.Tween(vsBlock.transform.parent,0.2f,new TweenParms().Prop("localPosition",new Vector3(132f,302f,-1014f)).Ease(EaseType.EaseOutQuart).OnComplete(callTeam),"vsShow1");
			pup.Tween(vsBlock,0.2f,new TweenParms().Prop("ClipRect",new Rect(0f,0.015f,1f,1f)).Ease(EaseType.EaseOutQuart),"vsShow2");
		}
	}
	
	void callTeam(){
		FPI.instance.teamsAreNotGood();
		Master.caller.Call("beginTeamSelect");
	}
	
	void exitTeamMode(bool instant){
		if(instant){
			// A zero-width clip centred at x 0.5 hides the backdrop, and a zero-height clip with
			// the parent moved up to y 410 hides the versus block.
			bgTeam.ClipRect = new Rect(0.5f,0f,0f,1f);
			vsBlock.ClipRect = new Rect(0,0.015f,1f,0);
			vsBlock.transform.parent.localPosition = new Vector3(132f,410f,-1014f);
			callUnteam(true);
		}else{
			callUnteam(false);
			pup.Tween(bgTeam,0.2f,new TweenParms().Prop("ClipRect",new Rect(0.5f,0f,0f,1f)).Ease(EaseType.EaseInQuart),"bgShow");
			pup.Tween(vsBlock.transform.parent,0.2f,new TweenParms().Prop("localPosition",new Vector3(132f,410f,-1014f)).Ease(EaseType.EaseInQuart),"vsShow1");
			pup.Tween(vsBlock,0.2f,new TweenParms().Prop("ClipRect",new Rect(0f,0.015f,1f,0)).Ease(EaseType.EaseInQuart),"vsShow2");
		}
	}
	
	/// <summary>
	/// When instant, showing the pressStartMode page is put off by a delay of 120 through
	/// PuppetMaster. Otherwise it is shown at once. In both cases, team selection is ended
	/// immediately.
	/// </summary>
	void callUnteam(bool instant=false){
		if(instant){
			PuppetMaster.WaitToDo(()=>{UI.getPage("pressStartMode").show(false,false);},120);
		}else{
			UI.getPage("pressStartMode").show(false,false);
		}
		
		Master.caller.Call("endTeamSelect");
	}
	
	void comeback(){
		pup.Tween(transform,0.1f,new TweenParms().Prop("localPosition",origPos).Ease(EaseType.EaseInQuad),"tap");
	}
	
	/// <summary>
	/// Advances to the next available mode and wraps at the end. For example, with 3 modes and
	/// current 2, it goes to index 0. With zero or one mode, it does nothing.
	/// </summary>
	internal void selectNext()
	{
		if (availableModes.Count <= 1) {
			// Do nothing
		} else {
			int a = current;
			a++;
			if (a >= availableModes.Count) {
				a = 0;
			}

			changeMode(a);
			
			PhysicalButton.feedback = true;
		}
	}
}
