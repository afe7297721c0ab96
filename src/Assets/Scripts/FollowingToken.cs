/*
 * Makes a medal token ride above a MainChar. beginFollow2 listens for "transitEndExit" to pool
 * itself and runs beginFollow. It then skips the jump by setting upd straight to update with
 * effectStarted true, which gives gentle gravity and no carrier logic. It registers with the
 * character at slot ind, shows the sprite for the medal and hovers 13.3 above.
 */
using UnityEngine;

public class FollowingToken : FollowingGoat {
	int ind;
	tk2dSprite spr;

	public override void Awake() {
		spr = GetComponent<tk2dSprite>();
		base.Awake();
	}

	public void beginFollow2(Transform trans, string medal, int ind, MainChar chr) {
		Master.caller.Listen("transitEndExit", end);
		beginFollow(trans);
		upd = update;
		this.ind = ind;
		// Must follow beginFollow, which resets effectStarted to false.
		effectStarted = true;
		myMaster = chr;
		chr.AddFollow(this, ind);
		spr.SetSprite("tokenFol_" + medal);
		diff = 13.3f;
		vY = 0;
		Debug.Log ("beginFollow " + medal);
	}

	private void end() {
		pool.pool();
	}


	protected override void update() {
		base.update();
		Vector3 pos = transform.position;
		// Places the token 40 in front of its master, offset by ind * 0.1; ind 2, for example,
		// gives master z minus 39.8.
		pos.z = myMaster.transform.position.z - 40 + (ind * 0.1f);
		transform.position = pos;
	}
}
