using UnityEngine;

// A smoke that hangs on a goat (SwapGhostSmoke is the ghost's trap): init2 puts it on toFol and keeps it there
// each frame after the goats moved; it goes back to its pool after range frames (none when range <= 0).
public class CurseSmoke : MonoBehaviour, IPoolable
{
    public Puppet pup;
    public Pooled pool;
    public MainChar myMaster;

    protected Transform toFollow;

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
}
