using UnityEngine;

// An effect that follows an object (a goat, an egg): its "mainUpdate" keeps it at diff from toFollow. init2 starts
// it where it was put, for range frames (none when range <= 0); finishEffect gives it back to its pool. It ends as
// well when what it follows is gone, and with the remains of a finished game (onFinishGame, on "destroyRemains").
public class FollowingEffect : MonoBehaviour, IPoolable
{
    public Puppet pup;
    public Transform toFollow;
    public Vector3 diff;
    public tk2dSprite spr;

    public void init()
    {
        if (pup == null)
        {
            pup = GetComponent<Puppet>();
        }
        if (spr == null)
        {
            spr = GetComponent<tk2dSprite>();
        }
        similiInit();
    }

    public void similiInit()
    {
        toFollow = null;
        pup.SetUpdate(follow, "mainUpdate");
    }

    public virtual void init2(Transform toFol, float range)
    {
        toFollow = toFol;
        diff = transform.position - toFol.position;
        GameMaster.caller.CancelListen("destroyRemains", onFinishGame);
        GameMaster.caller.Listen("destroyRemains", onFinishGame);
        if (range > 0)
        {
            pup.WaitToDo(finishEffect, (int)range, "finishEffect");
        }
    }

    void follow()
    {
        if ((object)toFollow == null)
        {
            return;
        }
        if (toFollow == null)
        {
            finishEffect();
            return;
        }
        transform.position = toFollow.position + diff;
    }

    public void finishEffect()
    {
        GameMaster.caller.CancelListen("destroyRemains", onFinishGame);
        toFollow = null;
        Pooled pool = GetComponent<Pooled>();
        if (pool != null)
        {
            pool.pool();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void onFinishGame()
    {
        finishEffect();
    }
}
