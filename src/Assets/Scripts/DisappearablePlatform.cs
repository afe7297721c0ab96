/*
 * Hides this object's renderer on "hideObstacles" and shows it again on "hideObstaclesEnd"; only
 * rendering changes, and colliders are left untouched. OnDestroy unsubscribes both handlers, so
 * the caller keeps none for a destroyed object.
 */
using UnityEngine;

public class DisappearablePlatform : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		GameMaster.caller.Listen("hideObstacles", onDisappear);
		GameMaster.caller.Listen("hideObstaclesEnd", onAppear);
	}
	
	private void OnDestroy()
	{
		GameMaster.caller.CancelListen("hideObstacles", onDisappear);
		GameMaster.caller.CancelListen("hideObstaclesEnd", onAppear);
	}
	
	private void onAppear()
	{
		renderer.enabled = true;
	}
	
	private void onDisappear()
	{
		renderer.enabled = false;
	}
}
