using UnityEngine;

// The pointer over a goat of the join room that no one has joined with yet: it shows the pad's number
// ("pointer_" + graph), follows the goat, and goes back to its pool when the goat joins or leaves the screen.
public class PlayerPointer : MonoBehaviour, IPoolable
{
    Transform target;
    Vector3 offset;
    Puppet pup;

    public void init()
    {
        pup = GetComponent<Puppet>();
        similiInit();
    }

    public void similiInit()
    {
        pup.SetUpdate(follow, "follow");
    }

    public void init2(Transform t, int i)
    {
        target = t;
        offset = transform.position - t.position;
    }

    public void changeGraph(string g)
    {
        GetComponent<tk2dSprite>().SetSprite("pointer_" + g);
    }

    void follow()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }

    public void finishEffect()
    {
        pup.SetUpdate(null, "follow");
        target = null;
        GetComponent<Pooled>().pool();
    }
}
