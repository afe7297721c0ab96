/*
 * Gives each child added to this layer its own z depth: new depths step up by 0.1, and depths
 * freed by removeChild are reused oldest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrdereredLayer : MonoBehaviour {
	private float lastDepth = 0.0f;
	
	private List<float> slots = new List<float>();
	
	private Dictionary<Transform, float> dict = new Dictionary<Transform, float>();
	
	void Awake () {
	
	}
	
	void Start () {
	
	}
	
	public void addChild( Transform child, float offSet = 0 )
	{
		if ( dict.ContainsKey(child) ) return;
		
		child.parent = transform;
		
		Vector3 loc = child.localPosition;
		
		loc.z = getDepth();
		dict.Add(child, loc.z);
		
		// The offset moves the child but is not stored, so removeChild frees the plain slot depth;
		// e.g. add A (0.1), add B (0.2), remove A, and then add C gets 0.1.
		loc.z+=offSet;
		
		child.localPosition = loc;
	}
	
	private float getDepth()
	{
		if ( slots.Count > 0 )
		{
			float depth = slots[0];
			slots.RemoveAt(0);
			return depth;
		}
		lastDepth+=0.1f;
		return lastDepth;
	}
	
	public void removeChild( Transform child )
	{
		if (!dict.ContainsKey(child))return;
		
		float depth = dict[child];
		
		dict.Remove( child );
		slots.Add(depth);
	}
}
