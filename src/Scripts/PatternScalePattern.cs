/*
 * Loops this object's scale from scale2 to scale1 and back with HOTween. With alone set it plays
 * at once; otherwise it follows the show and hide events of its UI parent. disable pauses it and
 * turns play and stop into no-ops for good.
 */
using UnityEngine;
using Holoville.HOTween;

public class PatternScalePattern : MonoBehaviour {
	[SerializeField]
	private float time1;
	[SerializeField]
	private EaseType ease1;
	
	[SerializeField]
	private float time2;
	[SerializeField]
	private EaseType ease2;
	
	private Sequence seq;
	
	[SerializeField]
	private bool alone;

	[SerializeField]
	private Vector3 scale1 = Vector3.one;
	[SerializeField]
	private Vector3 scale2 = Vector3.one;

	/// <summary>
	/// Nothing sets this back to true, so after disable the sequence stays paused.
	/// </summary>
	private bool enabld = true;

	void Start () {
		transform.localScale = scale2;
		
		seq = new Sequence( new SequenceParms().Loops(-1));
		
		TweenParms tm = new TweenParms();
		tm.Ease(ease1);
		tm.Prop("localScale", scale1);
		seq.Append(HOTween.To(transform, time1, tm));
		seq.Append(HOTween.To(transform, time2, new TweenParms().Ease(ease2).Prop("localScale", scale2)));

		if ( alone ) {
			play();
		}
		else {
			UI.getParent(gameObject).caller.Listen("show", play);
			UI.getParent(gameObject).caller.Listen("hide", stop);
		}
	}

	public void play()
	{
		if ( enabld ) {
			seq.Play();
		}
	}

	public void stop()
	{
		if ( enabld ) {
			seq.Pause();
		}
	}

	public void disable()
	{
		enabld = false;
		seq.Pause();
	}
}
