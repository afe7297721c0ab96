using UnityEngine;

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
    }
}
