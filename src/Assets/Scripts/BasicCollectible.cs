using UnityEngine;

public class BasicCollectible : MonoBehaviour
{
    public string colIdentity;

    protected virtual void collect(MonoBehaviour toucher)
    {
    }
}
