/*
 * Keeps a single shared team goat in the static inst. getGoat takes one from the
 * "GoatFollowerTeam" pool on first use, and switchGoat makes its current carrier lose it.
 * deleteGoat detaches it, pools it and nulls inst, so the next getGoat fetches a fresh one.
 */
using UnityEngine;

public class FollowingGoatTeam : FollowingGoat {
	public static FollowingGoat inst;
	public static FollowingGoat getGoat() {
		if(inst == null) {
			GameObject go = Pooled.instantiate("GoatFollowerTeam");
			inst = go.GetComponent<FollowingGoat>();
		}
		return inst;
	}

	public static void switchGoat() {
		if(inst != null && inst.myMaster != null) {
			inst.myMaster.loseTheGoat0();
		}
	}

	internal static void deleteGoat() {
		if(inst != null) {
			if(inst.myMaster != null) {
				inst.myMaster.loseTheGoat0();
			}
			inst.myMaster = null;
			inst.pool.pool();
			inst = null;
		}
	}
}
