using UnityEngine;

// The bubble over a geyser. A shield (SlashDash, with no goat) or a goat dashing into it pops it: it bursts and
// hides for a while; a goat that dashed into it rides the geyser (its Propeller, on it or a parent).
public class PropellerBubble : DashReacter
{
    public int hiddenFor = 120;
    bool popped;

    public override string touch(MainChar mChar, Vector3 normal)
    {
        Propeller prop = GetComponent<Propeller>();
        if (prop == null && transform.parent != null)
        {
            prop = transform.parent.GetComponent<Propeller>();
        }
        if (mChar != null && prop != null)
        {
            mChar.onGeyser(prop);
        }
        if (popped)
        {
            return string.Empty;
        }
        popped = true;
        Pooled.instantiate("particles/bubbles/bubbleParticle_" + Random.Range(1, 10)).GetComponent<NormalParticleExplosion>().explode(transform, new Vector3(0, 0, -10));
        renderer.enabled = false;
        GetComponent<Puppet>().WaitToDo(show, hiddenFor);
        return "propellerBubble";
    }

    void show()
    {
        popped = false;
        renderer.enabled = true;
    }
}
