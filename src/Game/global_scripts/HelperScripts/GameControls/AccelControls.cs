/*
 * Reads device tilt with z dropped and zeroes readings under 0.05 magnitude. Each axis is then
 * multiplied by 14 times its own absolute value, keeping its sign, and clamped to ±1: x 0.2 gives
 * 0.56, and x 0.3 gives 1.26, clamped to 1.
 */
using UnityEngine;

public class AccelControls : MonoBehaviour
{
    public static Vector3 value
    {
        get {
            var a = Input.acceleration;
            a.z = 0f;
            if (a.magnitude < 0.05f)
            {
                a.Set(0, 0, 0);
            }
            else
            {
                a.x *= 14f * Mathf.Abs(a.x);
                a.y *= 14f * Mathf.Abs(a.y);
                a.x = Mathf.Clamp(a.x, -1, 1);
                a.y = Mathf.Clamp(a.y, -1, 1);
            }
            return a;
        }
    }
}
