/*
 * A firework spark. begin boosts its velocity by a random factor between 1.2 and 1.5. It then
 * drifts with damping and a pull along +y, and sheds pooled trail particles as it goes. After an
 * ignition time of 20 to 25 updates it shrinks by 0.04 per update until it is hidden, and update
 * returns false to end it.
 */
using UnityEngine;

public class FireworkParticle : NormalParticle
{
	public Puppet pup;
    /// <summary>
    /// begin overwrites this, so 60 only holds before the first begin.
    /// </summary>
    private int timeIgnited = 60;
    private int timeIgnited2;
    private int timeSpawnPart;
    private float scale;
	private tk2dSprite spr;
	
	public override void begin() 
	{
        tran = transform;
        renderer.enabled = true;
        timeIgnited = Random.Range(20, 26);
        timeIgnited2 = 60;
        float strMult = Random.Range(1.2f, 1.5f);
        vX *= strMult;
        vY *= strMult;
        scale = 1f;
        spr.scale = new Vector3(scale, scale, 1);
	}
    public override bool update()
    {
        float scale = spr.scale.x;
        // The post-decrement means a value of 20 keeps full size for 21 updates, after which about
        // 25 more updates shrink the spark from 1 to 0.
        if (timeIgnited-- < 0)
        {
            scale -= 0.04f;
            if (scale > 0.0f)
            {
                spr.scale = new Vector3(scale, scale, 1);
            }
            else
            {
                scale = 0f;
                renderer.enabled = false;
				return false;
            }
        }
        // A reset to 2 spawns a trail every 4 updates, and a reset to 3 every 5; on a new object
        // the field starts at 0, so the first spawn comes on the second update.
        if (timeSpawnPart-- < 0)
        {
            timeSpawnPart = Random.Range(2, 4);
            GameObject p = Pooled.instantiate("particles/fireworkParticleParticle");
            p.transform.position = transform.position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 1 );
			// Passes the explosion's Puppet and the spark's current velocity to the trail
			// particle.
			p.GetComponent<FireworkParticleParticle>().init2(pup, vX, vY);
        }
        vX *= 0.94f;
        vY *= 0.94f;
        vY += 0.35f;
        base.update();
		return true;
    }
	
	private void Awake()
	{
		spr = GetComponent<tk2dSprite>();
	}
}
