using UnityEngine;

// A button that a ControllerPage can highlight and select: its FPI commands (scene data) are called
// with the element's UI when it is selected, highlighted and unhighlighted.
public class ControllerSelectable : MonoBehaviour
{
    public bool available = true;
    public string[] selectFunctions;
    public string[] highlightFunctions;
    public string[] unhighlightFunctions;

    public void select()
    {
        call(selectFunctions);
    }

    void onHighlight(bool instant)
    {
        call(highlightFunctions);
    }

    void onUnhighlight(bool instant)
    {
        call(unhighlightFunctions);
    }

    private void call(string[] functions)
    {
        if (functions == null)
        {
            return;
        }
        foreach (string f in functions)
        {
            UI.callFPI(f, GetComponent<UI>());
        }
    }
}
