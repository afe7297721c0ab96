using UnityEngine;

public class MovingElementSyncher : MonoBehaviour
{
    public void moveTo(float f)
    {
    }
}
