using UnityEngine;

public class MegaBoom : MonoBehaviour
{
    public Puppet pup;
    public MainChar myMaster;
    public string colIdentity;

    public virtual void init()
    {
        pup = GetComponent<Puppet>();
    }

    protected virtual void commonInit()
    {
    }

    public void collide()
    {
    }

    public void unCollide()
    {
    }
}
