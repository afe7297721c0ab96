/*
 * Scatters pooled Coin objects carrying point values away from this object, either in one burst
 * (distribute) or spread over frames (ShootOverTime, distributeOverTime). Each entry point splits
 * a point amount into a list of coin sizes and records the amount as the target's stolenPoints.
 * The timed versions wait delay, then run a per-frame update that releases coins at a fixed rate,
 * and release the rest when time ends. Coins are drawn from the list in random order and launched
 * across a spread of angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsDistributor : MonoBehaviour
{
	List<int> pointsLostList;
	/// <summary>
	/// Fractional coin count carried across frames; whole coins are released once it reaches 1.
	/// </summary>
	float numToDistributeToDate;
	float numCoinsToDistributePerFrame;
	protected Puppet pup;
	protected MainChar target;
	private bool shoots;


	public Color color = Color.black;

	public virtual void Awake ()
	{
		pup = GetComponent<Puppet>();
	}

	protected float myBaseStr = 650;

	protected void ShootOverTime (int pointsLost,int delay, int time, MainChar target)
	{
		if (target != null) {
			target.stolenPoints = pointsLost;
		}
		this.target = target;

		List<int> pointsLostList = new List<int>();
		// Every full 50 points becomes one size-2 coin and the remainder is dropped, so 170 points
		// gives three coins.
		int numHundred = pointsLost / 50;
		pointsLost -= numHundred * 50;
		while(numHundred-- > 0)
			pointsLostList.Add(2);
		this.pointsLostList = pointsLostList;
		numToDistributeToDate = 0;
		shoots = true;
		// Coins per frame, chosen so the list empties over time frames: 3 coins over 60 gives
		// 0.05.
		numCoinsToDistributePerFrame = ((float)pointsLostList.Count/time);

		pup.WaitToDo(()=>{
			this.beginLoseCoins(time);
		}, delay);

	}

	protected void distributeOverTime (int pointsLost,int delay, int time, MainChar target)
	{
		shoots = false;
		if (target != null) {
			target.stolenPoints = pointsLost;
		}
		this.target = target;

		List<int> pointsLostList = new List<int>();
		// Holds back 25 points from the 50-point coins and turns what remains into size-1 coins,
		// one per 10. For 130: 105/50 gives 2 large coins, and the 30 left gives 3 small ones.
		int numHundred = (pointsLost - 25)/ 50;
		pointsLost -= numHundred * 50;
		int numFourty = (pointsLost)/10;
		while(numHundred-- > 0)
			pointsLostList.Add(2);
		while(numFourty-- > 0)
			pointsLostList.Add(1);
		this.pointsLostList = pointsLostList;
		numToDistributeToDate = 0;
		numCoinsToDistributePerFrame = ((float)pointsLostList.Count/time);

		pup.WaitToDo(()=>{
			this.beginLoseCoins(time);
		}, delay);
		
	}

	private void beginLoseCoins(int time)
	{
		pup.SetUpdate(distributeCoinsOverTimeUpdate, "distCoin");
		pup.WaitToDo(endLoseCoin, time);

	}

	/// <summary>
	/// Adds the rate and releases the whole part, keeping the fraction. At 0.4 per frame, coins
	/// come out on frames 3, 5 and 8.
	/// </summary>
	private void distributeCoinsOverTimeUpdate()
	{
		numToDistributeToDate += numCoinsToDistributePerFrame;
		if (numToDistributeToDate >= 1) {
			distributeNumCoins((int)numToDistributeToDate);
			numToDistributeToDate -= ((int)numToDistributeToDate);
		}
	}

	/// <summary>
	/// Stops the update and releases everything still in the list, so all coins are out once time
	/// ends.
	/// </summary>
	private void endLoseCoin()
	{
		pup.SetUpdate(null, "distCoin");
		distributeNumCoins(pointsLostList.Count);
	}


	private void distributeNumCoins(int p)
	{
		// In shooting mode a shootCoin message goes out with each release batch.
		if (shoots) {
			gameObject.SendMessage("shootCoin", SendMessageOptions.DontRequireReceiver);
		}
		float totalAngle = Random.value * 200;
		float obliqueness = .967f;
		float str = 1050;
		// The loop also stops when the list is empty, so a request larger than what remains just
		// empties it.
		while(p-- > 0 && pointsLostList.Count > 0){
			int nextIndex = (int)(Random.value * pointsLostList.Count);
			int pointLost = pointsLostList[nextIndex];
			pointsLostList.RemoveAt(nextIndex);
			GameObject coi = Pooled.instantiate("Coin");
			Vector3 pos = transform.position;
			// z is 141 minus the coin's value, so coins of different sizes sit at different
			// depths.
			pos.z = 141-pointLost;
			pos.y+=20;
			coi.transform.position = pos;
			totalAngle += Random.Range(40,15);
			// Each later coin is launched a little harder: str grows by 15, plus up to 450 random
			// extra.
			str += 15;
			float fin = Random.Range(str, str+450);
			float xVel = Mathf.Cos(totalAngle)*fin;
			float yVel = Mathf.Sin(totalAngle)*fin;
			float ob = obliqueness + (Random.Range(-0.01f,0.01f));

			coi.GetComponent<PointsOrb>().spawn( xVel, yVel, ob, pointLost, target, true, false, false, shoots, false);
		}
	}

	protected void distribute (int pointsLost, MainChar target = null, bool direct = false, bool overTime = false)
	{
		if (target != null) {
			target.stolenPoints = pointsLost;
		}
		List<int> pointsLostList = new List<int>();
		if(!direct){
			// Non-direct split: one size-3 coin per 200 points holding back 100, then one size-2
			// coin per 50 holding back 25, then one size-1 coin per 10. 500 gives 2, leaving 100,
			// which gives 1, leaving 50, which gives 5.
			int numHundred = (pointsLost - 100)/ 200;
			pointsLost -= numHundred * 200;
			int numFourty = (pointsLost- 25)/50;
			pointsLost -= numFourty * 50;
			int numTen = (pointsLost)/10;
			while(numHundred-- > 0)
				pointsLostList.Add(3);
			while(numFourty-- > 0)
				pointsLostList.Add(2);
			while(numTen-- > 0)
				pointsLostList.Add(1);
		} else {
			// direct spawns one coin: 3 points gives size 0, 10 gives size 1, and any other amount
			// spawns nothing.
			if(pointsLost == 3){
				pointsLostList.Add(0);
			} else if (pointsLost == 10){
				pointsLostList.Add(1);
			}
		}
		
		float totalAngle = Random.value * 200;
		float obliqueness = .967f;
		float str = myBaseStr;
		while(pointsLostList.Count > 0){
			int nextIndex = (int)(Random.value * pointsLostList.Count);
			int pointLost = pointsLostList[nextIndex];
			pointsLostList.RemoveAt(nextIndex);
			GameObject coi = Pooled.instantiate("Coin");
			Vector3 pos = transform.position;
			pos.z = 141-pointLost;
			coi.transform.position = pos;
			totalAngle += Random.Range(40,15);
			str += 15;
			float fin = Random.Range(str, str+400);
			float xVel = Mathf.Cos(totalAngle)*fin;
			float yVel = Mathf.Sin(totalAngle)*fin;
			float ob = obliqueness + (Random.Range(-0.01f,0.01f));
			// Coins take the tint color, and a non-black color is passed on to the orb as a flag.
			coi.GetComponent<tk2dSprite>().color = color;
			coi.GetComponent<PointsOrb>().spawn( xVel, yVel, ob, pointLost, target, false, color != Color.black, false, false, false);
		}
	}
}
