using UnityEngine;

public class SpinnerEmitter : MonoBehaviour
{
    public void stopEmit()
    {
    }
}
