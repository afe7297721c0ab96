/*
 * Shows one selectable game mode and decides whether it can be played. The mode is available when
 * the player count is between minimumPlayers and maximumPlayers inclusive, and either no computer
 * players are bound or cpuAllowed is set. The label shows an on or off sprite to match, and select
 * and unselect swap the background sprite.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class GameMode : MonoBehaviour{
	public int minimumPlayers;
	public int maximumPlayers;
	public bool cpuAllowed = true;
	
	
	public bool isAvailable{get{
		var num = FPI.players.Count;
		return (num >= minimumPlayers && num <= maximumPlayers &&
				(FPI.sessionStats.computerBinds.Count == 0 || cpuAllowed));
	}}
	
	tk2dBaseSprite spr;
	TranslatorImage img;
	int num;
    void Awake(){
		img = GetComponentInChildren<TranslatorImage>();
		spr =  transform.FindChild("background").GetComponent<tk2dBaseSprite>();
		// The last character of the background sprite's name, for example 3, builds the
		// "mode_bg_0"+num names used by select and unselect.
		num = int.Parse(spr.GetCurrentSpriteDef().name.Substring(spr.GetCurrentSpriteDef().name.Length-1));
	}
	
	public void showAvailable(){
		if(isAvailable){
			img.SetSprite("modes_"+name+"_on");
		}else{
			img.SetSprite("modes_"+name+"_off");
		}
	}
	
	public void select(){
		spr.SetSprite("mode_bg_0"+num+"_sel");
	}
	
	public void unselect(){
		spr.SetSprite("mode_bg_0"+num);
	}
}
