/*
 * Touch button registered by its GameObject name in SurfaceControls.controls. A second object with
 * the same name makes Dictionary.Add throw. Update claims a touch that begins on this collider,
 * follows that finger, and sets the press flags that SurfaceControls reads.
 */
using UnityEngine;

public class SurfaceController : MonoBehaviour {
    internal bool justPressed;
    internal bool isPressed;
    internal bool justUnpressed;
    /// <summary>
    /// fingerId of the touch that owns this button, or -1 when none does.
    /// </summary>
    int finger = -1;

	void Awake () {
        SurfaceControls.controls.Add(name, this);
	}
	
    void Start()
    {

    }

    void onMouseDown()
    {
        justPressed = true;
    }

    void OnDestroy()
    {
        SurfaceControls.controls.Remove(name);
    }

    void onMouseDrag()
    {
        isPressed = true;
    }

    void onMouseUp()
    {
        isPressed = false;
        justUnpressed = true;
    }

	void Update ()
    {
        // The "just" flags last a single frame and are cleared before the touches are scanned.
        justPressed = justUnpressed = false;
        if (Input.touchCount > 0)
	    {
	        int l = Input.touchCount;
	        while (l-- > 0)
	        {
                var touche = Input.GetTouch(l);
                if (touche.phase == TouchPhase.Began)
                {
                    var ray = UI.Cam.ScreenPointToRay(touche.position);
                    RaycastHit hit;
                    // The ray comes from UI.Cam and is limited to 1000 units. break stops scanning
                    // once a finger is claimed.
                    if (collider && collider.Raycast(ray, out hit, 1000))
                    {
                        finger = touche.fingerId;
                        onMouseDown();
                        break;
                    }
                }
                else if (touche.phase == TouchPhase.Ended && touche.fingerId == finger) {
                    finger = -1;
                    onMouseUp();
                }
                else if (touche.fingerId == finger)
                {
                    onMouseDrag();
                }
	        }
	    }
	}
}
