using System;
using UnityEngine;

// A settings slider (0..1): while highlighted, left/right on any pad moves it and calls its FPI command with it.
public class Slider : UI
{
    public float percent = 0.5f;
    public float speed = 0.02f;
    public string function;
    [NonSerialized]
    private bool highlighted;

    public void changeValue(float v, bool instant)
    {
        percent = Mathf.Clamp01(v);
    }

    void onHighlight(bool instant)
    {
        highlighted = true;
    }

    void onUnhighlight(bool instant)
    {
        highlighted = false;
    }

    void Update()
    {
        if (!highlighted || ControllerPage.inputBlocked)
        {
            return;
        }
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f || d < -0.6f)
        {
            changeValue(percent + (d > 0 ? speed : -speed), false);
            callFPI(function, this);
        }
    }
}
