/*
 * Each frame, reads axes and buttons from a MultiPlayerInterface on the same object, or from Unity
 * Input axes when there is none. Only changes reach the handler. Axes fire when nonzero and
 * different from the last frame, and buttons fire on the frame they go down. Events go to
 * ControllerPage.onInput, or, for axes only, out through SendMessage. The last* fields carry the
 * previous frame's state for this comparison.
 */
using UnityEngine;

public class ControllerInterface : MonoBehaviour {
	
	ControllerPage page;
	
	private int lastHorizontalAxis;
	private int lastVerticalAxis;
	
	private bool lastStartBP;
	private bool lastConfirmBP;
	private bool lastCancelBP;
	private MultiPlayerInterface mp;
	private bool lastYBP;

    private bool lastXBP;

    void Start()
    {
        page = gameObject.GetComponent<ControllerPage>();
        mp = gameObject.GetComponent<MultiPlayerInterface>();
    }

    void Update ()
	{
		int horizontalAxis;
		int verticalAxis;
		
		bool startBP;
		bool confirmBP;
		bool cancelBP;
        bool other1BP = false;
        bool other2BP = false;
        if (mp != null)
        {
            // Stick plus d-pad is scaled by 0.75 and rounded. A stick at 0.6 alone gives 0.45,
            // which rounds to 0. At 0.7 it gives 0.525, which rounds to 1.
            horizontalAxis = Mathf.RoundToInt((mp.GetAxis(ControllerAxis.LX) + mp.GetAxis(ControllerAxis.DPX)) * 0.75f);
            verticalAxis = Mathf.RoundToInt((mp.GetAxis(ControllerAxis.LY) + mp.GetAxis(ControllerAxis.DPY)) * 0.75f);
            startBP = mp.GetButton(ControllerButton.START) || mp.GetButton(ControllerButton.SELECT);
            confirmBP = mp.GetButton(ControllerButton.O);
            cancelBP = mp.GetButton(ControllerButton.A);
            other1BP = mp.GetButton(ControllerButton.Y);
            other2BP = mp.GetButton(ControllerButton.X);
        }
        else
        {
            horizontalAxis = Mathf.RoundToInt(Input.GetAxis("LX"));
            verticalAxis = Mathf.RoundToInt(Input.GetAxis("LY"));
            startBP = Input.GetButton("START");
            confirmBP = Input.GetButton("O");
            cancelBP = Input.GetButton("A");
            other1BP = Input.GetButton("Y");
            other2BP = Input.GetButton("X");
        }
		// Holding a direction fires once. Going straight from 1 to -1 fires again, because the
		// value changed.
		if (horizontalAxis != 0 && horizontalAxis != lastHorizontalAxis)
		{
			if (page)
			{
				page.onInput(InputType.Horizontal,horizontalAxis);
			}
			else
			{
				SendMessage("Horizontal",horizontalAxis,SendMessageOptions.DontRequireReceiver);
			}
		}
		if (verticalAxis != 0 && verticalAxis != lastVerticalAxis)
		{
			if(page)
			{
				// The page gets vertical input negated, while SendMessage receives it unchanged.
				page.onInput(InputType.Vertical,verticalAxis*-1);
			}
			else
			{
				SendMessage("Vertical",verticalAxis,SendMessageOptions.DontRequireReceiver);
			}
		}
		// Button presses are dropped when there is no ControllerPage.
		if (other1BP && lastYBP == false && page != null)
		{
			page.onInput(InputType.Other1,0);
		}
        if (other2BP && lastXBP == false && page != null)
        {
            page.onInput(InputType.Other2, 0);
        }
		if (startBP && lastStartBP == false && page != null)
		{
			page.onInput(InputType.Start,0);
		}
		if(confirmBP && lastConfirmBP == false && page != null)
		{
			page.onInput(InputType.Confirm,0);
		}
		if (cancelBP && lastCancelBP == false && page != null)
		{
			page.onInput(InputType.Cancel,0);
		}
		
		// Saves this frame's states for the next frame's edge tests.
		lastXBP = other2BP;
		lastYBP = other1BP;
		lastStartBP = startBP;
		lastStartBP = startBP;
		lastConfirmBP = confirmBP;
		lastCancelBP = cancelBP;
		lastHorizontalAxis = horizontalAxis;
		lastVerticalAxis = verticalAxis;
	}
}
