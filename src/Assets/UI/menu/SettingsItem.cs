using UnityEngine;

// A line of a settings page: its value and default, and whether the pad can reach it.
public class SettingsItem : UI
{
    public int value;
    public int defaultValue;
    private bool _available = true;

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
        value = v;
    }

    public bool isAtDefault()
    {
        return value == defaultValue;
    }
}
