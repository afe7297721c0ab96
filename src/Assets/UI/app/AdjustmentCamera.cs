using System;
using UnityEngine;

// Screen-fit (overscan) zoom of a camera. The first one (the UI camera's) is the instance and also
// zooms its associatedCam (the level camera). While adjusting, left/right on any pad changes the zoom.
public class AdjustmentCamera : MonoBehaviour
{
    public static AdjustmentCamera instance;
    public tk2dCamera associatedCam;
    private float adjustment = 1;
    private float min = 0.8f;
    private float max = 1.2f;
    private float speed = 0.005f;
    [NonSerialized]
    private bool adjusting;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void start(float f)
    {
        zoom(f);
        adjusting = true;
    }

    public void zoom(float f)
    {
        adjustment = Mathf.Clamp(f, min, max);
        if (associatedCam != null)
        {
            AdjustmentCamera other = associatedCam.GetComponent<AdjustmentCamera>();
            if (other != null && other != this)
            {
                other.zoom(adjustment);
            }
        }
    }

    public float confirm()
    {
        adjusting = false;
        return adjustment;
    }

    void Update()
    {
        if (!adjusting)
        {
            return;
        }
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f || d < -0.6f)
        {
            zoom(adjustment + (d > 0 ? speed : -speed));
        }
    }
}
