using UnityEngine;

// A fill gauge (0..1), e.g. the "hold B" meter: its x scale follows the value.
public class Meter : MonoBehaviour
{
    public float percent;

    public void update(float pct)
    {
        percent = Mathf.Clamp01(pct);
        Vector3 s = transform.localScale;
        s.x = percent;
        transform.localScale = s;
    }
}
