/*
 * A decoy bonus block: touching it only pops and pools it, returning "nothing" without giving a
 * power-up.
 */
using UnityEngine;

public class FakeBonusBlock : BonusBlock 
{
	public override string touch(MainChar mChar, Vector3 normal)
	{
		disappear();

		return "nothing"; 
	}
}
