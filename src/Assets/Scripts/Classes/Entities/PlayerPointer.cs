using UnityEngine;

public class PlayerPointer : MonoBehaviour
{
    public void init2(Transform t, int i)
    {
    }

    public void changeGraph(string g)
    {
    }

    public void finishEffect()
    {
    }
}
