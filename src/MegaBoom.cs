using System.Collections.Generic;
using UnityEngine;

// An explosion from the pool (the Bomb power-up's "megaBoom"; StealingMegaBoom is the StealingCross's): its
// trigger colliders (layer attackCollision) are on from collide to unCollide, and each goat they reach gets, once,
// weakCollision with colIdentity (the collision protocol's answer to the goat's attackCollision). Back to its pool
// after a second and a half.
public class MegaBoom : MonoBehaviour, IPoolable
{
    public Puppet pup;
    public MainChar myMaster;
    public string colIdentity;

    List<MonoBehaviour> touched = new List<MonoBehaviour>();

    public virtual void init()
    {
        pup = GetComponent<Puppet>();
        colIdentity = "megaBoom";
        commonInit();
    }

    public void similiInit()
    {
        commonInit();
    }

    protected virtual void commonInit()
    {
        touched.Clear();
        unCollide();
        pup.WaitToDo(collide, 2, null, 0, true);
        pup.WaitToDo(unCollide, 6, null, 0, true);
        pup.WaitToDo(GetComponent<Pooled>().pool, 90, null, 0, true);
        AudioController.Play("bomb_explosion");
    }

    public void collide()
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = true;
        }
    }

    public void unCollide()
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = false;
        }
    }

    void attackCollision(CollisionInfo inf)
    {
        if (!inf.answering && !touched.Contains(inf.toucher))
        {
            touched.Add(inf.toucher);
            inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, colIdentity, true), SendMessageOptions.DontRequireReceiver);
        }
    }
}
