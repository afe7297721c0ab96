using UnityEngine;

// Holds a level's moving scenery (MovingElement children) in step: moveTo(t) puts each at time t (seconds) of its cycle.
public class MovingElementSyncher : MonoBehaviour
{
    public void moveTo(float f)
    {
        foreach (MovingElement e in GetComponentsInChildren<MovingElement>())
        {
            e.moveTo(f);
        }
    }
}
