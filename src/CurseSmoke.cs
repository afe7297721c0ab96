using System.Collections.Generic;
using UnityEngine;

// A smoke that hangs on a goat (SwapGhostSmoke is the ghost's trap, laid by a ghost's slash): init2 puts it on
// toFol and keeps it there each frame after the goats moved; it goes back to its pool after range frames (none when
// range <= 0). Its trigger (layer attackCollision) is in the collision protocol: each body it touches is handed
// once to its enterCollision (ICollidable).
public class CurseSmoke : MonoBehaviour, IPoolable
{
    public Puppet pup;
    public Pooled pool;
    public MainChar myMaster;

    protected Transform toFollow;

    List<MonoBehaviour> touched = new List<MonoBehaviour>();

    // a ghost's trap where it slashes
    public static void lay(MainChar ghost)
    {
        CurseSmoke smoke = Pooled.instantiate("swapGhostSmoke").GetComponent<CurseSmoke>();
        smoke.myMaster = ghost;
        smoke.transform.position = ghost.transform.position;
        smoke.init2(ghost.transform, 0);
    }

    public virtual void init()
    {
        pup = GetComponent<Puppet>();
        pool = GetComponent<Pooled>();
    }

    public void similiInit()
    {
    }

    public virtual void init2(Transform toFol, float range)
    {
        touched.Clear();
        toFollow = toFol;
        LateUpdate();
        if (range > 0)
        {
            pup.WaitToDo(pool.pool, (int)range, "curseEnd");
        }
    }

    protected virtual void LateUpdate()
    {
        if (toFollow != null)
        {
            Vector3 pos = toFollow.position;
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }

    void attackCollision(CollisionInfo inf)
    {
        ICollidable me = this as ICollidable;
        if (me != null && !inf.answering && !touched.Contains(inf.toucher))
        {
            touched.Add(inf.toucher);
            me.enterCollision(inf.toucher.gameObject, "weakCollision", collider.bounds);
        }
    }
}
