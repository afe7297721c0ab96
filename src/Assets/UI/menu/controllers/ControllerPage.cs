/*
 * Lets a controller move a highlight between the ControllerSelectable buttons of one menu page and
 * run commands. Pages join a shared static list when shown; showing a page disables the others on
 * the same selectionLayer, and hiding one re-enables the latest page on that layer. onInput either
 * moves the selection through selectNearest or runs the command mapped to the input, which
 * activates the selected button or calls a public FPI method by name, and then forwards the input
 * as a message.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerPage : MonoBehaviour {

    ControllerSelectable[] myButtons;
	public ControllerSelectable defaultButton;
    [System.NonSerialized]
    public ControllerSelectable selectedButton;
    [SerializeField]
	InputType navigation = InputType.None;
    public int selectionLayer = 0;
    Dictionary<InputType, string> commands = new Dictionary<InputType, string>();
    [SerializeField]
    List<InputType> commandTriggers;
    [SerializeField]
	List<string> commandFunctions;
	FPI fpi;
	bool isEnabled;
    UI uiElem;
    public static List<ControllerPage> currentControllerPages = new List<ControllerPage>();
	public int nextTresholdTime = 10;
	bool inTreshold = false;
	// Use this for initialization
	void Start () {
		
        // Buttons whose nearest ControllerPage ancestor is a nested page belong to that page and
        // are removed below.
        List<ControllerSelectable> tmpList = new List<ControllerSelectable>(this.GetComponentsInChildren<ControllerSelectable>());
        List<ControllerSelectable> tmpList2 = new List<ControllerSelectable>();
        uiElem = GetComponent<UI>();
        foreach (ControllerSelectable tmp in tmpList) {
            if (!ImHisParent(tmp)) {
                tmpList2.Add(tmp);
            }
        }
        foreach (ControllerSelectable tmp in tmpList2) {
            tmpList.Remove(tmp);
        }
        fpi = FPI.instance;
		// Triggers and functions pair by index; for a repeated trigger the first function is kept.
		for(int i=0;i<commandFunctions.Count;i++){
			if(!commands.ContainsKey(commandTriggers[i])){
				commands.Add(commandTriggers[i],commandFunctions[i]);
			}
		
		}
		myButtons = tmpList.ToArray();
	}
	
	void onShow () {
		// Input is ignored until unTreshold runs nextTresholdTime later under ActiveState.Generic.
		inTreshold = true;
		selectDefault();
		PuppetMaster.WaitToDo(this.unTreshold,nextTresholdTime,ActiveState.Generic);

        // A page on layer -1 disables every open page.
        if (currentControllerPages.Count > 0) {
            foreach (ControllerPage cp in currentControllerPages) {
                if (cp.selectionLayer == selectionLayer || selectionLayer == -1) {
                    cp.disable();
                }
            }
        }
		enable();
        currentControllerPages.Add(this);
    }

	void unTreshold(){
	
		inTreshold = false;
	}

    void selectDefault() {
        if (selectedButton != null) {
            selectedButton.SendMessage("onUnhighlight",true,SendMessageOptions.DontRequireReceiver);
        }
        if (defaultButton != null) {
            selectedButton = defaultButton;
            checkIfSelectedButtonIsAvailable();
        }
        if (selectedButton != null) {
            selectedButton.SendMessage("onHighlight",true,SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// If the default button is unavailable, searches from it right (or down) first, then the other
    /// way; when both fail the unavailable button stays selected.
    /// </summary>
    public void checkIfSelectedButtonIsAvailable() {
        if (!selectedButton.available) {
            ControllerSelectable old = selectedButton;
            if (navigation == InputType.Horizontal || navigation == InputType.None) {
                selectedButton = selectNearest(InputType.Horizontal, defaultButton, 1);
                if (old == selectedButton) {
                    selectedButton = selectNearest(InputType.Horizontal, defaultButton, -1);
                }
            } else {
                selectedButton = selectNearest(InputType.Vertical, defaultButton, 1);
                if (old == selectedButton) {
                    selectedButton = selectNearest(InputType.Vertical, defaultButton, -1);
                }
            }
        }
    }
    private bool ImHisParent(ControllerSelectable btn) {
        Transform tr = btn.transform;
        // Ends because every button was collected under this page, so this transform is reached at
        // the latest.
        while (tr.GetComponent<ControllerPage>() == null) {
            tr = tr.parent;
        }
        return tr == this.transform;
    }
	public void disable()
	{
		isEnabled = false;

	}
	public void enable()
	{
		isEnabled = true;

	}
	public static bool inputBlocked = false;
	public void onInput(InputType type,int inputPolar)
	{
        if (inputBlocked)
            return;
		// isEnabled is false on pages covered by another on their layer; inTreshold is true during
		// the delay after showing.
		if (isEnabled && !inTreshold)
		{

			if(selectedButton!=null)
            {
                // With navigation None both axes move the selection; navigation input returns here
                // and reaches no command while a button is selected.
                if (navigation == type || (navigation == InputType.None && (type == InputType.Horizontal || type == InputType.Vertical)))
                {//could be put in fpi
                    if (inputPolar != 0)
                    {
                        ControllerSelectable oldSelectedButton = selectedButton;
						selectedButton = selectNearest(type,selectedButton,inputPolar);

                        // selectNearest has already highlighted the new button; the old one is
                        // unhighlighted only when the selection changed.
                        if (selectedButton != oldSelectedButton)
							oldSelectedButton.SendMessage("onUnhighlight",false,SendMessageOptions.DontRequireReceiver);
                    }
                    return;
				}
			}
            string cmd;
			if(commands.TryGetValue(type, out cmd)){

                // "activateSelected" is the one command handled here.
                if (cmd == "activateSelected") {
                    if (selectedButton != null) {
                        selectedButton.select();
                    }
                } else {
					// Any other command must name a public FPI method that takes the UI component.
					fpi.GetType().GetMethod(cmd).Invoke(fpi,new object[]{uiElem});
                }
			}
            // Navigation inputs are sent with their polarity as argument, other inputs without
            // one, and Start is not forwarded.
            if (navigation == type || (navigation == InputType.None && (type == InputType.Horizontal || type == InputType.Vertical )))
            {//could be put in fpi
                SendMessage(type.ToString(),inputPolar, SendMessageOptions.DontRequireReceiver);
            }
            else {
				if(type.ToString() != "Start"){
					SendMessage(type.ToString(), SendMessageOptions.DontRequireReceiver);
				}				
            }
		}

	}
	[SerializeField]
	bool horizontalPriority;

	/// <summary>
	/// FindAll runs the check with nearestX and nearestY updated after each accepted button, so a
	/// button passes only within 20 units of the best distance so far, and the last passing one in
	/// array order is chosen. From x 0 moving right with buttons at 90 then 100: 90 passes (best
	/// 90), 100 passes since 90 + 20 &gt;= 100, so 100 is chosen.
	/// </summary>
	private ControllerSelectable selectNearest(InputType inputType,ControllerSelectable selectedButton,int inputPolar)
	{
		float nearestX = 100000;
		float nearestY = 100000;
		ControllerSelectable[] tmp = myButtons;
		Vector3 selectedPosition = selectedButton.transform.position;
		if (inputType == InputType.Horizontal || inputType == InputType.Shoulders)
		{
			//get good buttons
			tmp = System.Array.FindAll(myButtons,element=>checkIfisGoodButtonHorizontal(element,selectedPosition,inputPolar,nearestX,out nearestX, nearestY, out nearestY));
			
			// With nothing in that direction the current button stays selected.
			if(tmp.Length==0)
			{
				checkForLoop();
				return selectedButton;
			}
			selectedButton = tmp[tmp.Length-1];
			selectedButton.SendMessage("onHighlight",false,SendMessageOptions.DontRequireReceiver);

		}
		else
		{
			//get good buttons
			tmp = System.Array.FindAll(myButtons,element=>checkIfisGoodButtonVertical(element,selectedPosition,inputPolar,nearestX,out nearestX, nearestY, out nearestY));
			if(tmp.Length==0)
			{
				checkForLoop();
				return selectedButton;
			}
			
			selectedButton = tmp[tmp.Length-1];
			selectedButton.SendMessage("onHighlight",false,SendMessageOptions.DontRequireReceiver);
		}
		return selectedButton;
	}

	private void checkForLoop()
	{
	
	}
	private bool checkIfisGoodButtonHorizontal(ControllerSelectable obj, Vector3 pos, int polar, float prox, out float proximity, float proxY,  out float proximityY)
	{

        if (!obj.enabled || !obj.available) {
            proximity = prox;
            proximityY = proxY;
            return false;
        }

		float difference = obj.transform.position.x - pos.x;

        float _MyAbs = Mathf.Abs(difference);

        // Only buttons more than 20 units away on the pressed side count.
        if (_MyAbs > 20 && (difference > 0) == polar > 0)
        {
			if(prox+20<_MyAbs){ proximity = prox; proximityY = proxY; return false; }
			float differenceY = obj.transform.position.y - pos.y;
			float _MyAbsY = Mathf.Abs(differenceY);

			// Buttons more than 30 units apart vertically are rejected unless horizontalPriority
			// is set.
			if(proxY+20<_MyAbsY || (_MyAbsY >30 && !horizontalPriority)){ proximity = prox; proximityY = proxY; return false; }
            proximity = _MyAbs;
            proximityY = _MyAbsY;
			return true;
        }
		proximity = prox; 
        proximityY = proxY;
		return false;
	}private bool checkIfisGoodButtonVertical(ControllerSelectable obj, Vector3 pos, int polar, float prox, out float proximity, float proxY,  out float proximityY){

        if (!obj.enabled || !obj.available)
        {
            proximity = prox;
            proximityY = proxY;
            return false;
        }

		float difference = obj.transform.position.y - pos.y;
        float _MyAbs = Mathf.Abs(difference);
        if (_MyAbs > 20 && (difference > 0) == polar > 0)
        {
			// Vertical moves put no limit on the x offset; only the y distance is compared with
			// the best so far.
			if(proxY+20<_MyAbs){ proximity = prox; proximityY = proxY; return false; }
			float differenceX = obj.transform.position.x - pos.x;
			float _MyAbsX = Mathf.Abs(differenceX);
            proximity = _MyAbsX;
			proximityY = _MyAbs;

            return true;
        }
		proximity = prox;
		proximityY = proxY;
		return false;
	}

	void onHide(){
		if(selectedButton!=null){
			selectedButton.SendMessage("onUnhighlight", true, SendMessageOptions.DontRequireReceiver);
		}
		disable();
		currentControllerPages.Remove(this);
		int j = currentControllerPages.Count;
		// Searches from the newest page, so the page shown most recently on the layer regains
		// input, and only that one is enabled.
		while (j-->0) {
			ControllerPage cp = currentControllerPages[j];
			if(cp.selectionLayer == selectionLayer || selectionLayer == -1){
				cp.enable();
				return;
			}
		}
	}
}
