using UnityEngine;

// A moving piece of scenery: it goes from where it was put by travel and back, once every period seconds (eased),
// and at the far end tells its caller endSignal (a Shatterer on it listens to "shatter..."). MovingElementSyncher
// sets the time of all of a level's elements (moveTo) so that they move together.
public class MovingElement : MonoBehaviour
{
    public Caller caller = new Caller();
    public Vector3 travel;
    public float period = 6;
    public string endSignal;
    public float time;
    Vector3 origin;

    void Start()
    {
        origin = transform.position;
        GetComponent<Puppet>().SetUpdate(step, "mainUpdate");
    }

    public void moveTo(float t)
    {
        time = t;
    }

    void step()
    {
        float half = period / 2;
        bool before = time % period < half;
        time += Time.fixedDeltaTime;
        transform.position = origin + travel * (0.5f - 0.5f * Mathf.Cos(time * Mathf.PI / half));
        if (before && time % period >= half && !string.IsNullOrEmpty(endSignal))
        {
            caller.Call(endSignal);
        }
    }
}
