/*
 * An egg-shaped orb that gives an "EggFollower" and hides itself instead of being destroyed. A
 * countdown property triggers a points explosion of the current following goat. After that, the
 * egg regrows at full size and can be collected again.
 */
using UnityEngine;
using Holoville.HOTween;

public class OrbEgg : Orb {


	public static OrbEgg inst;

	private Puppet pup;

	private float _timer = 1200;
	public float timer{
		get{
			return this._timer;
		}
		set{
			this._timer = value;

			// Each assignment at or below zero fires again, so the caller must stop lowering it.
			// growBack writes _timer directly to reset it without firing.
			if(_timer <=0){
				explodeInPoints();
			}
		}
	}
	private void explodeInPoints(){
		FollowingGoat.instance.myMaster = MainChar.theOneWithTheGoat;
		FollowingGoat.instance.explodeInPoints();
		pup.WaitToDo(growBack,120);
	}

	void growBack(){
		this.gameObject.SetActive(true);
		// The collider stays off while the scale tweens from 0 to 1, and canCol turns it back on
		// when the tween ends.
		this.collider.enabled = false;
		this.transform.localScale = new Vector3(0,0,0);
		pup.Tween(this.transform,1,new TweenParms().Prop("localScale",new Vector3(1,1,1)).OnComplete(canCol),"grow");
		this._timer = 1200;
	}
	void canCol(){
		this.collider.enabled = true;
	}
	void Awake(){
		inst = this;
		pup = this.GetComponent<Puppet>();
	}

	protected override void collect (MonoBehaviour toucher)
	{
		MainChar mChar = (MainChar)toucher;
		GameObject follower;
		if(FollowingGoat.instance == null){
			follower = Pooled.instantiate("EggFollower");
			follower.GetComponent<FollowingGoat>().fake = false;
		}else{
			return;
		}
		follower.transform.position = this.transform.position;
		mChar.AcquireGoat(follower.GetComponent<FollowingGoat>());
		AudioController.Play("Goat_Steal");
		this.gameObject.SetActive(false);
		GameMaster.caller.Call("startPower");
	}

	void OnDestroy(){
		inst = null;
	}
}
