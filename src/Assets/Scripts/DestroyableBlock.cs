/*
 * A block that the character breaks by touching it. After "go" has fired, each touch adds a hit
 * and bumps the block, which then tweens back. The block is disabled once hits reach
 * numHitsToDestroy, and type picks that threshold from 1, 3 or 5. Start also schedules
 * weakenBlock, which pre-damages blocks for as long as a static budget shared by all blocks lasts.
 * Broken blocks that hold a coin or target drop a points orb.
 */
using UnityEngine;
using Holoville.HOTween;

public class DestroyableBlock : DashReacter
{
	private int currentHits;
	private int numHitsToDestroy = 2;
	private static int[] hitsToDestroyArray = new int[]{1,3,5};
	
	private tk2dSprite spr;
	private Puppet pup;
	
	private int whichBlock;
	/// <summary>
	/// Static, so all blocks draw from one budget. Each Awake sets it again: 65 in Collector with
	/// one player, 25 in Collector with more players, 10 in other modes.
	/// </summary>
	private static int maxNumWeakenBlock;
	
	public int type;
	public bool containCoin; 
	public bool containTarget;
	
	private Vector3 origPlace;
	
	private bool started;

	private void Awake()
	{
		if (FPI.sessionStats.currentMode == "Collector")
		{
			if (FPI.players.Count == 1)
			{
				maxNumWeakenBlock = 65;
			}
			else 
			{
				maxNumWeakenBlock = 25;
			}
		}
		else
		{
			maxNumWeakenBlock = 10;
		}
	}
	
	public override string touch(MainChar mChar, Vector3 normal)
	{
		if (!started)
		{
			// Touches before the "go" event are ignored and return an empty string.
			return string.Empty;
		}
		
		//if SUPER TOTO
		if (!mChar.superToto)
		{
			showBlock(++currentHits, mChar);
		}
		else
		{
			// 10 is at least every value in hitsToDestroyArray, so a superToto touch always breaks
			// the block.
			currentHits = 10;
			showBlock(currentHits, mChar);
		}
		
		particlesHit();
		
		//bump
		transform.position = transform.position + normal*-10 + new Vector3(0,0,-1);
		pup.Tween(transform, 0.2f, new TweenParms().Prop("position",origPlace ).Ease(EaseType.EaseOutBack), "bump");
		
		return "block";
	}
	
	private void Start()
	{
		spr = GetComponent<tk2dSprite>();
		pup = GetComponent<Puppet>();
		// type indexes hitsToDestroyArray, so it must be 0, 1 or 2.
		numHitsToDestroy = hitsToDestroyArray[type];
		reiterate();
		
		// This is the rest position that every bump tween returns to.
		origPlace = transform.position;
		
		GameMaster.caller.Listen("go", onGo);
	}
	
	private void onGo()
	{
		started = true;
	}
	
	private void reiterate()
	{
		gameObject.SetActive(true);
		// weakenBlock runs after a delay, so the reset below happens first; weakening then
		// overwrites it.
		pup.WaitToDo(weakenBlock, 2);
		currentHits = 0;
	}
	
	private void weakenBlock()
	{
		if (maxNumWeakenBlock > 0)
		{
			// The cast truncates, which gives 1 or 2 prior hits (3 only at the exact upper bound).
			// The check below therefore passes, and each weakened block uses up one unit of
			// budget.
			currentHits = (int)(Random.Range(1.5f, 3f));
			if (currentHits >= 1)
			{
				maxNumWeakenBlock --;
				setSprite();
			}
		}
	}
	
	private void setSprite()
	{
		// Picks one of four visual variants, since the integer maximum of 5 is excluded.
		whichBlock = Random.Range(1,5);
		string sp = string.Empty;
		if (containCoin)
		{
			sp = "_coin";
		}
		else if (containTarget)
		{
			sp = "_target";
		}
		// The sprite name encodes variant, damage stage and contents; for example, variant 2 with
		// 1 hit and a coin gives "mine_destroyable_block_v2_2_coin".
		spr.SetSprite( "mine_destroyable_block_v" + whichBlock + "_"+ (currentHits+1) + sp);
	}
	
	private void showBlock(int currentHits, MainChar mChar)
	{
		if(currentHits >= numHitsToDestroy)
		{
			// A fresh variant decides which big particle effect particlesDestroy plays.
			whichBlock = Random.Range(1,5);
			getDestroyed(mChar);
			particlesDestroy();
		}
		else
		{
			AudioController.Play("block_crack");
			setSprite();
		}
	}
	
	private void getDestroyed(MainChar mChar)
	{
		if (containCoin || containTarget)
		{
			GameObject coin = Pooled.instantiate("Coin");
			Vector3 newPos = transform.position;
			newPos.z -= 0.01f;
			coin.transform.position = newPos;
			int ptsMult;
			// Coins from blocks are worth double outside Collector mode.
			if (FPI.sessionStats.currentMode == "Collector")
			{
				ptsMult = 1;
			}
			else
			{
				ptsMult = 2;
			}
			// Points go to the character that a clone was made from, not to the clone.
			if (mChar.isCloneOf)
			{
				mChar = mChar.isCloneOf;
			}
			coin.GetComponent<PointsOrb>().spawn(0, 0, 0, ptsMult, mChar);
			coin.GetComponent<PointsOrb>().directPts = true;
		}
		
		if (myNode)
		{
			myNode.removeBlock();
			// Clearing the link means OnDestroy will not call destroyMe on the node later.
			myNode = null;
		}
		
		mChar.removeMyBlock();
		
		removeChildPlatformers();
		
		AudioController.Play("block_break");
		
		// Deactivated rather than destroyed, so OnDestroy does not run here.
		gameObject.SetActive(false);
	}
	
	private void particlesHit()
	{
		string part = "particles/mineBlocksParticules_0" + (Random.Range(1,5));
		Pooled.instantiate(part).GetComponent<NormalParticleExplosion>().explode(transform, new Vector3(0,0,-10));
	}
	
	private void particlesDestroy()
	{
		string part = "particles/mineBlocksParticules_big_0" + whichBlock;
		Pooled.instantiate(part).GetComponent<NormalParticleExplosion>().explode(transform, new Vector3(0,0,-10));
	}
	
	private void OnDestroy()
	{
		if (myNode != null)
		{
			myNode.destroyMe();
			myNode = null;
		}
	}
}
