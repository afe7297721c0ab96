using System.Reflection;
using UnityEngine;

// A line of a match rules page: the int rule of FPI.sessionStats that it shows, named by stat (scene data).
// A line that steps (min < max) moves its rule one step per push of left/right on any pad while the page's
// ControllerSelectable highlights it; the other lines show a rule that FPI's checkDir* commands move.
// isAtDefault tells the settings button whether the rule is still the one a new game starts with.
public class SettingsItem : UI
{
    public string stat;
    public int defaultValue;
    public int min;
    public int max;
    private bool _available = true;
    private bool highlighted;
    private int lastPush;

    public int value
    {
        get
        {
            FieldInfo f = statField();
            return f == null ? defaultValue : (int)f.GetValue(FPI.sessionStats);
        }
    }

    public bool available
    {
        get
        {
            return _available;
        }
        set
        {
            _available = value;
            ControllerSelectable cs = GetComponent<ControllerSelectable>();
            if (cs != null)
            {
                cs.available = value;
            }
        }
    }

    public void set(int v)
    {
        FieldInfo f = statField();
        if (f != null)
        {
            f.SetValue(FPI.sessionStats, min < max ? Mathf.Clamp(v, min, max) : v);
        }
    }

    public bool isAtDefault()
    {
        return value == defaultValue;
    }

    private FieldInfo statField()
    {
        return string.IsNullOrEmpty(stat) || FPI.sessionStats == null ? null : typeof(SessionStats).GetField(stat);
    }

    void onHighlight(bool instant)
    {
        highlighted = true;
        lastPush = 0;
    }

    void onUnhighlight(bool instant)
    {
        highlighted = false;
    }

    void Update()
    {
        if (!highlighted || min >= max || ControllerPage.inputBlocked)
        {
            return;
        }
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        int push = d > 0.6f ? 1 : (d < -0.6f ? -1 : 0);
        if (push != 0 && lastPush == 0 && value + push >= min && value + push <= max)
        {
            set(value + push);
            AudioController.Play("Jump");
        }
        lastPush = push;
    }
}
