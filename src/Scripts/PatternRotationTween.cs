/*
 * Endlessly swings this object's z rotation from rotation2 to rotation1 and back with HOTween,
 * each leg with its own time and ease. The sequence is built in Awake, plays while the component
 * is enabled and pauses when it is disabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class PatternRotationTween : MonoBehaviour {
	[SerializeField]
	private float rotation1;
	[SerializeField]
	private float time1;
	[SerializeField]
	private EaseType ease1;

	[SerializeField]
	private float rotation2;
	[SerializeField]
	private float time2;
	[SerializeField]
	private EaseType ease2;

	[SerializeField]
	private bool testing;

	private Sequence seq;

	void Awake () {
		// Starting at rotation2, where the second leg ends, lets each loop join without a jump.
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation2));

		seq = new Sequence( new SequenceParms().Loops(-1));

		TweenParms tm = new TweenParms();
		tm.Ease(ease1);
		tm.Prop("localRotation", Quaternion.Euler( new Vector3(0,0,rotation1)));
		seq.Append(HOTween.To(transform, time1, tm));
		seq.Append(HOTween.To(transform, time2, new TweenParms().Ease(ease2).Prop("localRotation", Quaternion.Euler( new Vector3(0,0,rotation2)))));
	}

	void OnEnable()
	{
		if( seq!=null)
		seq.Play();
	}
	void OnDisable()
	{
		seq.Pause();
	}
}
