/*
 * Redirects the main character's velocity when it touches this object, then ignores collisions
 * between the two for a short time. Which case runs depends on the direction of travel against the
 * contact normal. A face straight across the motion reverses the moving component. A slanted face
 * turns that component 90 degrees, and the sign comes from the normal's other axis.
 */
using UnityEngine;

public class Bouncer : DashReacter 
{
	public override string touch(MainChar mChar, Vector3 normal)
	{
		base.touch(mChar, normal);
		
		if (mChar.vX > 0 && normal.x < 0)
		{
			// Example: vX = 20 against a normal of (-0.7, 0.7) snaps normal.y to 1, so vY becomes
			// 20 and vX becomes 0.
			if (normal.y != 0)
			{
				if (normal.y > 0)
					normal.y = 1f;
				else
					normal.y = -1f;
				mChar.vY = mChar.vX * normal.y;
				mChar.vX = 0;
			}
			else
			{
				mChar.vX = -mChar.vX;
			}
		}
		else if (mChar.vX < 0 && normal.x > 0)
		{
			if (normal.y != 0)
			{
				if (normal.y > 0)
					normal.y = 1f;
				else
					normal.y = -1f;
				
				mChar.vY = mChar.vX * -normal.y;
				mChar.vX = 0;
			}
			else
			{
				mChar.vX = -mChar.vX;
			}
		}
		else if (mChar.vY > 0 && normal.y < 0)
		{
			if (normal.x != 0)
			{
				if (normal.x > 0)
					normal.x = 1f;
				else
					normal.x = -1f;
				
				mChar.vX = mChar.vY * normal.x;
				mChar.vY = 0;
			}
			else
			{
				mChar.vY = -mChar.vY;
			}
		}
		else if (mChar.vY < 0 && normal.y > 0)
		{
			if (normal.x != 0)
			{
				if (normal.x > 0)
					normal.x = 1f;
				else
					normal.x = -1f;
				
				mChar.vX = mChar.vY * -normal.x;
				mChar.vY = 0;
			}
			else
			{
				mChar.vY = -mChar.vY;
			}
		}
		
		// Collisions stay ignored until touch2 turns them back on after a WaitToDo delay of 2,
		// which stops the character bouncing again while it still overlaps.
		Physics.IgnoreCollision(mChar.collider, collider);
		mChar.GetComponent<Puppet>().WaitToDo( touch2, 2, null, 0, true, new object[]{ mChar.collider });
		
		return "bouncer";
	}
	
	private void touch2(object[] objs)
	{
		Physics.IgnoreCollision((Collider)objs[0], collider, false);
	}
}
