using UnityEngine;

public class CurseSmoke : MonoBehaviour
{
    public Puppet pup;
    public Pooled pool;
    public MainChar myMaster;

    public virtual void init()
    {
        pup = GetComponent<Puppet>();
        pool = GetComponent<Pooled>();
    }

    public virtual void init2(Transform toFol, float range)
    {
    }

    protected virtual void LateUpdate()
    {
    }
}
