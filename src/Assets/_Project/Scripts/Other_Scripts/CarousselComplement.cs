/*
 * Builds a row of level tokens under the carousel. populate clears the previous row through the
 * deleteAllComplements broadcast, then spawns one pooled item for each shown level that qualifies,
 * places them 98 units apart and recentres the row. select moves the highlight between items by
 * systemName, and update rebroadcasts so every live item refreshes itself.
 */
using UnityEngine;

using System.Collections.Generic;

public class CarousselComplement : MonoBehaviour {
	public string[] levels;
	private Vector3 origPos;


	public static CarousselComplement inst;

	private CarousselComplementItem currentSelected;

	private Dictionary<string, CarousselComplementItem> items = new Dictionary<string, CarousselComplementItem>();

	void Awake(){
		inst = this;
		origPos = transform.localPosition;
	}

	public void populate(){
		items.Clear();
		currentSelected = null;
		Master.caller.Call("deleteAllComplements");
		transform.localPosition = origPos;
		List<string> levelsTmp = new List<string>();
		string[] cas = FPI.levelsShown;


		int i = -1;
		float wid = 0;
		while (++i < cas.Length) {
			LevelInfo inf = Caroussel2.inf(cas[i]);
			// A level qualifies when its levelState is below 1, or below 2 in Collector mode. Only
			// these go into levels and items, so select throws on any level left out.
			if ((FPI.sessionStats.currentMode == "Collector" && inf.myStat().levelState < 2) || inf.myStat().levelState < 1) {
				levelsTmp.Add(cas[i]);
				GameObject obj = Pooled.instantiate("CarousselComplementItem");
				obj.transform.parent = transform;
				obj.transform.localPosition = new Vector3(wid,0,0);
				wid += 98;
				CarousselComplementItem c = obj.GetComponent<CarousselComplementItem>();
				c.set(inf);
				items.Add(inf.systemName, c);
			}
		}
		// Take back the last step so wid spans the first to the last item: three items end at wid
		// 294, back off to 196, then the row shifts left 98 to centre. With no items wid becomes
		// -98 and the row shifts right 49.
		wid -= 98;
		transform.localPosition -= new Vector3(wid*0.5f, 0,0);

		levels = levelsTmp.ToArray();
	}


	public void select(LevelInfo inf, bool goingRight){
		if (currentSelected != null) {
			currentSelected.unselect();
		}
		currentSelected = items[inf.systemName];
		currentSelected.select(goingRight);
	}

	public void update(){
		Master.caller.Call("updateAllComplements");
	}
}
