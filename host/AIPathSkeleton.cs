// The AI's data in the generic level and the goat prefabs, which Unity's scenes and prefabs hold: the goats'
// identifiers are characters; two ledges (ground layer 15, what the AI's rays see) and the path nodes linking the
// floor, the ledges' sides and tops and the orb's place above the middle, each worth 50 to the goat's carrier
// (places to flee to).
using System.Collections.Generic;
using UnityEngine;

public static class AIPathSkeleton
{
    public const int ground = 15;
    public static readonly Vector2[] nodes = {
        new Vector2(100, -665), new Vector2(470, -665), new Vector2(640, -665), new Vector2(810, -665), new Vector2(1180, -665),
        new Vector2(100, -480), new Vector2(470, -480), new Vector2(810, -480), new Vector2(1180, -480),
        new Vector2(100, -315), new Vector2(500, -315), new Vector2(780, -315), new Vector2(1180, -315),
        new Vector2(300, -305), new Vector2(980, -305), new Vector2(640, -420),
    };

    public static void register()
    {
        foreach (string p in new string[] { "MainChars/MainChar", "MainChars/AI Char" })
        {
            AIPathNode ider = ((GameObject)Resources.Load(p)).GetComponent<AIPathNode>();
            ider.type = "character";
            ider.interestWithoutGoat = -1;
        }
        foreach (string n in new List<string>(EngineLoop.scenes.Keys))
        {
            System.Action level = EngineLoop.scenes[n];
            if (level != null && n.StartsWith("level_"))
            {
                EngineLoop.scenes[n] = delegate { level(); EngineLoop.build(build); };
            }
        }
    }

    static void build()
    {
        ledge("ledgeLeft", 300);
        ledge("ledgeRight", 980);
        for (int i = 0; i < nodes.Length; i++)
        {
            GameObject g = new GameObject(i == nodes.Length - 1 ? "orbNode" : "pathNode" + i);
            g.transform.position = new Vector3(nodes[i].x, nodes[i].y, 0);
            AIPathNode node = g.AddComponent<AIPathNode>();
            node.isNode = true;
            node.interestWithGoat = 50;
        }
    }

    // 240 wide, its top at y -330, above what a goat reaches dashing up from the floor
    static void ledge(string name, float x)
    {
        GameObject g = new GameObject(name);
        g.layer = ground;
        g.transform.position = new Vector3(x, -340, 0);
        g.AddComponent<BoxCollider>().size = new Vector3(240, 20, 400);
    }
}
