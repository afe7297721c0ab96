/*
 * Static lookup of touch buttons by name. An unregistered name makes the dictionary indexer throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public class SurfaceControls
{
    internal static Dictionary<string, SurfaceController> controls = new Dictionary<string, SurfaceController>();

    public static bool GetButtonDown(string name)
    {
        return controls[name].justPressed;
    }

    public static bool GetButton(string name)
    {
        return controls[name].isPressed;
    }

    public static bool GetButtonUp(string name)
    {
        return controls[name].justUnpressed;
    }
}
