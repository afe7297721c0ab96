/*
 * Join or quit button of a character select room, pressed when a character touches it. touch calls
 * the room's join, joinComputer, quit or quitComputer, depending on joins and isCPU, then locks
 * the room and plays a short bump. registerTo must run first, since it caches the room, the Puppet
 * and the logo sprite.
 */
using UnityEngine;
using Holoville.HOTween;

public class CharSelectButton : DashReacter {

	CharSelectRoom myRoom;
	Puppet pup;
	Vector3 origPos;
	tk2dSprite joinLogo;
	public bool isCPU;

	internal void registerTo (CharSelectRoom charSelectRoom)
	{
		pup = GetComponent<Puppet>();
		myRoom = charSelectRoom;
		origPos = transform.localPosition;
		joinLogo = transform.FindChild("Manette").GetComponent<tk2dSprite>();
	}

	[SerializeField]
	private bool joins = true;

	public override string touch (MainChar mChar, Vector3 normal)
	{
		if (!myRoom.canBePushed) {
			return string.Empty;
		}
		if (joins) {
			if (isCPU) {
				// A CPU can be added only by the room's own player, or while the room is empty
				// (myPlayer 0).
				if (mChar.mp.myPlayer != myRoom.myPlayer && myRoom.myPlayer != 0) {
					return string.Empty;
				}
				myRoom.joinComputer(mChar);
			} else
				myRoom.join(mChar);
		} else {
			if (!isCPU) {
				// Only the seated player can quit a human slot; any character can remove a
				// computer.
				if (mChar.mp.myPlayer != myRoom.myPlayer) {
					return string.Empty;
				}
				myRoom.quit(false, false, false);
			} else {
				myRoom.quitComputer(false, false, false);
			}
		}

		// Blocks further presses until comeBack finishes and a wait of 30 passes. An empty return
		// string means nothing was pressed.
		myRoom.canBePushed = false;

		pup.Tween(transform, 0.05f, new TweenParms()
			.Prop("localPosition",(origPos+new Vector3(0,10,0)))
			.Ease(EaseType.EaseOutQuad).OnComplete(comeBack), "bump");

		return "button";
	}

	public void nowQuitButton(){
		joins = false;
		if (!isCPU) {
			joinLogo.SetSprite("unjoin_" + myRoom.myIndex);
		} else {
			joinLogo.SetSprite("unjoin_brown");
		}
	}
	public void nowJoinButton(){
		joins = true;
		joinLogo.SetSprite("join_manette");
	}

	private void comeBack(){
		pup.Tween(transform, 0.18f, new TweenParms()
			.Prop("localPosition",origPos)
			.Ease(EaseType.EaseInQuad).OnComplete(()=>pup.WaitToDo(()=>myRoom.canBePushed = true, 30)), "bump");
	}
	internal void nowDisable ()
	{
		joinLogo.SetSprite("join_cpu_" + myRoom.color);
	}
	internal void nowJoinButtonCPU ()
	{
		joins = true;
		joinLogo.SetSprite("join_cpu");
	}
}
