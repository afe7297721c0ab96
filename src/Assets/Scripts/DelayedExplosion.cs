/*
 * When "explodeLevel" fires, waits for delay, then spawns the explosionClip effect at this object.
 * It then moves the object far off-screen and destroys it after a further WaitToDo delay of 2.
 */
using UnityEngine;

public class DelayedExplosion : MonoBehaviour
{
	private Puppet pup;
	public int delay;
	public string explosionClip;

	// Use this for initialization
	void Start () 
	{
		GameMaster.caller.Listen("explodeLevel", startDelay);
		pup = GetComponent<Puppet>();
	}
	
	private void startDelay()
	{
		pup.WaitToDo(explode, delay);
	}
	
	private void explode()
	{
		Pooled.instantiate(explosionClip).GetComponent<NormalParticleExplosion>().explode(transform, new Vector3(0,0,-10));
		transform.position = new Vector3(100000, 100000, 100000);
		pup.WaitToDo(()=>{Destroy(gameObject); }, 2);
	}
}
