/*
 * Spins a ring of child panels about z at a shared static speed scaled by this pane's
 * parallaxPercent. Each time the pane turns one panel spacing, it moves the leftmost panel around
 * to the far end so the ring stays filled. Setting speed raises a static event that every started
 * pane listens to, so all panes recompute their rate together; OnDestroy removes the listener.
 */
using System;
using UnityEngine;

public class RotatingBGPane : MonoBehaviour {
	Transform[] childs;
	static float _speed = 1;
	
	private float lastSwitchedAngle = 0;
	private float currentRotation = 0;
	
	[SerializeField]
	private float _parallaxPercent = 1;

	public float parallaxPercent
	{
		get
		{
			return _parallaxPercent;
		}
		set
		{
			_parallaxPercent = value;
			evaluateSpeedVector();
		}
	}
	private float angleBetweenSwitch = 25.1f;
	private Vector3 speedVector = new Vector3();

	public static float speed
	{
		get
		{
			return _speed;
		}
		set
		{
			_speed = value;
			if ( OnChangeSpeed != null )
				OnChangeSpeed(null, new EventArgs());
		}
	}
	private static event System.EventHandler OnChangeSpeed;

	void Start () {
		OnChangeSpeed += speedChanged;
		childs = new Transform[transform.GetChildCount()];
		float min = 1000;
		float max = -1000;
		int i = childs.Length;
		float curAngle;
		while ( i --> 0 )
		{
			childs[i] = transform.GetChild(i);
			curAngle = childs[i].rotation.eulerAngles.z;
			if ( curAngle < min )
				min = curAngle;
			if ( curAngle > max )
				max = curAngle;

		}
		float rang = max-min;

		if ( rang > 180 )
		{
			max = 360-max;
			rang = max-min;
		}

		// Spacing is the angle span divided by the number of gaps; e.g. four children at 0, 25, 50
		// and 75 degrees give 25.
		angleBetweenSwitch = (max-min) / (childs.Length-1);

		evaluateSpeedVector();

		currentRotation = lastSwitchedAngle = transform.rotation.z;
		
	}

	void speedChanged (object sender, EventArgs e)
	{
		evaluateSpeedVector();
	}

	void evaluateSpeedVector()
	{
		// Degrees per frame, because Update applies it once per frame; e.g. speed 2 and
		// parallaxPercent 0.5 give 1.
		speedVector.z = _speed*_parallaxPercent;
	}
	
	void Update ()
	{
		transform.Rotate(speedVector);
		currentRotation += speedVector.z;
		if (currentRotation > lastSwitchedAngle+angleBetweenSwitch)
		{
			lastSwitchedAngle+=angleBetweenSwitch;
			switchPanels();
		}
	}
	private void switchPanels()
	{
		Transform min = null;
		int i = childs.Length;
		float minVal = 10000;
		while ( i --> 0 )
		{
			Transform child = childs[i];
			if ( child.position.x < minVal )
			{
				minVal = child.position.x;
				min = child;
			}
		}
		
		// Turns the panel back by the whole ring around the pane's center; e.g. 4 panels 25
		// degrees apart move it 100 degrees.
		min.RotateAround(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(0,0,1),-angleBetweenSwitch*childs.Length);
	}

	private void OnDestroy()
	{
		OnChangeSpeed -= speedChanged;
	}
}
