using UnityEngine;

public class OneWayAreaSwitch : MonoBehaviour
{
    public void turnOn()
    {
    }

    public void reset()
    {
    }
}
