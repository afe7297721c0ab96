/*
 * Makes a sprite blink by swapping between its own frame and the frame named by flashStance,
 * driven by a callback handed to a Puppet instead of Unity's Update. Blink caches the sprite, its
 * frame, color and z on first use, then registers either update or updateZ. Each call of that
 * callback counts down the remaining time and toggles the frame every frequency calls. destroy
 * restores the cached frame, color and z, and passes null under the same key to unregister the
 * callback.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class BlinkingFlashBaked : MonoBehaviour
{
	private tk2dBaseSprite sprite;
	private Puppet puppet;
	private int remainingTime;
	private int timeForSwitch;
	private int curTimeForSwitch;
	private bool up = false;
	private int origId;
	private int flashId;
	/// <summary>
	/// Shared by all instances: Awake takes the next value, so each instance gets its own callback
	/// key in myUpdate.
	/// </summary>
	private static int ids = 0;
	private float origZ;
	private Color origColor;
	public string flashStance;
	public Puppet externalPuppet
	{
		set
		{
			puppet = value;
		}
	}
	private bool changeZ = false;
	
	[NonSerialized]
	public bool blinking = false;
	private int id;
	string myUpdate;
	private float opacity;
	
	private void Awake()
	{
		id = ids++;
		myUpdate = "BlinkingFlash" + id;
	}

	public void Blink( int time = 30, int frequency = 2, bool changeZ = false, float opacity = 1)
	{
		blinking = true;
		// Caching happens only on the first Blink, so origId and origColor record the look before
		// any flashing, and later calls reuse them.
		if (sprite == null)
		{
			origZ = transform.localPosition.z;
			sprite = GetComponent<tk2dBaseSprite>();
			flashId = sprite.GetSpriteIdByName (flashStance);
			origId = sprite.spriteId;
			origColor = sprite.color;
			if (puppet == null)
			{
				puppet = GetComponent<Puppet>();
			}
		}

		remainingTime = time;
		// Example: Blink(30, 2) toggles on calls 2, 4, ..., 28 of the callback, which is 14
		// toggles, and ends on call 30.
		timeForSwitch = curTimeForSwitch = frequency;

		if ( changeZ )
			puppet.SetUpdate(updateZ, myUpdate );
		else
			puppet.SetUpdate(update, myUpdate );

		this.opacity = opacity;
		this.changeZ = changeZ;
	}
	private void updateZ()
	{
		if (--remainingTime <= 0)
		{
			destroy();
			return;
		}
		
		if (--curTimeForSwitch <= 0)
		{
			curTimeForSwitch = timeForSwitch;
			up = !up;

			Vector3 pos = transform.localPosition;

			if ( up )
			{
				sprite.spriteId = flashId;
				sprite.color = new Color(1,1,1,opacity);
				// Shifts z by one unit only while the flash frame is shown; the else branch and
				// destroy put it back to origZ.
				pos.z = origZ-1;
			}
			else
			{
				sprite.spriteId = origId;
				sprite.color = origColor;
				pos.z = origZ;
			}

			transform.localPosition = pos;
		}
	}
	private void update()
	{
		if ( --remainingTime <= 0 )
		{
			destroy();
			return;
		}
		
		if (--curTimeForSwitch <= 0)
		{
			curTimeForSwitch = timeForSwitch;
			up = !up;
			
			if ( up )
				sprite.spriteId = flashId;
			else
				sprite.spriteId = origId;
		}
	}
	public void destroy()
	{
		blinking = false;

		if ( changeZ )
		{
			Vector3 pos = transform.localPosition;
			pos.z = origZ;
			transform.localPosition = pos;
		}

		if (sprite)
		{
			sprite.spriteId = origId;
			sprite.color = origColor;
		}
		puppet.SetUpdate(null, myUpdate);
	}
}
