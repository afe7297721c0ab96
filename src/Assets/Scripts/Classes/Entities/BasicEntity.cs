using UnityEngine;

public class BasicEntity : MonoBehaviour
{
    public Puppet pup;
    public Rigidbody rig;
    public float vX;
    public float vY;
    public string colIdentity;

    public void init()
    {
        pup = GetComponent<Puppet>();
        rig = rigidbody;
        pup.SetUpdate(update, "mainUpdate");
    }

    public virtual void update()
    {
    }

    // The collision protocol: a trigger on the "attackCollision" layer that touches this entity tells its owner
    // "attackCollision" with this entity as toucher (see PlatformingEntity).
    void OnTriggerStay(Collider other)
    {
        Rigidbody r = other.attachedRigidbody;
        GameObject owner = r != null ? r.gameObject : other.gameObject;
        if (other.gameObject.layer == LayerMask.NameToLayer("attackCollision") && owner != gameObject)
        {
            owner.SendMessage("attackCollision", new CollisionInfo(this, colIdentity), SendMessageOptions.DontRequireReceiver);
        }
    }

    public Collider getCollider(string type)
    {
        Collider[] cols = GetComponentsInChildren<Collider>();
        int lay = LayerMask.NameToLayer(type);
        foreach (Collider c in cols)
        {
            if (c.gameObject.layer == lay)
                return c;
        }
        return null;
    }
}
