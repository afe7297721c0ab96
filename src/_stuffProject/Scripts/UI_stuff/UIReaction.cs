using UnityEngine;

// Scene-set reaction of a UI element: onCalled when the element is shown (or hidden, reactOnHide);
// overrideBaseBehavior replaces the page's own activation/deactivation.
public class UIReaction : MonoBehaviour
{
    public bool overrideBaseBehavior;
    public bool reactOnHide;

    public virtual void onCalled(GameObject go, bool instant)
    {
    }
}
