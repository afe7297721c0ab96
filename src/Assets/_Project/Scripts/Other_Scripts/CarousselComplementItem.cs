/*
 * One pooled level token under the carousel, with a goat child that floats while the token is
 * selected. init caches the children and subscribes to the updateAllComplements and
 * deleteAllComplements broadcasts. set assigns the level and refreshes the sprite, and onDelete
 * unsubscribes and returns the object to its pool. select lifts the goat to 82, then moveBackDown
 * and moveBackUp chain endlessly between 60 and 72, until unselect kills that tween and drops the
 * goat to 25.
 */
using UnityEngine;
using Holoville.HOTween;

public class CarousselComplementItem : MonoBehaviour, IPoolable {

	private Pooled pool;
	private LevelInfo inf;
	private Puppet pup;
	private tk2dSprite spr;
	private int hiScore;

	Transform floatingGoat;
	Transform theToken;

	internal void set(LevelInfo lvl)
	{
		// Undo the goat visibility, position and token scale left over from an earlier use of this
		// pooled item.
		floatingGoat.renderer.enabled = false;
		floatingGoat.transform.localPosition = new Vector3(0,25,1);
		theToken.transform.localScale = new Vector3(0.65f,0.65f,1);
		inf = lvl;
		update();
	}

	public void init ()
	{
		floatingGoat = transform.FindChild("goat");
		theToken = transform.FindChild("token");
		pool = GetComponent<Pooled>();
		spr = theToken.GetComponent<tk2dSprite>();
		pup = GetComponent<Puppet>();
		similiInit();
	}

	public void similiInit ()
	{
		// onDelete cancels both listeners before pooling, so an instance that is used again needs
		// them added back.
		Master.caller.Listen("updateAllComplements",update);
		Master.caller.Listen("deleteAllComplements",onDelete);
	}

	void onDelete(){
		pup.Tween(floatingGoat, 0.5f, new TweenParms()
			.Prop("localPosition",new Vector3(0,25,1))
			.Ease(EaseType.EaseOutBounce), "floatingGoat");
		Master.caller.CancelListen("updateAllComplements",update);
		Master.caller.CancelListen("deleteAllComplements",onDelete);
		pool.pool();
	}

	/// <summary>
	/// fromRight picks a starting tilt of -30 or 30 degrees. The "sel" tween then turns it back to
	/// 0 while growing the token from 0.65 to 0.9.
	/// </summary>
	public void select(bool fromRight){
		theToken.transform.localScale = new Vector3(0.65f,0.65f,1);
		if (fromRight) {
			theToken.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -30f));
		} else {
			theToken.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30f));
		}
		floatingGoat.transform.localPosition = new Vector3(0,25,1);
		pup.Tween(floatingGoat, 0.5f, new TweenParms()
				  .Prop("localPosition",new Vector3(0,82,1))
				  .Ease(EaseType.EaseOutQuart).OnComplete(moveBackDown), "floatingGoat");
		pup.Tween(theToken.transform, 0.25f, new TweenParms()
				  .Prop("localScale",new Vector3(0.9f,0.9f,1))
				  .Prop("rotation",new Vector3(0, 0, 0f))
				  .Ease(EaseType.EaseOutBounce), "sel");
	}

	private void moveBackDown(){
		pup.Tween(floatingGoat, 0.5f, new TweenParms()
			.Prop("localPosition",new Vector3(0,60,1))
			.Ease(EaseType.EaseInOutQuad).OnComplete(moveBackUp), "floatingGoat");
	}

	private void moveBackUp(){
		pup.Tween(floatingGoat, 0.5f, new TweenParms()
			.Prop("localPosition",new Vector3(0,72,1))
			.Ease(EaseType.EaseInOutQuad).OnComplete(moveBackDown), "floatingGoat");
	}
	public void unselect(){
		pup.Tween(theToken.transform, 0.5f, new TweenParms()
				  .Prop("localScale",new Vector3(0.65f,0.65f,1))
				  .Prop("rotation",new Vector3(0, 0, 0))
				.Ease(EaseType.EaseOutQuad), "sel");
		// The bob loop restarts itself through OnComplete, so it has to be killed before the drop
		// tween.
		if (pup.GetTween("floatingGoat") != null) {
			pup.GetTween("floatingGoat").Kill();
		}
		pup.Tween(floatingGoat, 0.5f, new TweenParms()
				  .Prop("localPosition",new Vector3(0,25,1))
					.Ease(EaseType.EaseOutBounce), "floatingGoat");
	}

	/// <summary>
	/// Refreshes the lock icon and token sprite from inf. The lock is toggled only while the game
	/// is not unlocked.
	/// </summary>
	void update(){
		if (!Master.stats.progressionStats.unlockedGame) {
			if(inf.lockedIfLocked)
				transform.FindChild("token/lock").gameObject.SetActive(true);
			else
				transform.FindChild("token/lock").gameObject.SetActive(false);
		}
		if (inf.systemName == "random") {
			spr.SetSprite("carToken_" + inf.systemName);
		} else if (FPI.sessionStats.currentMode != "Collector") {
			spr.SetSprite("carToken_" + inf.systemName + "_003");
		} else {
			int i = -1;
			int[] meds;
			if (FPI.players.Count > 1) {
				hiScore = inf.myStat().coopBestScore;
				meds = inf.coopMedalScores;
			} else {
				hiScore = inf.myStat().bestScore;
				meds = inf.medalScores;
			}
			// i counts the medals reached: it stops at the first threshold that hiScore is below,
			// or at meds.Length. With thresholds 100, 200, 300, 400 and hiScore 250, i is 2 and
			// the suffix is _002.
			while (++i < meds.Length) {
				if (hiScore < meds[i]) {
					break;
				}
			}
			spr.SetSprite("carToken_" + inf.systemName + "_00" + i);
			// Four or more medals show the floating goat; set hides it again when the item is
			// reused.
			if (i >= 4) {
				floatingGoat.renderer.enabled = true;
			}
		}
	}
}
