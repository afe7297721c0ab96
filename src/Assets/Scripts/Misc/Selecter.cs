/*
 * Shows the English highlight sprite when select gets 0, and the French one for any other value.
 */
using UnityEngine;

public class Selecter : MonoBehaviour
{
	tk2dSprite spr;
	void Awake ()
	{
		spr = GetComponent<tk2dSprite>();
	}

	internal void select(int p)
	{
		if (p == 0)
		{
			spr.SetSprite("language_ON_english");
		}else{
			spr.SetSprite("language_ON_french");
		}
	}
}
