/*
 * Lock overlay that removes itself once the game is bought. While enabled it listens for purchase
 * events. On enable it acts at once if the saved progression already marks the game unlocked. If
 * destroyMe runs while the object is inactive, it only sets a flag.
 */
using UnityEngine;

public class lockedGraphic : MonoBehaviour {
	private bool destroyed;
    void Awake()
    {
        Master.caller.Listen("BoughtGame", onGameBuy);
        Master.caller.Listen("alreadyBought", onGameAlreadyBought);
    }

    void onGameAlreadyBought()
    {
        destroyMe();
    }

    void destroyMe()
    {
        if (gameObject.activeInHierarchy)
        {
            Transform par = transform.parent;
            Destroy(gameObject);
            // The parent is captured before destruction, and after a wait it is asked up its
            // hierarchy to updateContent, with no receiver required.
            PuppetMaster.WaitToDo(()=>
            {
                par.gameObject.SendMessageUpwards("updateContent", SendMessageOptions.DontRequireReceiver);
            });
        }
        else
        {
        	destroyed = true;
        }
    }

    void onGameBuy()
    {
    	destroyMe();
    }

    void OnEnable()
    {
        if(Master.stats != null && Master.stats.progressionStats.unlockedGame)
        {
        	onGameAlreadyBought();
            return;
        }
        Master.caller.Listen("BoughtGame", onGameBuy);
        Master.caller.Listen("alreadyBought", onGameAlreadyBought);
    }

    void OnDisable()
    {
        Master.caller.CancelListen("BoughtGame", onGameBuy);
        Master.caller.CancelListen("alreadyBought", onGameAlreadyBought);
    }

    /// <summary>
    /// Listeners are cancelled again in case the object is destroyed while still subscribed.
    /// </summary>
    void OnDestroy()
    {
        Master.caller.CancelListen("BoughtGame", onGameBuy);
        Master.caller.CancelListen("alreadyBought", onGameAlreadyBought);
    }
}
