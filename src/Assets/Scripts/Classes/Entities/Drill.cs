using UnityEngine;

public class Drill : MonoBehaviour
{
    public void activate()
    {
    }

    public void deactivate()
    {
    }

    public void getPooled()
    {
    }
}
