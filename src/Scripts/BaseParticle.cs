using UnityEngine;

public class BaseParticle : MonoBehaviour
{
    public static Camera particleCam;
    public Transform tran;
    public Transform qx;
    public Transform par;
    public float vX;
    public float vY;
    public float vR;

    public virtual void begin()
    {
    }

    public virtual bool update()
    {
        return false;
    }
}
