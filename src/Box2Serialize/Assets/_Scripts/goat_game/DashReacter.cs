/*
 * Base for objects that react to a character's dash: touch returns an empty string by default, and
 * removeChildPlatformers calls resetParent on each PlatformingEntity beneath it.
 */
using UnityEngine;

public class DashReacter : MonoBehaviour 
{
	public virtual string touch(MainChar mChar, Vector3 normal)
	{
		return string.Empty; 
	}
	
	public AIPathNode myNode;
	
	protected void removeChildPlatformers()
	{

		PlatformingEntity[] pes = GetComponentsInChildren<PlatformingEntity>();
		foreach(PlatformingEntity pe in pes)
		{
			pe.resetParent();
		}
	}
	
	
}
