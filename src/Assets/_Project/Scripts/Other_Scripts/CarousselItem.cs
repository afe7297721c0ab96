/*
 * One level card of the main carousel. update fills its thumbnail, name image and best score from
 * the level info and the current mode. goTo slides the card along x to a slot in
 * Caroussel2.positions, sizeDown and sizeUp scale it, and goUp and goDown move it off screen and
 * back at y 600. Every tween runs on the Puppet under a named channel.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class CarousselItem : MonoBehaviour {
	public string levelName;
	public string variant;

	tk2dTextMesh text;
	tk2dSprite spr;

	public float ang = 0;

	ColorUnifier unColorUnifier;


	Tweener twe;
	Puppet pup;

	public LevelInfo myInfo;
	TranslatorImage nam;

	void Awake(){
		pup = GetComponent<Puppet>();

		unColorUnifier = GetComponent<ColorUnifier>();
		spr = transform.FindChild("levelImg").GetComponent<tk2dSprite>();
		nam = transform.FindChild("levelName").GetComponent<TranslatorImage>();
		text = transform.FindChild("levelHiScore/myHiScore").GetComponent<tk2dTextMesh>();
	}

	internal void update (int i = -10)
	{
		// -10 means keep the current level. Any other value first binds the card to
		// FPI.levelsShown[i].
		if (i != -10) {
			levelName = FPI.levelsShown[i];
			myInfo = Caroussel2.inf(levelName);
		}
		string theNam = myInfo.shownName;
		// levelState 1 shows the secret thumbnail and the unavailable name unless FPI.unlockLocked
		// is set.
		if (myInfo.myStat().levelState == 1 &&  FPI.unlockLocked == false) {
			spr.SetSprite("sc_ls_thumb_secret");
			nam.SetSprite("name_unavailable");
		} else {
			if (levelName != "random") {
				// The thumbnail name is the level name plus a mode suffix: _training, _bomb or
				// _classic. "random" uses the bare name.
				if (FPI.sessionStats.currentMode == "Collector") {
					this.spr.SetSprite(this.levelName + "_training");
				} else if (FPI.sessionStats.currentMode == "Explosive Goat") {
					this.spr.SetSprite(this.levelName + "_bomb");
				} else {
					this.spr.SetSprite(this.levelName + "_classic");
				}
			} else {
				this.spr.SetSprite(this.levelName);
			}
			nam.SetSprite("name_" + theNam);
		}
		// The score panel shows only in Collector mode, for real levels with levelState below 1.
		// It uses the coop best score when more than one player is present.
		if (FPI.sessionStats.currentMode == "Collector" &&
			levelName != "random" && levelName != "comingSoon" && myInfo.myStat().levelState < 1) {
			text.transform.parent.gameObject.SetActive(true);
			if (FPI.players.Count > 1) {
				text.text = UI.spacify(myInfo.myStat().coopBestScore);
			} else {
				text.text = UI.spacify(myInfo.myStat().bestScore);
			}
		} else {
			text.transform.parent.gameObject.SetActive(false);
		}
	}

	public void goTo(int i){
		twe = pup.Tween(transform, 0.35f, new TweenParms()
						.Prop("localPosition",new PlugVector3X(Caroussel2.positions[i]))
		                .Ease(EaseType.EaseOutBack), "go1");
	}

	public void flashMyThumb(){
		unColorUnifier.color = Color.white;
		pup.Tween(unColorUnifier, 0.1f, new TweenParms()
				  .Prop("color", Color.black), "flashMyThumb");
		// A second, slightly longer flash follows after a WaitToDo delay of 4.
		pup.WaitToDo(()=>{
			unColorUnifier.color = Color.white;
			pup.Tween(unColorUnifier, 0.15f, new TweenParms()
					  .Prop("color", Color.black), "flashMyThumb");
		}, 4, "flash2");
	}

	/// <summary>
	/// Moves the card to newX and retargets it at slot newIndex, keeping the elapsed position of
	/// the previous go1 tween so the slide's timing carries over. goTo must have run once, because
	/// twe is read first.
	/// </summary>
	internal void reset (int newIndex, float newX)
	{
		transform.localPosition = new Vector3(newX,0,0);
		float f = twe.position;
		goTo(newIndex);
		twe.position = f;
	}


	internal void sizeDown()
	{
		pup.Tween(transform, 0.28f, new TweenParms()
			.Prop("localScale",new Vector3(0.5f,0.5f,1))
			.Ease(EaseType.EaseOutQuad), "go2");
	}
	internal void sizeUp()
	{
		pup.Tween(transform, 0.28f, new TweenParms()
			.Prop("localScale",new Vector3(1,1,1))
			.Ease(EaseType.EaseInQuad), "go2");
	}

	public void goUp(float delay){
		pup.Tween(transform, 0.8f, new TweenParms()
		          .Prop("localPosition",new PlugVector3Y(600))
		          .Ease(EaseType.EaseInOutBack, 1).Delay(delay), "go3");
	}

	/// <summary>
	/// instant sets y to 0 at once. Otherwise the card starts at y 600 and drops to 0 after delay,
	/// mirroring goUp.
	/// </summary>
	public void goDown(bool instant, float delay){
		Vector3 loc = transform.localPosition;
		if (instant) {
			loc.y = 0;
			transform.localPosition = loc;
		}	else {
			loc.y = 600;
			transform.localPosition = loc;
			pup.Tween(transform, 0.8f, new TweenParms()
			          .Prop("localPosition",new PlugVector3Y(0))
			          .Ease(EaseType.EaseInOutBack, 1).Delay(delay), "go3");
		}
	}
}
