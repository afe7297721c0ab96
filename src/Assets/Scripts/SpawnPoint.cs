/*
 * Player spawn locations held in static state. spawnPointStart gives each registered point out at
 * most once for opening placement. getSpawnPoint picks a non-busy point by weighted chance, and
 * spawn marks a point busy until a delayed unbusy call. OnDestroy empties all static state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnPoint : MonoBehaviour
{
	public static SpawnPoint[] spawnPoints = new SpawnPoint[0];
	private static int[] spawnChances = new int[0];
	private static List<SpawnPoint> pointsForStart = new List<SpawnPoint>();
	private bool busy;

	private void Awake ()
	{
		pointsForStart.Add(this);
	}
	
	public static SpawnPoint spawnPointStart ()
	{
		int index = UnityEngine.Random.Range(0, pointsForStart.Count);
		SpawnPoint spp = pointsForStart[index];
		pointsForStart.RemoveAt(index);
		return spp;
	}
	
	/// <summary>
	/// Weights are summed before every point's weight rises by one, and the chosen weight is
	/// halved, so long-unused points grow likelier. Example: weights [2,4], none busy: num is 6 and
	/// weights become [3,5]; if num2 is 4, the scan from the end reaches 5 ≥ 4 and picks index 1,
	/// whose weight drops to 2. If every point is busy, index stays 0. The first loop assumes both
	/// arrays have the same length.
	/// </summary>
	public static SpawnPoint getSpawnPoint ()
	{
		int num = 0;
		int i = spawnChances.Length;
		while (i-- > 0){
			if (!spawnPoints[i].busy)
			{
			num += spawnChances[i];	
			}
			spawnChances[i]++;
		}
		
		int num2 = (int)(UnityEngine.Random.value * num);
		int index = 0;
		i = spawnPoints.Length;
		num = 0;
		while (i-- > 0){
			if (!spawnPoints[i].busy)
			{
				num += spawnChances[i];
				if (num >= num2){
					index = i;
					spawnChances[i]/=2;
					break;
				}
			}
			
		}
		
		return spawnPoints[index];
	}
	
	public void spawn (MainChar charToSpawn)
	{
		charToSpawn.transform.position = transform.position;
		busy = true;
		PuppetMaster.WaitToDo (unbusy, 60, ActiveState.Play);
	}
	
	void unbusy (){
		busy = false;
	}

	void OnDestroy ()
	{
		spawnPoints = new SpawnPoint[0];
		spawnChances = new int[0];
		pointsForStart = new List<SpawnPoint>(); 
	}

	public void spawnForStart(MainChar charToSpawn)
	{
		charToSpawn.transform.position = transform.position;
		// Placed 1000 above the point.
		charToSpawn.transform.Translate(new Vector3(0,1000,0));
	}

	
}
