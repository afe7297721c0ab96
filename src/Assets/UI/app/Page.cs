using System;
using UnityEngine;

// A page of the UI scene: a shown page is an active GameObject, a hidden one is deactivated (after
// hideFrames, or at once when instant; a receiver of "onHide" may set intercepted and send
// "onAnimComplete" when its own exit is over). Showing sends "onShow"(instant) to the page's
// components (ControllerPage, Timeline...), signals "show" on its caller and calls its FPI command. One
// page of a group is shown at a time (the "press start" prompts): showing it hides the others.
public class Page : UI
{
    public bool shown;
    public string group;
    public string onShowFunction;
    public string onHideFunction;
    public int hideFrames = 20;
    [NonSerialized]
    public Caller caller = new Caller();
    [NonSerialized]
    private int hideCount;

    public void show(bool instant, bool again)
    {
        if (shown && !again)
        {
            return;
        }
        shown = true;
        hideCount++;
        if (!string.IsNullOrEmpty(group))
        {
            foreach (Page other in getGroup(group))
            {
                if (other != this)
                {
                    other.hide(false);
                }
            }
        }
        intercepted = false;
        if (!overrides(false))
        {
            gameObject.SetActive(true);
        }
        if (gameObject.activeInHierarchy)
        {
            SendMessage("onShow", instant, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            react(false, instant);
        }
        caller.Call("show");
        callFPI(onShowFunction, this);
    }

    public void hide(bool instant)
    {
        if (!shown)
        {
            return;
        }
        shown = false;
        intercepted = false;
        int count = ++hideCount;
        if (gameObject.activeInHierarchy)
        {
            SendMessage("onHide", instant, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            react(true, instant);
        }
        caller.Call("hide");
        callFPI(onHideFunction, this);
        if (intercepted || overrides(true))
        {
            return;
        }
        if (instant || hideFrames <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            PuppetMaster.WaitToDo(delegate
            {
                if (!shown && count == hideCount && this != null)
                {
                    gameObject.SetActive(false);
                }
            }, hideFrames);
        }
    }

    void onAnimComplete()
    {
        if (!shown)
        {
            gameObject.SetActive(false);
        }
    }
}
