using UnityEngine;

// Something a goat picks up by touching it: a goat's attack or collector trigger on it tells the goat
// "attackCollision" with this as toucher, and the goat's answer ("weakCollision") collects it (Orb answers it its own way).
public class BasicCollectible : MonoBehaviour
{
    public string colIdentity;

    protected virtual void collect(MonoBehaviour toucher)
    {
    }

    void weakCollision(CollisionInfo inf)
    {
        collect(inf.toucher);
    }

    void OnTriggerStay(Collider other)
    {
        int layer = other.gameObject.layer;
        if (layer != LayerMask.NameToLayer("attackCollision") && layer != LayerMask.NameToLayer("collectorCollision"))
        {
            return;
        }
        Rigidbody r = other.attachedRigidbody;
        if (r != null && r.GetComponent<MainChar>() != null)
        {
            r.SendMessage("attackCollision", new CollisionInfo(this, colIdentity), SendMessageOptions.DontRequireReceiver);
        }
    }
}
