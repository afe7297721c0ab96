/*
 * One player slot on the character select screen, holding either a human character or a computer.
 * join and joinComputer claim the slot after freeing whoever held it, and quit and quitComputer
 * release it. Each keeps the statue, checkmark, background sprite, button logos and FPI's player
 * list in step. myPlayer is 0 when the slot is empty, -1 for a computer before compiling, and
 * otherwise the human's player number. The compileComputers and compileComputers1 broadcasts turn
 * joined slots into FPI.sessionStats bindings.
 */
using UnityEngine;

public class CharSelectRoom : UI {

	//charSelectButton
	CharSelectButton joinButton;
	CharSelectButton quitButton;
	[SerializeField]
	public int myIndex;
	public bool joining;
	TotoStatue myStatue;
	JoinCheckmark myJoinCheckmark;
	Vector3 origPos;


	public Sprite colorSprite;
	SpriteRenderer bgSprite;
	Sprite defaultSprite;

	public int myPlayer;

	MainChar myChar;

	CharSelectButton joinButtonCPU;
	bool computerJoined;
	[System.NonSerialized]
	public bool canBePushed = true;

	/// <summary>
	/// Colour name used for sprites and the checkmark: 1 is blue, 2 red, 3 yellow, and any other
	/// index green.
	/// </summary>
	public string color {
		get{
			if (myIndex == 1)
				return "blue";
			else if (myIndex == 2)
				return "red";
			else if (myIndex == 3)
				return "yellow";
			else
				return "green";
		}
	}

	protected override void Awake ()
	{
		myStatue = transform.parent.FindChild("Statue").GetComponent<TotoStatue>();
		myJoinCheckmark = transform.parent.FindChild("JoinCheckMarkBox").GetComponent<JoinCheckmark>();
		joinButton  = transform.FindChild("button_enter"     ).GetComponent<CharSelectButton>();
		joinButtonCPU = transform.FindChild("button_enter_cpu").GetComponent<CharSelectButton>();

		bgSprite = transform.FindChild("bg").GetComponent<SpriteRenderer>();
		defaultSprite = bgSprite.sprite;

		joinButton.registerTo(this);
		joinButtonCPU.registerTo(this);
		joinButtonCPU.isCPU = true;
		origPos = transform.parent.localPosition;
		Master.caller.Listen("compileComputers", onCompileComputer);
		Master.caller.Listen("compileComputers1", onCompileComputer1);
		base.Awake ();
	}

	/// <summary>
	/// A computer slot takes the 1-based position of myIndex in playerBind. If myIndex is absent,
	/// IndexOf gives -1 and myPlayer becomes 0.
	/// </summary>
	private void onCompileComputer(){
		if (computerJoined) {
			int i = System.Array.IndexOf(FPI.sessionStats.playerBind, myIndex);
			myPlayer = i+1;
		}
	}
	/// <summary>
	/// Registers an occupied slot with FPI. Computers are set back to -1, humans write myIndex into
	/// playerBind at myPlayer-1, and computers also add myIndex to computerNumbers.
	/// </summary>
	private void onCompileComputer1(){
		if (myPlayer != 0) {
			if (computerJoined) {
				myPlayer = -1;
			}
			if (myPlayer > 0) {
				FPI.sessionStats.playerBind[myPlayer - 1] = myIndex;
			}
			FPI.instance.addPlayer(myPlayer, true);
			if (computerJoined) {
				FPI.sessionStats.computerNumbers.Add(myIndex);
			}
		}
	}

	//called by the charselect button
	//really just initializes everything
	public void join(MainChar mchar){
		bool dontAnimate = false;
		// A computer already here is removed with swapSame set, so the statue and checkmark stay
		// up for the incoming human.
		if (computerJoined) {
			quitComputer(false, false, true);
		}
		myPlayer = mchar.mp.myPlayer;
		myChar = mchar;

		myStatue.isCPU = false;

		// A character already seated in another room leaves it first, with isSwapping true.
		if (mchar.myRoom != null) {
			mchar.myRoom.quit(dontAnimate, true);
		}

		myStatue.activate(dontAnimate);
		myJoinCheckmark.sendJoined(false, color);

		bgSprite.sprite = colorSprite;
		FPI.instance.addPlayer(myPlayer, dontAnimate);


		mchar.myRoom = this;
		mchar.setColor0(myIndex);
		joinButton.nowQuitButton();
		joinButtonCPU.nowDisable();
	}

	public void joinComputer(MainChar mchar){
		bool dontAnimate = false;
		// A non-null myChar means a human is seated; they are removed before the computer takes
		// the slot.
		if (!computerJoined && myChar != null) {
			quit(false, false, true);
		}

		myPlayer = -1;
		myChar = null;

		myStatue.isCPU = true;
		myStatue.activate(dontAnimate);
		computerJoined = true;
		AudioController.Play("ui_select");
		myJoinCheckmark.sendJoined(true, color);


		bgSprite.sprite = colorSprite;
		joinButtonCPU.nowQuitButton();
	}

	//called by the charchar if joined
	public void quit(bool instant = false, bool isSwapping = false, bool swapSame = false){
		if (myChar != null) {
			if (!swapSame) {
				myStatue.deactivate(instant);
				myJoinCheckmark.sendUnJoined();
			}
			bgSprite.sprite = defaultSprite;
			// Expects myPlayer to be at least 1 while a human is seated, since it indexes
			// playerBind.
			FPI.sessionStats.playerBind[myPlayer-1] = 0;
			FPI.instance.removePlayer(myPlayer, instant, false);

			myChar.setColor(isSwapping);
			myChar.myRoom = null;
			myChar = null;

			joinButton.nowJoinButton();
			joinButtonCPU.nowJoinButtonCPU();
			myPlayer = 0;
		}
	}

	public void quitComputer(bool instant = false, bool isSwapping = false, bool swapSame = false){
		if (computerJoined) {
			computerJoined = false;
			if (!swapSame) {
				myStatue.deactivate(instant);
				myJoinCheckmark.sendUnJoined();
			}
			bgSprite.sprite = defaultSprite;
			// The computer's binding is looked up by value because myPlayer may still be -1.
			// Nothing is cleared when myIndex is not bound.
			int i = System.Array.IndexOf(FPI.sessionStats.playerBind, myIndex);
			if (i > -1) {
				FPI.sessionStats.playerBind[i] = 0;
			}
			AudioController.Play("ui_deselect");
			FPI.instance.removePlayer(myPlayer, instant, true);

			// computerBinds changes only once compiling has given the computer a real player
			// number.
			if (myPlayer > -1) {
				FPI.sessionStats.computerBinds.Remove(myPlayer);
			}
			myChar = null;
			joinButtonCPU.nowJoinButtonCPU();
			myPlayer = 0;
		}
	}
}
