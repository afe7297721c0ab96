/*
 * Pooled text popup: show sets the message, rebuilds the mesh with Commit and replays the Timeline
 * from the start. In multiplier mode it listens for the timeline's stopMaybe event to halt and set
 * stopped, and goOn resumes playback.
 */
using UnityEngine;

[RequireComponent(typeof(Puppet))]
[RequireComponent(typeof(FX_Anim))]
[RequireComponent(typeof(Pooled))]
public class GamePopup : MonoBehaviour, IPoolable
{
	private tk2dTextMesh text;
	private Timeline timeline;

	public bool stopped;
	public float normalScale;
	private bool mult;

	public virtual void init() {
		text = GetComponentInChildren<tk2dTextMesh>();
		timeline = GetComponent<Timeline>();
	}
	public virtual void similiInit() {
	}

	public void show(string message, bool multiplier = false) {
		normalScale = transform.localScale.x;
		text.text = message;
		text.Commit();
		if ( timeline )
			timeline.Play(0);
		stopped = false;

		if ( multiplier ) {
			timeline.caller.Listen("stopMaybe", stop);
		}
		else {
			// Removing the listener keeps a popup shown earlier as a multiplier from stopping in
			// plain mode.
			timeline.caller.CancelListen("stopMaybe", stop);
		}
		mult = multiplier;
	}
	private void stop() {
		if ( mult )
		{
			timeline.Stop();
			stopped = true;
		}
	}
	public void goOn() {
		timeline.Play();
	}
}
