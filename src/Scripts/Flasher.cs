/*
 * Sets an object's sprites to a color at once and tweens them back to defaultColor through a
 * Puppet tween under the key "flash".
 */
using UnityEngine;
using Holoville.HOTween;

public class Flasher : MonoBehaviour
{
	public Color defaultColor;

	private tk2dBaseSprite spr;
	private tk2dBaseSprite[] sprs;

	private Puppet pup;

	[System.NonSerialized]
	public Color curCol;

	void Awake()
	{
		// A lone sprite is kept in spr so it can be tweened directly; with zero or several
		// sprites, sprs stays an array and flash goes through curCol.
		sprs = GetComponentsInChildren<tk2dBaseSprite>();
		if ( sprs.Length == 1 )
		{
			spr = sprs[0];
			sprs = null;
		}

		pup = GetComponent<Puppet>();
	}
	/// <param name="color">Color a que se pone lo primero</param>
	/// <param name="time">Tiempo que tarda en ir al color default</param>
	public void flash(Color color, float time)
	{
		if ( spr != null )
		{
			spr.color = color;
			pup.Tween( spr, time, new TweenParms().Prop("color", defaultColor).Ease(EaseType.EaseInQuad) , "flash");
		}
		else
		{
			int i = sprs.Length;
			while ( i-->0 )
				sprs[i].color = color;
			curCol = color;
			// HOTween drives curCol on this component, and updateColMultiple copies it into each
			// sprite on every step.
			pup.Tween( this, time, new TweenParms().Prop("curCol", defaultColor).Ease(EaseType.EaseInQuad).OnUpdate(updateColMultiple) , "flash");
		}
	}

	void updateColMultiple()
	{
		int i = sprs.Length;
		while ( i-->0 )
			sprs[i].color = curCol;
	}
}
