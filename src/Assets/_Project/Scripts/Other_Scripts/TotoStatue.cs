using UnityEngine;
using Holoville.HOTween;

// The Toto statue of a join room: lit in the room's colour when a goat joins (brown for a computer),
// dark again when it leaves; it hops on the change unless told to be instant.
public class TotoStatue : MonoBehaviour
{
    public bool isCPU;
    public bool activated;

    public void activate(bool instant)
    {
        activated = true;
        show(isCPU ? "statue_cpu" : "statue_on", instant);
    }

    public void deactivate(bool instant)
    {
        activated = false;
        show("statue_off", instant);
    }

    void show(string sprite, bool instant)
    {
        tk2dSprite spr = GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.SetSprite(sprite);
        }
        transform.localScale = instant ? Vector3.one : new Vector3(1.2f, 1.2f, 1);
        if (!instant)
        {
            PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(transform, 0.3f, new TweenParms()
                .Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce), "statue" + GetInstanceID());
        }
    }
}
