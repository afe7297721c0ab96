using UnityEngine;

public class FollowingEffect : MonoBehaviour, IPoolable
{
    public Puppet pup;
    public Transform toFollow;
    public Vector3 diff;
    public tk2dSprite spr;

    public void init()
    {
        pup = GetComponent<Puppet>();
        spr = GetComponent<tk2dSprite>();
    }

    public void similiInit()
    {
    }

    public virtual void init2(Transform toFol, float range)
    {
        toFollow = toFol;
        diff = transform.position - toFol.position;
    }

    public void finishEffect()
    {
        pup.Pool();
    }

    public void onFinishGame()
    {
    }
}
