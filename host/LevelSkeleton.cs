// Unity's level scenes and goat prefabs, which are not in the repository: skeletons of blank placeholders. One generic
// level (a floor, a ceiling, two walls, four spawn points, the cameras and the Initializer) stands for every level name; the
// goat prefabs carry the children and components that MainChar looks up; the hud holds the three in-match rankers.
using System.Collections.Generic;
using UnityEngine;

public static class LevelSkeleton
{
    public static void register()
    {
        foreach (string layer in new string[] { "mainChar", "attackCollision", "weakCollision", "goatCollider", "collectorCollision" })
        {
            EngineLoop.layers[layer] = 16 + EngineLoop.layers.Count; // past ground (15) and goat gates (18), which the AI casts at
        }
        int goats = LayerMask.NameToLayer("mainChar");
        Physics.IgnoreLayerCollision(goats, goats, true);
        List<string> names = new List<string> { "level_10_teleport" };
        foreach (LevelInfo l in FPI.levels)
        {
            names.Add(l.systemName);
        }
        foreach (string n in names)
        {
            EngineLoop.scenes[n] = delegate { EngineLoop.build(level); };
        }
        EngineLoop.scenes["dummy"] = null;
        EngineLoop.build(delegate
        {
            goat("MainChars/MainChar", typeof(MainChar));
            goat("MainChars/AI Char", typeof(MainCharAI));
        });
        AIPathSkeleton.register();
    }

    static void box(string name, float x, float y, float w, float h, float d = 400)
    {
        Skeleton.node(name, null, x, y).AddComponent<BoxCollider>().size = new Vector3(w, h, d);
    }

    // The screen is 1280 x 720 pixels, y going down from 0; the goats are kept within x 40..1240 and y -690..-35.
    static void level()
    {
        GameObject shaker = Skeleton.node("GameplayCam", null, 0, 0);
        shaker.AddComponent<CamPuppet>();
        shaker.AddComponent<Shaker>();
        GameObject cam = Skeleton.node("cam", shaker.transform, 640, -360);
        cam.AddComponent<Camera>();
        cam.AddComponent<tk2dCamera>();
        cam.AddComponent<AdjustmentCamera>();
        box("floor", 640, -710, 1280, 40);
        // its face at y -35, as thick as a geyser ride's step (38 a frame) and deep enough for a goat's collider
        // moved back through the level (MainChar.moveColliderBack): the ride ends on it
        box("ceiling", 640, 165, 1280, 400, 1200);
        box("wallLeft", 20, -360, 40, 720);
        box("wallRight", 1260, -360, 40, 720);
        for (int i = 0; i < 4; i++)
        {
            Skeleton.node("SpawnPoint" + (i + 1), null, 200 + i * 290, -660).AddComponent<SpawnPoint>();
        }
        Skeleton.node("Initializer", null, 0, 0).AddComponent<Initializer>();
    }

    // Built whole, then made a prefab (so that nothing in it wakes).
    static void goat(string path, System.Type type)
    {
        GameObject g = new GameObject(path.Substring(path.IndexOf('/') + 1));
        GameObject sphere = Skeleton.node("Sphere", g.transform, 0, 0);
        sphere.AddComponent<SphereCollider>().radius = 12;
        sphere.layer = LayerMask.NameToLayer("mainChar"); // the goat's body when its box is off (a CPU, a ghost)
        GameObject attack = Skeleton.node("attackCollision", g.transform, 0, 0);
        attack.layer = LayerMask.NameToLayer("attackCollision");
        BoxCollider a = attack.AddComponent<BoxCollider>();
        a.size = new Vector3(30, 36, 400);
        a.isTrigger = true;
        GameObject collector = Skeleton.node("collectorCollision", g.transform, 0, 0);
        collector.layer = LayerMask.NameToLayer("collectorCollision");
        SphereCollider c = collector.AddComponent<SphereCollider>();
        c.radius = 18;
        c.isTrigger = true;
        collector.AddComponent<ColliderContainer>();
        g.layer = LayerMask.NameToLayer("mainChar");
        g.AddComponent<Puppet>().activeState = ActiveState.Play;
        g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>().size = new Vector3(24, 30, 400);
        g.AddComponent<tk2dSprite>();
        g.AddComponent<tk2dSpriteAnimator>();
        g.AddComponent<MultiPlayerInterface>();
        g.AddComponent<AIPathNode>();
        g.AddComponent<Flasher>();
        g.AddComponent<BlinkingFlashInvisible>();
        MainChar m = (MainChar)g.AddComponent(type);
        m.anims = new tk2dSpriteAnimation[4];
        m.fonts = new tk2dFontData[4];
        m.colors = new Color[] { Color.blue, Color.red, Color.yellow, Color.green };
        m.dashLines = new tk2dSprite[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject art = EngineLoop.prefab(path + "Art" + i);
            m.anims[i] = art.AddComponent<tk2dSpriteAnimation>();
            m.fonts[i] = art.AddComponent<tk2dFontData>();
            m.dashLines[i] = EngineLoop.prefab(path + "DashLine" + i).AddComponent<tk2dSprite>();
        }
        EngineLoop.resources[path] = g;
    }

    // The in-match rankers of the hud page (classic, team, Explosive Goat, Collector) and the pin over the leader.
    public static void hud(Transform hudPage)
    {
        ranker("GameRanker", hudPage, typeof(GameRanker));
        ranker("GameRankerTeam", hudPage, typeof(GameRanker));
        ranker("GameRankerBomb", hudPage, typeof(BombModeRanker));
        ranker("TargetChallengeMode", hudPage, typeof(TargetChallengeMode));
        GameObject pin = Skeleton.node("goatPin", hudPage.parent, 0, 0);
        pin.AddComponent<Puppet>().activeState = ActiveState.Generic;
        pin.AddComponent<GoatPin>();
    }

    static void ranker(string name, Transform parent, System.Type type)
    {
        GameObject r = Skeleton.node(name, parent, 0, 0);
        r.AddComponent<Puppet>().activeState = ActiveState.Generic;
        GameObject leader = Skeleton.node("leader", r.transform, 0, 0);
        leader.AddComponent<tk2dSprite>();
        foreach (string t in new string[] { "timeline", "timeline2" })
        {
            GameObject timeline = Skeleton.node(t, leader.transform, 0, 0);
            timeline.AddComponent<tk2dClippedSprite>();
            timeline.AddComponent<Puppet>().activeState = ActiveState.Generic;
            timeline.AddComponent<Flasher>();
        }
        Skeleton.node("points", leader.transform, 0, 0).AddComponent<tk2dTextMesh>();
        Skeleton.node("edge", leader.transform, 0, 0).AddComponent<MeshRenderer>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject avatar = Skeleton.node("ingameRanking" + i, r.transform, 0, -40 * i);
            avatar.AddComponent<tk2dSprite>();
            avatar.AddComponent<Puppet>().activeState = ActiveState.Generic;
            avatar.AddComponent<Flasher>();
            Skeleton.node("dead", avatar.transform, 0, 0).AddComponent<MeshRenderer>();
            if (name == "GameRankerTeam")
            {
                avatar.AddComponent<GameRankerTeamAvatar>();
                Skeleton.node("player1", avatar.transform, 0, 0).AddComponent<tk2dSprite>();
                Skeleton.node("player2", avatar.transform, 0, 0).AddComponent<tk2dSprite>();
            }
        }
        r.AddComponent(type);
    }
}
