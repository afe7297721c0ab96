using UnityEngine;

// Sends pooled particles out of a turning point around the object (the reward star's sparkles) every few
// frames while it is emitting; stopEmit stops it until the object is enabled again.
public class SpinnerEmitter : MonoBehaviour
{
    public string particle;
    public int interval = 4;
    public float radius = 30;
    public float degreesPerFrame = 12;
    bool emitting;
    float angle;
    int wait;

    void OnEnable()
    {
        emitting = true;
        wait = 0;
    }

    void Update()
    {
        angle += degreesPerFrame;
        if (!emitting || string.IsNullOrEmpty(particle) || wait-- > 0)
        {
            return;
        }
        wait = interval;
        float a = angle * Mathf.Deg2Rad;
        Pooled.instantiate(particle, transform.position + new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * radius);
    }

    public void stopEmit()
    {
        emitting = false;
    }
}
