/*
 * Moves child "dot" away from its starting local position by tilt times amp on x and y. raw
 * chooses the unfiltered Input.acceleration over AccelControls.value.
 */
using UnityEngine;

public class AccelerometerShower : MonoBehaviour
{
	Transform dot;
	Vector3 start;
	[SerializeField]
	float amp;
	[SerializeField]
	bool raw;

	void Start ()
	{
		dot = transform.FindChild ("dot");
		start = dot.transform.localPosition;
	}

	void Update ()
	{
		Vector3 val;
		if (raw)
		{
			val = Input.acceleration;
		}
		else
		{
			val = AccelControls.value;
		}
		Vector3 newPos = new Vector3 ();
		newPos.x = val.x * amp;
		newPos.y = val.y * amp;
		newPos += start;
		dot.transform.localPosition = newPos;
	}
}
