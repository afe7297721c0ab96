/*
 * Blinks an object by switching its sprites' color between upColor and downColor, with separate
 * lengths for the two phases, driven by a callback handed to a Puppet under the key
 * "BlinkingFlash". Blink gathers every child sprite not named shadow. With one sprite it uses
 * update, which can also hide the renderer when opaque is set, and with several it uses
 * updateMult. stop paints everything defaultColor, re-enables the renderer when opaque is set and
 * unregisters the callback.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using System.Linq;

public class BlinkingFlashInvisible : MonoBehaviour
{
	private tk2dBaseSprite sprite;
	private tk2dBaseSprite[] sprites;
	[SerializeField]
	private Puppet puppet;
	private int remainingTime;
	private int timeForSwitch;
	private int curTimeForSwitch;
	private bool up = false;
	public string flashStance;
	public Puppet externalPuppet
	{
		set
		{
			puppet = value;
		}
	}
	
	[NonSerialized]
	public bool blinking = false;

	public Color upColor;
	public Color downColor;
	public Color defaultColor;
	
	private int timeDown;
	[SerializeField]
	public bool opaque;

	public void Blink( int time = 45, int frequency = 2, int timeDown = 0 )
	{
		blinking = true;

		// Zero means symmetric blinking: the down phase then lasts as long as the up phase.
		if ( timeDown != 0 )
			this.timeDown = timeDown;
		else
			this.timeDown = frequency;

		remainingTime = time;
		timeForSwitch = curTimeForSwitch = frequency;

		if (sprite == null)
		{
			sprites = GetComponentsInChildren<tk2dBaseSprite>().Where(a => a.name != "shadow").ToArray();
			
			if (puppet == null)
			{
				puppet = GetComponent<Puppet>();
			}

			// The array is set to null for a single sprite, so the callback chosen below is
			// update. With no sprites Blink returns before registering anything, and because
			// sprite stays null, the next Blink searches again.
			sprite = sprites.Length > 0 ? sprites[0] : null;
			if ( sprites.Length <= 1 )
			{
				if ( sprites.Length == 0 )
				{
					return;
				}
				else
					sprites = null;
			}
		}

		if ( sprites == null )
			puppet.SetUpdate(update, "BlinkingFlash" );
		else
			puppet.SetUpdate(updateMult, "BlinkingFlash" );
	}
	private void updateMult()
	{
		if ((--remainingTime) <= 0)
		{
			stop();
			return;
		}
		
		if ((--curTimeForSwitch) <= 0)
		{
			up = !up;
			// Entering up waits timeForSwitch calls and entering down waits timeDown calls; e.g.
			// frequency 2 and timeDown 6 give 2 calls in upColor and 6 in downColor.
			if ( up )
				curTimeForSwitch = timeForSwitch;
			else
				curTimeForSwitch = timeDown;

			if ( up )
			{
				if ( sprite != null )
					sprite.color = upColor;
				int i = sprites.Length;
				while ( i --> 0 )
					sprites[i].color = upColor;
			}
			else
			{
				if ( sprite != null )
					sprite.color = downColor;
				int i = sprites.Length;
				while ( i --> 0 )
					sprites[i].color = downColor;
			}
		}
	}
	private void update()
	{
		if ((--remainingTime) <= 0)
		{
			stop();
			return;
		}
		
		if ((--curTimeForSwitch) <= 0)
		{
			up = !up;
			if ( up )
				curTimeForSwitch = timeForSwitch;
			else
				curTimeForSwitch = timeDown;

			if ( up )
			{
				sprite.color = upColor;
				if ( opaque )
					renderer.enabled = true;
			}
			else
			{
				sprite.color = downColor;
				if ( opaque )
					renderer.enabled = false;
			}
		}
	}
	public void stop()
	{
		if ( sprites != null )
		{
			int i = sprites.Length;
			while ( i --> 0 )
				sprites[i].color = defaultColor;
		}

		blinking = false;
		if (sprite)
		{
			sprite.color = defaultColor;
		}
		if ( puppet != null )
			puppet.SetUpdate(null, "BlinkingFlash");
		if ( opaque )
			renderer.enabled = true;
	}
}
