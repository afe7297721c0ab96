// The power-up pieces as pooled prefab skeletons (the power boxes, the hats, the explosions, the seeker, the
// drill, the auras, the ghost's smoke) and the generic level's bonus targets: the box's places, one of them the
// Explosive Goat's first (Bonus_Cube_init), standing on the floor between the spawn points. Names and components only.
using UnityEngine;

/// <summary>
/// Registration adds the power-up prefabs to EffectPrefabs' pools, then rewraps every non-null
/// "level_" scene builder so the three bonus targets are built after the level's own objects.
/// </summary>
public static class PowerSkeleton
{
    public static void register()
    {
        // Both boxes get the same children, collider and AI data; only BonusBlock.inBomb differs,
        // true for "PowerBoxBomb" and false for "PowerBox".
        foreach (string n in new string[] { "PowerBox", "PowerBoxBomb" })
        {
            GameObject box = EffectPrefabs.pooled(n, ActiveState.Play);
            box.AddComponent<BoxCollider>().size = new Vector3(60, 60, 400);
            foreach (string c in new string[] { "spark", "center" })
            {
                Skeleton.node(c, box.transform, 0, 0).AddComponent<tk2dSprite>();
            }
            foreach (string c in new string[] { "bgAppear", "frame", "bg" })
            {
                Skeleton.node(c, box.transform, 0, 0).AddComponent<tk2dSlicedSprite>().gameObject.AddComponent<MeshRenderer>();
            }
            GameObject shine = Skeleton.node("shine", box.transform, 0, 0);
            shine.AddComponent<tk2dSpriteAnimator>();
            shine.AddComponent<MeshRenderer>();
            AIPathNode ider = box.AddComponent<AIPathNode>();
            ider.type = "powerup";
            // The same interest of 60 either way, so an AI values a box the same whether or not
            // the goat is carried.
            ider.interestWithGoat = ider.interestWithoutGoat = 60;
            box.AddComponent<BonusBlock>().inBomb = n == "PowerBoxBomb";
        }
        foreach (string n in new string[] { "powerup", "powerupBomb" })
        {
            GameObject p = EffectPrefabs.pooled(n, ActiveState.Play);
            Skeleton.node("top", p.transform, 0, 0).transform.localPosition = new Vector3(0, 20, 0);
            p.AddComponent<BlinkingFlashInvisible>();
            p.AddComponent<Powerup>();
        }
        GameObject pop = EffectPrefabs.pooled("powerupPop", ActiveState.Generic);
        pop.AddComponent<tk2dSpriteAnimator>();
        pop.AddComponent<explosionGraph>();

        // the explosions: a trigger on the attack layer (the bomb's square, the stealing cross's two arms)
        GameObject boom = EffectPrefabs.pooled("megaBoom", ActiveState.Play);
        // A 260 x 260 square on the attackCollision layer, left disabled by trigger.
        trigger(boom, new Vector3(260, 260, 400));
        boom.AddComponent<MegaBoom>();
        GameObject cross = EffectPrefabs.pooled("stealingMegaBoom", ActiveState.Play);
        // Calling trigger twice puts two BoxColliders on the one object: a horizontal arm 1400
        // wide and 60 high, and a vertical arm 60 wide and 800 high; both start disabled.
        trigger(cross, new Vector3(1400, 60, 400));
        trigger(cross, new Vector3(60, 800, 400));
        Skeleton.node("center", cross.transform, 0, 0).AddComponent<tk2dSprite>();
        Skeleton.node("armH", cross.transform, 0, 0).AddComponent<tk2dSprite>();
        Skeleton.node("armV", cross.transform, 0, 0).AddComponent<tk2dSprite>();
        cross.AddComponent<BlinkingFlashInvisible>();
        cross.AddComponent<StealingMegaBoom>();

        GameObject seeker = EffectPrefabs.pooled("seeker", ActiveState.Play);
        trigger(seeker, new Vector3(40, 40, 400));
        // The seeker's only BoxCollider is the one trigger just added, and it is switched on at
        // once, unlike every other trigger made in this file.
        seeker.GetComponent<BoxCollider>().enabled = true;
        Skeleton.node("followingEyes", seeker.transform, 0, 0).AddComponent<tk2dSprite>();
        seeker.AddComponent<AIidentifier>().type = "seeker";
        seeker.AddComponent<ColorUnifier>();
        seeker.AddComponent<BlinkingFlashInvisible>();
        seeker.AddComponent<Seeker>();

        EffectPrefabs.pooled("drill", ActiveState.Play).AddComponent<MeshRenderer>().gameObject.AddComponent<Drill>();
        GameObject aura = EffectPrefabs.pooled("aura", ActiveState.Play);
        aura.AddComponent<SphereCollider>().isTrigger = true;
        Skeleton.node("inside", aura.transform, 0, 0).AddComponent<MeshRenderer>();
        aura.AddComponent<ColliderContainer>();
        GameObject thieving = EffectPrefabs.pooled("thievingAura", ActiveState.Play);
        trigger(thieving, new Vector3(120, 120, 400));
        thieving.AddComponent<ThievingAura>();

        GameObject smoke = EffectPrefabs.pooled("swapGhostSmoke", ActiveState.Play);
        trigger(smoke, new Vector3(120, 120, 400));
        Skeleton.node("back", smoke.transform, 0, 0).AddComponent<tk2dSprite>();
        Skeleton.node("top", smoke.transform, 0, 0).AddComponent<tk2dSprite>();
        smoke.AddComponent<SwapGhostSmoke>();

        // The keys are copied into a list so the loop reads a snapshot, not the dictionary it
        // writes into.
        foreach (string n in new System.Collections.Generic.List<string>(EngineLoop.scenes.Keys))
        {
            // The builder is held in a local declared inside the loop, so each wrapper captures
            // its own level rather than the last one.
            System.Action level = EngineLoop.scenes[n];
            // Null entries and scenes whose names do not start with "level_" are left unchanged.
            if (level != null && n.StartsWith("level_"))
            {
                // The new entry hands EngineLoop.build a delegate that runs the level's own
                // builder first and then targets().
                EngineLoop.scenes[n] = delegate { EngineLoop.build(delegate { level(); targets(); }); };
            }
        }
    }

    static void targets()
    {
        // All three stand at y -660; for example, Bonus_Cube_init is placed at (1160, -660), to
        // the right of the other two.
        target("Bonus_Cube_init", 1160);
        target("Bonus_Cube_1", 345);
        target("Bonus_Cube_2", 925);
    }

    // 60 x 60 (the box takes its size from the target's renderer bounds)
    static void target(string name, float x)
    {
        GameObject t = new GameObject(name);
        t.transform.position = new Vector3(x, -660, 0);
        t.transform.localScale = new Vector3(60, 60, 1);
        t.AddComponent<tk2dSprite>();
        t.AddComponent<MeshRenderer>();
        t.AddComponent<BonusTarget>();
    }

    static void trigger(GameObject g, Vector3 size)
    {
        // The layer is set on the whole object, so a second call on the same object changes
        // nothing there and only adds another collider; the collider starts disabled and isTrigger
        // is set, so it reports overlaps and does not block movement.
        g.layer = LayerMask.NameToLayer("attackCollision");
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = size;
        b.isTrigger = true;
        b.enabled = false;
    }
}
