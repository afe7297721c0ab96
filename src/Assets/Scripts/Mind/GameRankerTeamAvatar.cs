/*
 * Shows up to two player icons on a team's ranking avatar, where 10 marks an empty slot. addPlayer
 * keeps the lower player number in slot 0. setTeam shows each filled slot as a "team_" sprite,
 * with "_cpu" for computer-bound players. The "resetRanker" message empties both slots.
 */
using System;
using UnityEngine;

public class GameRankerTeamAvatar : MonoBehaviour {
	int[] players = new int[] {10, 10};
	
	void Start() {
		Master.caller.Listen("resetRanker", resetTeams);
	}
	
	void resetTeams() {
		players = new int[] {10, 10};
		transform.FindChild("player1").renderer.enabled = false;
		transform.FindChild("player2").renderer.enabled = false;
	}
	
	public void setTeam() {
		if(players[0]!=10){
			transform.FindChild("player1").renderer.enabled = true;
			transform.FindChild("player1").GetComponent<tk2dSprite>().SetSprite("team_" + players[0]+(FPI.sessionStats.computerBinds.Contains(Array.IndexOf(FPI.sessionStats.playerBind,players[0])+1)?"_cpu":string.Empty));
		} else {
			transform.FindChild("player1").renderer.enabled = false;
		}
		
		if(players[1]!=10){
			transform.FindChild("player2").renderer.enabled = true;
			transform.FindChild("player2").GetComponent<tk2dSprite>().SetSprite("team_" + players[1]+(FPI.sessionStats.computerBinds.Contains(Array.IndexOf(FPI.sessionStats.playerBind,players[1])+1)?"_cpu":string.Empty));
		} else {
			transform.FindChild("player2").renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Starting empty, adding 3 gives [3,10] and then adding 1 gives [1,3]. Adding 4 after [3,10]
	/// gives [3,4] instead.
	/// </summary>
	public void addPlayer(int p) {
		int a = players[0];
		if(a>p){
			players[0] = p;
			players[1] = a;
		}else{
			players[1] = p;
		}
		setTeam();
	}
}
