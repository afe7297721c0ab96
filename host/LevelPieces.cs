// The pieces of each level that act on the goats, added to the generic level under the level's name: blank
// placeholders with the components and children their code looks up, away from the spawn points (floor y -690 top,
// walls' faces at x 40 and 1240). Also the pooled prefabs they make, and the goats' collector's mediator (the goat).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each register() that wraps level builders stacks on the wrapper before it: this one wraps
/// whatever builder each "level_" name holds when it runs, so pieces are added after that builder's
/// objects.
/// </summary>
public static class LevelPieces
{
    public static void register()
    {
        // The keys are copied to a list first, because the loop assigns into the same dictionary
        // it walks.
        foreach (string n in new List<string>(EngineLoop.scenes.Keys))
        {
            // Each iteration has its own level and n, so every wrapper calls the builder stored
            // under its own name, not the last one seen.
            System.Action level = EngineLoop.scenes[n];
            // Null builders and names without the "level_" prefix are left as they are.
            if (level != null && n.StartsWith("level_"))
            {
                // One EngineLoop.build runs the old builder and then this level's pieces. For
                // example, "level_04_jungle" gets the generic level and then its branch and
                // bouncer.
                EngineLoop.scenes[n] = delegate { EngineLoop.build(delegate { level(); pieces(n); }); };
            }
        }
        foreach (string path in new string[] { "MainChars/MainChar", "MainChars/AI Char" })
        {
            // The goat prefabs must already be stored under both paths, each with a
            // "collectorCollision" child holding a ColliderContainer; that container's mediator
            // becomes the goat's MainChar.
            GameObject goat = (GameObject)EngineLoop.resources[path];
            goat.transform.FindChild("collectorCollision").GetComponent<ColliderContainer>().mediator = goat.GetComponent<MainChar>();
        }
        GameObject egg = EffectPrefabs.pooled("hatchingEgg", ActiveState.Play);
        // The hatching egg is a 40 x 40 trigger on layer 0.
        box(egg, 40, 40, true, 0);
        egg.AddComponent<FollowingEgg>();
        EffectPrefabs.pooled("ArrowTeleport", ActiveState.Play).AddComponent<ArrowTeleport>();
        // ElecBall gets the same children and colliders as the underwater level's trapping bubble.
        bubble(EffectPrefabs.pooled("ElecBall", ActiveState.Play));
    }

    static void pieces(string level)
    {
        // A level name with no case here gets only the generic level.
        switch (level)
        {
            case "level_01_toto":
                GameObject god = piece("totoGodFace", null, 640, -150);
                foreach (string c in new string[] { "eye_left_top", "eye_left_bot", "eye_right_top", "eye_right_bot", "jaws" })
                {
                    // The five face parts sit at the face's origin and exist before TotoGodFace is
                    // added.
                    piece(c, god.transform, 0, 0);
                }
                god.AddComponent<TotoGodFace>();
                break;
            case "level_03_mine":
                // The plain block is type 2 at the left; the type 1 block at the right holds a
                // coin.
                block("block", 60, 2, false);
                block("blockCoin", 1220, 1, true);
                break;
            case "level_04_jungle":
                GameObject trees = piece("treeLevelSyncher", null, 0, 0);
                GameObject branch = piece("branch", trees.transform, 640, -380);
                box(branch, 160, 20, false, 0);
                branch.AddComponent<MovingElement>().travel = new Vector3(0, 60, 0);
                // The syncher is added after its branch child exists.
                trees.AddComponent<TreeLevelSyncher>();
                GameObject bouncer = piece("bouncer", null, 1220, -400);
                box(bouncer, 40, 120, false, 0);
                bouncer.AddComponent<Bouncer>();
                break;
            case "level_05_underwater":
                bubble(piece("trappingBubble", null, 1100, -350));
                GameObject ball = piece("electricBall", null, 300, -350);
                ball.AddComponent<Rigidbody>();
                ball.AddComponent<SphereCollider>().radius = 25;
                // Both trigger spheres (28) are larger than the ball's solid sphere (25), on
                // separate layers.
                sphere(piece("attackCollision", ball.transform, 0, 0), 28, "attackCollision");
                sphere(piece("weakCollision", ball.transform, 0, 0), 28, "weakCollision");
                ball.AddComponent<ElectricBall>();
                ball.AddComponent<PartyBall>();
                GameObject rock = piece("rock", null, 640, -120);
                box(rock, 80, 30, false, 0);
                // The rock moves 60 down and sends "shatter" at the end of its travel, with the
                // Shatterer's clips.
                MovingElement e = rock.AddComponent<MovingElement>();
                e.travel = new Vector3(0, -60, 0);
                e.endSignal = "shatter";
                Shatterer s = rock.AddComponent<Shatterer>();
                s.shatterClip = "targetShatters";
                s.bubbleClip = "bubbleParticle_1";
                break;
            case "level_06_volcano":
                GameObject lava = piece("lava", null, 640, -1258);
                // The surface is a 1200 x 1000 hurting trigger under the lava object.
                hurt(piece("lavaSurface", lava.transform, 0, -1160), 1200, 1000);
                lava.AddComponent<Lava>().colIdentity = "lava";
                GameObject pools = piece("lavaColliders", null, 0, 0);
                hurt(piece("lavaFall", pools.transform, 1225, -300), 30, 200);
                pools.AddComponent<LavaCollidersContainer>();
                DelayedExplosion d = piece("volcanoProp", null, 640, -80).AddComponent<DelayedExplosion>();
                d.delay = 20;
                d.explosionClip = "particles/totoParticles";
                GameObject geyser = piece("geyser", null, 1180, -650);
                // The geyser is a trigger on the attack layer, pushing with dir 1.
                box(geyser, 40, 80, true, LayerMask.NameToLayer("attackCollision"));
                geyser.AddComponent<Propeller>().dir = 1;
                geyser.AddComponent<PropellerBubble>();
                break;
            case "level_10_teleport":
                GameObject area = piece("oneWayArea", null, 80, -620);
                box(area, 80, 140, true, 0);
                area.AddComponent<OneWayAreaSwitch>();
                // The gate is a solid 10 x 140 wall inside the 80 x 140 trigger area.
                GameObject gate = piece("gate", area.transform, 50, 0);
                box(gate, 10, 140, false, 0);
                // The gate's own AIPathNode becomes its myNode.
                gate.AddComponent<GoatGate>().myNode = gate.AddComponent<AIPathNode>();
                // Both teleports use helper teleport(), with dirs 1 (left) and 3 (right).
                teleport("teleportLeft", 60, 1);
                teleport("teleportRight", 1220, 3);
                break;
            case "level_13_BreedingNest":
                GameObject dispenser = piece("eggDispenser", null, 1180, -655);
                // The dispenser's AIidentifier keeps its default fields.
                dispenser.AddComponent<AIidentifier>();
                dispenser.AddComponent<EggDispenser>();
                piece("pulser", null, 0, 0).AddComponent<FollowingEggPulserBatCaller>();
                break;
        }
    }

