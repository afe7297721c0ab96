/*
 * A 3D ring holds one item per level and rotates about Y to bring the selected level to the front.
 * Start spreads the items evenly on a circle of radius span, strips a "1P" suffix into a "1Player"
 * variant, and records each angle. SelectNew wraps the index, then tweens the rotation and scales;
 * canTurn blocks onControl until a tween or the timer releases it.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Caroussel : MonoBehaviour
{
	#region Variables
	[SerializeField]
	private float span = 100f;
	private CarousselItem[] items;
	
	[SerializeField]
	private GameObject originalSymbol;
	private Puppet pup;
	
	private int curSelect;
	/// <summary>
	/// Static, so other code can read the front item without a reference to the ring.
	/// </summary>
	public static CarousselItem currentlySelected;
	
	private bool canTurn = true;
	#endregion
	
	
	// Use this for initialization
	void Start () {
		items = new CarousselItem[FPI.levels.Length];
		int i = -1;
		float a = 0;
		// Angle step between items; 8 levels give 45°.
		float b = (Mathf.PI*2f)/(items.Length);
		while((++i) < items.Length){
			GameObject obj = Instantiate(originalSymbol) as GameObject;
			obj.transform.parent = this.transform;
			// Item 0 sits at (0, 0, span); each later item is placed at a more negative angle.
			obj.transform.localPosition = new Vector3(Mathf.Sin(a)*span, 0, Mathf.Cos(a)*span);
			obj.transform.rotation = Quaternion.Euler(new Vector3());
			
			CarousselItem item = obj.GetComponent<CarousselItem>();
			items[i] = item;
			
			//Setup Item
			string systemName = FPI.levels[i].systemName;
			// A name such as "forest1P" becomes "forest" with variant "1Player".
			int id = systemName.LastIndexOf("1P");
			if(id != -1){
				systemName = systemName.Substring(0, id);
				item.variant = "1Player";
			}
			item.ang = a*180/Mathf.PI;				
			item.levelName = systemName;

			a -= b;
		}
		
		pup = GetComponent<Puppet>();
		SelectNew(0, true);
	}

    public void onControl(int dir)
    {
        if(canTurn)
            SelectNew(curSelect + dir);
    }

    /// <summary>
    /// Index -1 wraps to the last item and Length wraps to 0. The target Y rotation is 180 - ang,
    /// so with 8 items, item 2 (ang -90) is brought to 270.
    /// </summary>
    void SelectNew(int sel, bool inst = false)
	{
        Master.caller.Call("switchLevel");
		if (sel < 0)
        {
            transform.Rotate(new Vector3(0,0,-360));
			sel = items.Length-1;
        }
		else if (sel >= items.Length)
        {
            transform.Rotate(new Vector3(0, 0, 360));
			sel = 0;
		}

        CarousselItem old = currentlySelected;
        curSelect = sel;
        currentlySelected = items[curSelect];

        Vector3 oldR = Quaternion.ToEulerAngles(transform.localRotation);
        Quaternion r = Quaternion.Euler(new Vector3(0, -items[sel].ang+180, 0));
        if (!inst)
        {
            // All three tweens and the 18-step timer call confirmSelect, so whichever finishes
            // first re-enables input.
            pup.Tween(transform, 0.8f, new TweenParms().Prop("localRotation", r).Ease(EaseType.EaseOutQuad).OnUpdate(updateRotate).OnComplete(confirmSelect), "rotate");
            if (old != null)
            {
                pup.Tween(old.transform, .8f, new TweenParms().Prop("localScale", new Vector3(.7f,.7f,1)).Ease(EaseType.EaseOutQuad).OnComplete(confirmSelect), "scaleDown");
            }
            pup.Tween(currentlySelected.transform, .8f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuad).OnComplete(confirmSelect), "scaleUp");
            pup.WaitToDo(confirmSelect, 18);
            canTurn = false;
        }
        else
        {
            // Instant path: snaps rotation and scales with no animation and leaves input enabled.
            this.transform.localRotation = r;
            updateRotate();
            canTurn = true;
            foreach (CarousselItem item in items)
            {
                item.transform.localScale = new Vector3(.7f, .7f, 1);
            }
            currentlySelected.transform.localScale = new Vector3(1, 1, 1);
        }
    }
	
	void confirmSelect()
	{
		canTurn = true;
	}
	
    /// <summary>
    /// Resets each item's world rotation on every tween frame so items keep facing forward while
    /// the ring turns.
    /// </summary>
    void updateRotate()
    {
        foreach (CarousselItem i in items)
        {
            i.transform.rotation = Quaternion.Euler(new Vector3());
        }
    }
}
