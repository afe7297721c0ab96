/*
 * Cycles the sprite through full-saturation red, yellow, green, cyan, blue, magenta and back to
 * red on an endless FixedUpdate Sequence. Each of the six steps takes 0.05 s, so a full cycle is
 * 0.3 s. Play and pause follow the same rules as the slower panel: Awake plays it when a Puppet is
 * present, OnEnable and begin play it, and OnDisable and end pause it.
 */
using UnityEngine;
using Holoville.HOTween;

public class CyclingColorsPanel2 : MonoBehaviour {
	Sequence timeline;
	tk2dBaseSprite bg;
	
	void Awake() {
		bg = GetComponent<tk2dBaseSprite>();
		
		timeline = new Sequence(new SequenceParms().UpdateType(UpdateType.FixedUpdate).Loops(-1));
		timeline.autoKillOnComplete = false;
		bg.color = new Color(1,0,0);
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", new Color(1, 1, 0)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", new Color(0, 1, 0)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", new Color(0, 1, 1)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", new Color(0, 0, 1)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", new Color(1, 0, 1)).Ease(EaseType.Linear)));
		// bg.color is read as this line runs, while it still holds the red set above, so the last
		// step closes the loop on the starting color.
		timeline.Append(HOTween.To(bg, 0.05f, new TweenParms().Prop("color", bg.color).Ease(EaseType.Linear)));
		
		if (GetComponent<Puppet>()) {
			timeline.Play();
		}
	}
	
	public void begin() {
		timeline.Play();
	}
	
	public void end() {
		timeline.Pause();
	}
	
	void OnEnable() {
		timeline.Play ();
	}
	
	void OnDisable() {
		timeline.Pause ();
	}
	
	internal void offsetColor(int i) {
		// Steps of 0.005 s; i = 10 gives 0.05 s, exactly one step in, which is pure yellow.
		timeline.position = i * 0.005f;
	}
}
