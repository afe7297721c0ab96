/*
 * A pooled bird returns to the pool either when its flight tween ends or when gameplay begins;
 * init caches components once, and similiInit re-listens after each reuse.
 */
using UnityEngine;
using Holoville.HOTween;
using tk2dRuntime.TileMap;
using Timer = EZTimer;

public class Birds_ui : MonoBehaviour
{
    

    #region VARIABLES

    Puppet pup;
    Pooled pool;
    
    #endregion


    public void init()
    {
        DontDestroyOnLoad(gameObject);

        pup = GetComponent<Puppet>();
        pool = GetComponent<Pooled>();

        similiInit();
    }

    public void similiInit()
    {
        GameMaster.caller.Listen("beginGameplay", poolMe);
    }
    public void poolMe()
    {
        GameMaster.caller.CancelListen("beginGameplay", poolMe);
        // Detached from the parallax layer before pooling.
        transform.parent = null;
        pool.pool();
    }
}
