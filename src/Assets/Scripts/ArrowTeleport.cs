/*
 * Animates a pooled arrow sprite that slides 53 units in one of four directions and then returns
 * itself to its pool. init caches components once, and similiInit resets the color and scale and
 * subscribes to "readyToMoveArrow". When that event fires, moveMyArrow unsubscribes, starts a fade
 * tween and a 1.25-second move tween, and the move tween's completion pools the object. Arrows
 * with fromTeleportOut set start opaque and fade out, while the others fade in. Outgoing arrows
 * also answer "fadeOutNowCauseSomeoneJustPopedOut" with a quick fade that pools them early.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ArrowTeleport : MonoBehaviour, IPoolable
{
	private Puppet pup;
	private tk2dSprite spr;
	private Pooled pool;
	private int instanceID;
	public int myDirection;
	
	public bool fromTeleportOut;
	
	public void init()
	{
		pup = GetComponent<Puppet>();
		spr = GetComponent<tk2dSprite>();
		pool = GetComponent<Pooled>();
		instanceID = gameObject.GetInstanceID();
		
		pup.Listen("fadeOutNowCauseSomeoneJustPopedOut", onFadeOutNowCauseSomeoneJustPopedOut);
		
		similiInit();
	}
	
	public void similiInit()
	{
		fromTeleportOut = false;
		// Starts fully transparent, so that moveMyArrow can either fade it in or show it at once
		// and fade it out.
		spr.color = new Color(1f, 1f, 1f, 0f);
		spr.scale = Vector3.one;
		
		pup.Listen("readyToMoveArrow", moveMyArrow);
	}
	
	private void moveMyArrow () 
	{
		// Unsubscribes first, so each arrow moves only once per similiInit even when later arrows
		// fire the same event again.
		pup.CancelListen("readyToMoveArrow", moveMyArrow);
		
		float timeToMove = 1.25f;
		float timeToFade = 0.5f;
		if (fromTeleportOut)
		{
			spr.color = new Color(1f, 1f, 1f, 1f);
			// With a 1.25 s move and a 0.5 s fade, the fade is delayed 0.75 s so that it ends
			// exactly when the move ends.
			pup.Tween( spr, timeToFade, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.Linear).Delay(timeToMove - timeToFade), "arrowPortalFading" + instanceID);
		}
		else
		{
			pup.Tween( spr, timeToFade, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear), "arrowPortalFading" + instanceID);
		}
		
		// Tween names carry the instance ID so that poolMe and the fade-out handler can find and
		// kill this arrow's tweens only.
		pup.Tween( transform, timeToMove, new TweenParms().Prop("position", whereAmIGoing()).Ease(EaseType.Linear).OnComplete(poolMe), "arrowPortalMoving" + instanceID);
	}
	
	private Vector3 whereAmIGoing()
	{
		Vector3 newPos = transform.position;
		// Direction codes are 0 up (+y), 1 right (+x), 2 down (-y) and 3 left (-x); any other
		// value moves diagonally, 53 down and 53 left.
		switch (myDirection)
		{
			case(0):
			{
				newPos.y += 53f;
				break;
			}
			case(1):
			{
				newPos.x += 53f;
				break;
			}
			case(2):
			{
				newPos.y -= 53f;
				break;
			}
			case(3):
			{
				newPos.x -= 53f;
				break;
			}
			default:
			{
				newPos.y -= 53f;
				newPos.x -= 53f;
				break;
			}

		}
		
		return newPos;
	}

	
	public void onFadeOutNowCauseSomeoneJustPopedOut()
	{
		// Only outgoing arrows cut their fade short; incoming ones keep moving.
		if (!fromTeleportOut)
			return;
		
		if (pup.GetTween("arrowPortalFading" + instanceID) != null)
		{
			// Kills the regular fade first, so that it does not compete with the 0.25 s fade below
			// for the same color property.
			pup.GetTween("arrowPortalFading" + instanceID).Kill();
		}
		
		pup.Tween( spr, 0.25f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear).OnComplete(poolMe), "arrowPortalFadingRightNow" + instanceID);
	}
	
	private void poolMe()
	{
		// When poolMe is reached from the early fade, the move tween is still running; it is
		// killed here so its OnComplete cannot pool the arrow a second time.
		if (pup.GetTween("arrowPortalMoving" + instanceID) != null)
		{
			pup.GetTween("arrowPortalMoving" + instanceID).Kill();
		}
		
		pool.pool();
	}
}
