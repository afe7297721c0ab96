/*
 * On "explodeLevel" the colliders jump far out of play at once, and the object is destroyed after
 * a delay of 2.
 */
using UnityEngine;

public class LavaCollidersContainer : MonoBehaviour
{	
	void Start()
	{
		GameMaster.caller.Listen("explodeLevel", onLevelExplode);
	}
	
	void onLevelExplode()
	{
		transform.position = new Vector3(100000,100000,100000);
		GetComponent<Puppet>().WaitToDo(() => {Object.Destroy(gameObject);}, 2);
	}
}
