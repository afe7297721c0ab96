using UnityEngine;

// The Tomb power-up's drill on the goat's head (MainChar.beginDrill puts it there each frame): shown while the
// goat may dash through walls (activate), hidden while it carries the goat (deactivate), back to its pool at the
// end of the power-up.
public class Drill : MonoBehaviour
{
    public bool active;

    public void activate()
    {
        active = true;
        renderer.enabled = true;
    }

    public void deactivate()
    {
        active = false;
        renderer.enabled = false;
    }

    public void getPooled()
    {
        deactivate();
        GetComponent<Pooled>().pool();
    }
}
