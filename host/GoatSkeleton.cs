// The goat to carry, the coins, the point pop-ups and the dash slash as pooled prefab skeletons, and the Orb (the
// goat's pedestal, an "altar" the AI goes for) in the generic level, a jump above the floor, away from the spawn points.
// Names and components only.
using UnityEngine;

public static class GoatSkeleton
{
    public static void register()
    {
        // the goats' carrier collider (on while carrying) and the carrier's walking speed (prefab data)
        foreach (string path in new string[] { "MainChars/MainChar", "MainChars/AI Char" })
        {
            GameObject gate = EngineLoop.prefab(path + "GoatCollider");
            gate.name = "goatCollider";
            gate.layer = LayerMask.NameToLayer("goatCollider");
            trigger(gate, 30);
            GameObject goat = (GameObject)EngineLoop.resources[path];
            gate.transform.parent = goat.transform;
            goat.GetComponent<MainChar>().goatSpeed = 6;
        }
        foreach (string n in new string[] { "GoatFollower", "GoatFollowerUnderwater", "GoatFollowerFake", "GoatFollowerTeam", "EggFollower" })
        {
            GameObject g = EffectPrefabs.pooled(n, ActiveState.Play);
            g.AddComponent<tk2dSpriteAnimator>();
            Skeleton.node("top", g.transform, 0, 20);
            FollowingGoat f = n == "GoatFollowerTeam" ? g.AddComponent<FollowingGoatTeam>() : g.AddComponent<FollowingGoat>();
            f.team = n == "GoatFollowerTeam";
            f.fake = n == "GoatFollowerFake";
        }
        GameObject coin = EffectPrefabs.pooled("Coin", ActiveState.Play);
        trigger(coin, 24);
        coin.AddComponent<PointsOrb>();
        AIidentifier ider = coin.AddComponent<AIidentifier>();
        ider.type = "coin";
        ider.interestWithGoat = ider.interestWithoutGoat = 40;
        foreach (string n in new string[] { "goatPts", "simplePts" })
        {
            GameObject p = EffectPrefabs.pooled(n, ActiveState.Play);
            Skeleton.node("text", p.transform, 0, 0).AddComponent<tk2dTextMesh>();
            p.AddComponent<Timeline>().length = 40;
            p.AddComponent<FX_Anim>();
            p.AddComponent<GamePopup>();
        }
        GameObject slash = EffectPrefabs.pooled("SlashDash", ActiveState.Play);
        slash.AddComponent<tk2dSpriteAnimator>();
        slash.AddComponent<SphereCollider>().isTrigger = true;
        slash.AddComponent<SlashDash>();
        foreach (string n in new System.Collections.Generic.List<string>(EngineLoop.scenes.Keys))
        {
            System.Action level = EngineLoop.scenes[n];
            if (level != null && n.StartsWith("level_"))
            {
                EngineLoop.scenes[n] = delegate { EngineLoop.build(delegate { level(); orb(n); }); };
            }
        }
    }

    // The finish pop-up's token (its sprite named after the level).
    public static void ui(System.Collections.Generic.Dictionary<string, Page> pages)
    {
        Skeleton.node("token", pages["pop_finish"].gameObject.transform, 0, 0).AddComponent<tk2dSprite>();
    }

    static void trigger(GameObject g, float size)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(size, size, 400);
        b.isTrigger = true;
    }

    // On Breeding Nest the orb is the egg (OrbEgg), which gives an EggFollower.
    static void orb(string level)
    {
        GameObject o = new GameObject("Orb");
        o.transform.position = new Vector3(700, -600, 0);
        trigger(o, 40);
        GameObject goat = Skeleton.node("goatInside", o.transform, 0, 0);
        goat.AddComponent<tk2dSprite>();
        goat.AddComponent<tk2dSpriteAnimator>();
        goat.AddComponent<Puppet>().activeState = ActiveState.Generic;
        Skeleton.node("bubbleIntro", goat.transform, 0, 0);
        Skeleton.node("supportingToto", o.transform, 0, 0);
        o.AddComponent<Puppet>().activeState = ActiveState.Play; // the egg's timer and regrowth
        (level == "level_13_BreedingNest" ? o.AddComponent<OrbEgg>() : o.AddComponent<Orb>()).colIdentity = "orb";
        AIidentifier ai = o.AddComponent<AIidentifier>();
        ai.type = "altar";
        ai.interestWithoutGoat = 150;
    }
}