    // A placeholder running with the game (a sprite and a Puppet).
    static GameObject piece(string name, Transform parent, float x, float y)
    {
        GameObject g = Skeleton.node(name, parent, x, y);
        g.AddComponent<tk2dSprite>();
        g.AddComponent<Puppet>().activeState = ActiveState.Play;
        return g;
    }

    static void box(GameObject g, float w, float h, bool trigger, int layer)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(w, h, 400);
        b.isTrigger = trigger;
        // Layer 0 is Unity's Default layer; the collider is always 400 deep in z.
        g.layer = layer;
    }

    static void sphere(GameObject g, float r, string layer)
    {
        SphereCollider c = g.AddComponent<SphereCollider>();
        c.radius = r;
        // These spheres are always triggers; the layer comes from its name.
        c.isTrigger = true;
        g.layer = LayerMask.NameToLayer(layer);
    }

    // Lava that burns what it touches (HurtCollision "lava").
    static void hurt(GameObject g, float w, float h)
    {
        box(g, w, h, true, LayerMask.NameToLayer("attackCollision"));
        HurtCollision c = g.AddComponent<HurtCollision>();
        // colIdentity is a non-public instance field, so it is set through reflection.
        typeof(HurtCollision).GetField("colIdentity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, "lava");
    }

    static void block(string name, float x, int type, bool coin)
    {
        // Blocks stand at y -500 as solid 40 x 40 boxes.
        GameObject g = piece(name, null, x, -500);
        box(g, 40, 40, false, 0);
        DestroyableBlock b = g.AddComponent<DestroyableBlock>();
        b.type = type;
        b.containCoin = coin;
    }

    // A trapping bubble (the level's, or the electric one given at spawn in underwater Collector).
    static void bubble(GameObject b)
    {
        b.AddComponent<Rigidbody>();
        // A solid 40-radius body with a 40-radius collector trigger and a 70 x 70 trigger box, all
        // built before TrappingBubble is added.
        b.AddComponent<SphereCollider>().radius = 40;
        GameObject collector = piece("collectorCollision", b.transform, 0, 0);
        sphere(collector, 40, "collectorCollision");
        collector.AddComponent<ColliderContainer>();
        box(piece("colliderContainer", b.transform, 0, 0), 70, 70, true, 0);
        piece("bubbleMaker", b.transform, 30, 0);
        b.AddComponent<TrappingBubble>();
    }

    static void teleport(string name, float x, int dir)
    {
        // Teleports stand at y -300 as 40 x 80 triggers, each with an arrow generator child.
        GameObject t = piece(name, null, x, -300);
        box(t, 40, 80, true, 0);
        t.AddComponent<TeleportOut>().dir = dir;
        piece("arrows", t.transform, 0, 0).AddComponent<ArrowTeleportGenerator>();
    }
}
