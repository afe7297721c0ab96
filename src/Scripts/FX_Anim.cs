/*
 * Pooled effect that plays its Timeline from the start and returns itself to the pool when the
 * timeline raises timelineStop; init must run before similiInit.
 */
using UnityEngine;

public class FX_Anim : MonoBehaviour, IPoolable
{
	private Timeline anim;
	private Pooled pool;

	public void init()
	{
		anim = GetComponent<Timeline>();
		pool = GetComponent<Pooled>();
		anim.caller.Listen("timelineStop", onCompletePool);
		
	}
	
	private void onCompletePool ()
	{
		pool.pool();
	}

	public void similiInit()
	{
		anim.Play(0);
	}
}
