using UnityEngine;

public class FollowingEffect : MonoBehaviour
{
    public Puppet pup;
    public Transform toFollow;
    public Vector3 diff;
    public tk2dSprite spr;

    public virtual void init2(Transform toFol, float range)
    {
        toFollow = toFol;
        diff = transform.position - toFol.position;
    }

    public void finishEffect()
    {
    }

    public void onFinishGame()
    {
    }
}
