/*
 * Loops the sprite's color red, yellow, green, blue and back to red on an endlessly looping
 * HOTween Sequence driven in FixedUpdate, one cycle taking 0.9 s (0.2 + 0.2 + 0.25 + 0.25). The
 * sequence plays in Awake when a Puppet is present, and again on enable or begin. It pauses on
 * disable or end, and offsetColor jumps the playhead so several panels can cycle out of phase.
 */
using UnityEngine;
using Holoville.HOTween;

public class CyclingColorsPanel : MonoBehaviour {
	Sequence timeline;
	tk2dBaseSprite bg;

	void Awake() {
		bg = GetComponent<tk2dBaseSprite>();

		timeline = new Sequence(new SequenceParms().UpdateType(UpdateType.FixedUpdate).Loops(-1));
		// Keeps the sequence alive so later Play, Pause and position calls still have a sequence
		// to act on.
		timeline.autoKillOnComplete = false;
		bg.color = new Color(0.89f, 0.23f, 0.23f);
		timeline.Append(HOTween.To(bg, 0.2f, new TweenParms().Prop("color", new Color(0.88f, 0.88f, 0.23f)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.2f, new TweenParms().Prop("color", new Color(0.23f, 0.89f, 0.23f)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.25f, new TweenParms().Prop("color", new Color(0.23f, 0.23f, 0.89f)).Ease(EaseType.Linear)));
		timeline.Append(HOTween.To(bg, 0.25f, new TweenParms().Prop("color", new Color(0.89f, 0.23f, 0.23f)).Ease(EaseType.Linear)));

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
		// Each step of i moves the playhead 0.02 s; for example, i = 5 lands at 0.1 s, halfway
		// from red to yellow.
		timeline.position = i * 0.02f;
	}
}
