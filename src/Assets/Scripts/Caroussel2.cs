/*
 * A horizontal level selector keeps five reusable item slots across seven fixed x positions.
 * Moving left or right shifts every slot by one position; an item pushed past ±1900 is recycled to
 * the far end and shown the level two steps away. The static currentlySelected indexes
 * FPI.levelsShown, and the matching LevelInfo is mirrored into FPI.currentInfo. chooseRandom and
 * putRandom set the level for the random entry.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class Caroussel2 : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Positions 1 to 5 hold the slots at rest; 0 and 6 are the off-screen ends used while sliding.
	/// </summary>
	public static float[] positions = new float[]{-2075,-1750,-925,0,925,1750,2075};
	private Transform[] items;
	
	[SerializeField]
	private GameObject originalSymbol;
	private Puppet pup;
	
	private int curSelect;
	public static int currentlySelected;
	
	public static LevelInfo _currentlySelectedLevel;
    /// <summary>
    /// Setting logs value.systemName, so a null value throws here.
    /// </summary>
    public static LevelInfo currentlySelectedLevel
    {
        get { return _currentlySelectedLevel; }
        set
        {
            _currentlySelectedLevel = value;
            Debug.Log("set "+ value.systemName);
        }
    }
	
	private float totalDist;
	
	private bool canTurn = true;
	
    private int direction;

    private int loopPosition = 1900;
	#endregion
	
	
	// Use this for initialization
	void Start () {
        instance = this;
        Master.caller.Listen("flashMyAwesomeSelectedThumb", onFlash);
        Master.caller.Listen("levelGoLeft", onLeft);
        Master.caller.Listen("levelGoRight", onRight);
        // 2075 - (-2075) = 4150.
        totalDist = positions[positions.Length-1]-positions[0];
		// Item i is placed at positions[i+1], so item 2 sits at x 0 in the center.
		int i = 5;
        items = new Transform[i];
		while(i-- > 0){
			GameObject obj = Instantiate(originalSymbol) as GameObject;
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3(positions[i+1],0,0);
			
			CarousselItem item = obj.GetComponent<CarousselItem>();
			items[i] = item.transform;
		}
		
		pup = GetComponent<Puppet>();
	}

    public static Caroussel2 instance;
    public static string lastSelected;
	
	private void onFlash(){
		items[2].GetComponent<CarousselItem>().flashMyThumb();
    }

    /// <summary>
    /// direction -1 makes SelectNew(current + 1); input reopens after a 12-step timer, independent
    /// of the slide.
    /// </summary>
    private void onRight()
    {
        if (!canTurn)
        {
            return;
        }
		
        canTurn = false;
        pup.WaitToDo(() => canTurn = true, 12);
        direction = -1;
		SelectNew(currentlySelected - direction);
        CarousselComplement.inst.select(FPI.currentInfo, true);
    }
    /// <summary>
    /// Linear search by systemName; returns null when no level matches.
    /// </summary>
    public static LevelInfo inf(string levelName)
    {
        LevelInfo[] levels = FPI.levels;
        int n = levels.Length;
        while (n-- > 0)
        {
            if (levels[n].systemName == levelName)
            {
                return levels[n];
            }
        }
        return null;
    }
    
    public void updateAll()
    {
        int i = items.Length;
        while (i-- > 0)
        {
            items[i].GetComponent<CarousselItem>().update(-10);
        }
    }

    private void onLeft()
	{
        if (!canTurn)
        {
            return;
        }
		
        canTurn = false;
        pup.WaitToDo(() => canTurn = true, 12);
        direction = 1;
		SelectNew(currentlySelected - direction);
        CarousselComplement.inst.select(FPI.currentInfo, false);
	}
	
    /// <summary>
    /// cen = (5+1)×0.5 - 1 = 2. In the instant case, item k shows level sel + k - 2, wrapped.
    /// Otherwise the center shrinks and item cen - direction grows (item 3 when moving right), and
    /// item k moves to position k+1+direction: k when moving right, k+2 when moving left.
    /// </summary>
    public void SelectNew(int sel, bool inst = false)
    { 
		int itmLen = items.Length;
		int cen = (int)((itmLen+1)*.5f) -1;
		
        sel = calmpItm(sel);

        currentlySelected = sel;
        FPI.currentInfo = currentlySelectedLevel = inf(FPI.levelsShown[sel]);
        Debug.Log("selectNew " + currentlySelectedLevel);
        if (inst)
        {
            while (itmLen-- > 0)
            {
                int s = 0;
                s = calmpItm(sel + itmLen - cen);
                items[itmLen].GetComponent<CarousselItem>().update(s);
                items[itmLen].localScale = new Vector3(.5f, .5f, 1);
            }
            items[cen].localScale = new Vector3(1, 1, 1);
            direction = 0;
		}
		else
		{
			//Update all
            AudioController.Play("level_select");
			int toBigger = cen-direction;
			items[cen].GetComponent<CarousselItem>().sizeDown();
			items[toBigger].GetComponent<CarousselItem>().sizeUp();
			
			
			while(itmLen-- > 0){
				items[itmLen].GetComponent<CarousselItem>().goTo(itmLen+1+direction);
			}
		}
	}
	
	/// <summary>
	/// Wraps by one length only, which covers the ±2 offsets used here; with 6 levels, -1 becomes 5
	/// and 7 becomes 1.
	/// </summary>
	private int calmpItm(int itm){
        if (itm < 0)
        {
                itm += FPI.levelsShown.Length;
        }
        else if (itm >= FPI.levelsShown.Length)
        {
                itm -= FPI.levelsShown.Length;
        }

        return itm;
	}
    // Update is called once per frame
    void Update()
    {
        Transform outside;
        if (isOutside(out outside))
        {
            onItemOutside(outside);
        }
    }

    /// <summary>
    /// Moving left (direction &gt; 0) sends the item to slot 1 at positions[0]; moving right sends
    /// it to slot 5 at positions[6]. It then shows level currentlySelected - 2×direction, and the
    /// array is rotated so array order matches x order again.
    /// </summary>
    protected virtual void onItemOutside(Transform trans)
    {
        trans.GetComponent<CarousselItem>().reset(direction > 0 ? 1 : items.Length, direction > 0 ? positions[0] : positions[positions.Length - 1]);
        trans.GetComponent<CarousselItem>().update(calmpItm(currentlySelected - (direction * 2)));
        if (direction < 0)
        {
            Transform[] newA = new Transform[items.Length];
            Array.Copy(items, 1, newA, 0, items.Length - 1);
            newA[items.Length - 1] = trans;
            items = newA;
        }
        else
        {
            Transform[] newA = new Transform[items.Length];
            Array.Copy(items, 0, newA, 1, items.Length - 1);
            newA[0] = trans;
            items = newA;
        }
    }

    /// <summary>
    /// Only the leading-edge item can leave; with direction 0 nothing is checked.
    /// </summary>
    private bool isOutside(out Transform item)
    {
        if (direction < 0)
        {
            item = items[0];
            return item.localPosition.x < -loopPosition;
        }
        else if (direction > 0)
        {
            item = items[items.Length - 1];
            return item.localPosition.x > loopPosition;
        }
        item = null;
        return false;
    }

    void onShow(bool instant)
    {
        int i = items.Length;
        while (i-- > 0)
        {
            // Delay grows with distance from the center: 0.6 for the center item and 1.0 for the
            // edges.
            items[i].GetComponent<CarousselItem>().goDown(instant, (Mathf.Abs(i - 2) * 0.2f) + 0.6f);
        }
    }

    void onHide(bool instant)
    {
        if (!instant)
        {
            GetComponent<UI>().intercepted = true;
            int i = items.Length;
            while (i-- > 0)
            {
                // Hide delays run the other way: 0 at the edges and 0.3 at the center.
                // onAnimComplete is sent 60 later.
                items[i].GetComponent<CarousselItem>().goUp(((2 - Mathf.Abs(i - 2)) * 0.15f));
            }
            pup.WaitToDo(() =>
                {
                    SendMessage("onAnimComplete", SendMessageOptions.DontRequireReceiver);    
                }, 60, "hideWell");
        }
    }

    /// <summary>
    /// Picks uniformly among shown levels other than "random", "comingSoon" and lastSelected.
    /// </summary>
    internal static void chooseRandom()
    {
        List<string> pool = new List<string>();
        
        int i = FPI.levelsShown.Length;
        while (i-- > 0)
        {
            var s = FPI.levelsShown[i];
            if (s != "random" && s != lastSelected && s != "comingSoon")
            {
                pool.Add(s);
            }
        }
        FPI.currentInfo = currentlySelectedLevel = inf(pool[UnityEngine.Random.Range(0, pool.Count)]);
    }

    internal static void putRandom()
    {
        FPI.currentInfo = currentlySelectedLevel = inf("random");
    }
}
