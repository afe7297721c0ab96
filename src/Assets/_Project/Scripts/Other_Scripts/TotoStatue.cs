using UnityEngine;

public class TotoStatue : MonoBehaviour
{
    public bool isCPU;

    public void activate(bool b)
    {
    }

    public void deactivate(bool b)
    {
    }
}
