/*
 * Shows a medal image and its title sprite, both named from one medal key.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedalDisplay : MonoBehaviour
{
	tk2dSprite img;
	TranslatorImage txt;

	void Awake ()
	{
		img = transform.FindChild ("image").GetComponent<tk2dSprite> ();
		txt = transform.FindChild ("text").GetComponent<TranslatorImage> ();	
	}

	internal void showMedal ()
	{
		
	}

	/// <summary>
	/// Takes the first key and removes it from the caller's list, so repeated calls walk through
	/// the list. An empty list gives the key "null", which selects the sprites medal_null and
	/// medal_title_null.
	/// </summary>
	internal void showMedal (List<string> list, int player = 0)
	{
		string mdl;
		if (list.Count > 0) {
			mdl = list [0];
			list.Remove (mdl);
		} else {
			mdl = "null";
		}
		img.SetSprite ("medal_" + mdl);
		txt.SetSprite ("medal_title_" + mdl);
	}
}
