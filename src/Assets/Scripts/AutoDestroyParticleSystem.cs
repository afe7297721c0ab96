/*
 * Returns a pooled particle-system object to its pool once the system has finished. similiInit
 * rewinds the system and plays it, and Update then checks IsAlive every frame.
 */
using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour
{
    ParticleSystem ps;
    private Pooled pool;
	private Puppet pup;

	// Use this for initialization
	void Awake () 
	{
		pool = transform.GetComponent<Pooled>();
		pup = transform.GetComponent<Puppet>();
        ps = transform.GetComponent<ParticleSystem>();
	}
	
	void Start()
	{

	}
	
    public void init()
    {
        similiInit();
    }

    public void similiInit()
    {
        ps.time = 0;
        ps.Play();
    }
	// Update is called once per frame
	void Update () 
	{
        if (ps && !ps.IsAlive())
        {
            // Detaches it from its parent before pooling, so that it no longer moves with the
            // object it was attached to.
            transform.parent = null;
            pool.pool();
        }
	}
}
