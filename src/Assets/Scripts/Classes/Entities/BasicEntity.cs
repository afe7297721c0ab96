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
