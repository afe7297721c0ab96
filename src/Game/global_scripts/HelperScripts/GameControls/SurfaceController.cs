using UnityEngine;

public class SurfaceController : MonoBehaviour {
    internal bool justPressed;
    internal bool isPressed;
    internal bool justUnpressed;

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
                    if (collider && collider.Raycast(ray, out hit, 1000))
                    {
                        onMouseDown();
                        break;
                    }
                }
                else if (touche.phase == TouchPhase.Ended) {
                    onMouseUp();
                }
                else
                {
                    onMouseDrag();
                }
	        }
	    }
	}
}
