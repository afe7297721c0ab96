using UnityEngine;

// A thing without a physics body (lava, a gem, an aura): update() moves it by vX, vY (pixels a frame). A goat's
// collector trigger on it tells it "collectibleCollision" with that goat as toucher (the goat its ColliderContainer
// stands for, as a bubble's does for the goat inside).
public class BasicSimpleEntity : MonoBehaviour
{
    public Puppet pup;
    public Transform myTrans;
    public float vX;
    public float vY;
    public string colIdentity;

    public virtual void init()
    {
        pup = GetComponent<Puppet>();
        myTrans = transform;
        pup.SetUpdate(update, "mainUpdate");
    }

    public virtual void update()
    {
        if (vX != 0 || vY != 0)
        {
            myTrans.position += new Vector3(vX, vY, 0);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("collectorCollision"))
        {
            return;
        }
        ColliderContainer cc = other.GetComponent<ColliderContainer>();
        MainChar m = cc != null ? cc.mediator : null;
        if (m == null && other.attachedRigidbody != null)
        {
            m = other.attachedRigidbody.GetComponent<MainChar>();
        }
        if (m != null)
        {
            SendMessage("collectibleCollision", new CollisionInfo(m, m.colIdentity), SendMessageOptions.DontRequireReceiver);
        }
    }
}
