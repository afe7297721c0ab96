/*
 * Marks spots where bonus blocks may appear. Each target registers itself on Awake, in the static
 * list or as the initial target, hides its sprite and keeps its half-size extents. getTarget picks
 * one of the listed targets, often biased toward the goat carrier.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusTarget : MonoBehaviour 
{
	private static List<BonusTarget> targets = new List<BonusTarget>();
	
	private static Vector3[] lastTarget = null;
	
	public Vector2 dimensions;
	public static BonusTarget initialTarget;
	
	void Awake()
	{
		if(name == "Bonus_Cube_init")
		{
			initialTarget = this;
		}
		else
		{
			targets.Add(this);
		}
		renderer.enabled = false;
		dimensions = renderer.bounds.extents;
		Destroy(GetComponent<tk2dSprite>());
	}

	
	public static BonusTarget getTarget()
	{
		BonusTarget returnVar = null;
		
		BonusTarget[] targs = targets.ToArray();
		
		// Half the time, while someone carries the goat outside Explosive Goat, targets are sorted
		// by distance to the carrier. aimFor with center 0 biases the index toward the nearest;
		// negative offsets clamp to 0, so about half of these picks are the nearest target.
		if(Random.value > 0.5f && MainChar.theOneWithTheGoat != null && FPI.sessionStats.currentMode != "Explosive Goat")
		{
			System.Array.Sort(targs, comparer);
									
			returnVar = targs[(int)aimFor(0, targs.Length-1, 3, 0, targs.Length)];
		}
		else
		{
			returnVar = targets[Random.Range(0, targets.Count)];
		}

		return returnVar;
	}
	
	
	static float aimFor(float center, float randomness, int precision = 4, float min = -100000, float max = +100000)
	{
		float returnVar = Random.value;
		while(precision-- > 0){
			float extra = 0.6f + Random.value * 0.4f;
			returnVar *= extra; //centers the average
		}
		
		returnVar *= randomness;
		if(Random.value > 0.5f)
		{
			returnVar *= -1;
		}
		returnVar+= center;
		returnVar = Mathf.Clamp(returnVar, min, max);
		
		return returnVar;
	}
	
	static int comparer(BonusTarget x, BonusTarget y)
	{
		Vector3 cenas = MainChar.theOneWithTheGoat.transform.position;
		// The difference of squared distances is truncated to int, so targets less than 1 squared
		// unit apart compare equal.
		return (int)((x.transform.position - cenas).sqrMagnitude - (y.transform.position - cenas).sqrMagnitude);
	}
	
	//Gets rid of the target array so that the new game can be loaded...
	public static void wipeTargets()
	{
		targets.Clear();
	}
	
	void OnDestroy()
	{
		if(targets.Contains(this))
		{
			targets.Remove(this);
		}
	}

		
	internal static void MakeAvailable(int myBlock)
	{
	}
	
}
