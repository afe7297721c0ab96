/*
 * On collision, asks the parent of the hitting collider to run bounceOff with this block's
 * collider, where such a method exists.
 */
using UnityEngine;

public class BouncingBlock : MonoBehaviour 
{
	
	
	private void OnCollisionEnter(Collision collisionInfo)
	{
		collisionInfo.collider.transform.parent.SendMessage("bounceOff", collider, SendMessageOptions.DontRequireReceiver);
	}
}
