using System.Collections.Generic;
using UnityEngine;

// A node of the level's path graph (isNode), or a moving point that paths start from or lead to (a goat's ider).
// The level's nodes link to each other where they see each other (nothing of the ground layer between them); a
// goat's node links, when its AI looks for a path, to the level's nodes it sees.
public class AIPathNode : AIidentifier
{
    /// <summary>
    /// Single-layer bit masks, 1 &lt;&lt; 15 and 1 &lt;&lt; 18. Since they share no bit, adding
    /// them forms the mask of both layers.
    /// </summary>
    public const int groundMask = 32768, goatBlockMask = 262144;
    public const float linkRange = 450f;

    static List<AIPathNode> nodes = new List<AIPathNode>();
    static float[,] dists;
    static bool linked;

    public bool propagateMe;
    public int propagatedInterestWithGoat;
    public int propagatedInterestWithoutGoat;
    public List<NodeLink> links = new List<NodeLink>();
    public List<AIidentifier> attached = new List<AIidentifier>();
    int index = -1;

    protected override void Awake()
    {
        base.Awake();
        // Powerup identifiers can be nodes but never join the graph. Any new node marks the graph
        // for rebuilding.
        if (isNode && type != "powerup")
        {
            nodes.Add(this);
            linked = false;
        }
    }

    // a new level: no nodes, no points of interest, no AI
    public static void reset()
    {
        nodes.Clear();
        shown.Clear();
        linked = false;
        MainCharAI.reset();
    }

    // the level's nodes, linked, with the shortest distances between them along the links
    public static List<AIPathNode> graph()
    {
        if (linked)
        {
            return nodes;
        }
        linked = true;
        // Drops destroyed nodes, which compare equal to null, before indexes are given out.
        nodes.RemoveAll(n => n == null);
        int c = nodes.Count, i, j, k;
        dists = new float[c, c];
        for (i = 0; i < c; i++)
        {
            // index points into dists. It is valid only until the next rebuild, which distance()
            // checks.
            nodes[i].index = i;
            nodes[i].links.Clear();
        }
        for (i = 0; i < c; i++)
        {
            for (j = 0; j < c; j++)
            {
                dists[i, j] = i == j ? 0 : float.PositiveInfinity;
                // Links and dists are one-way: from i, a ray to j with no ground in between, up to
                // 450. Pairs out of reach keep infinity.
                if (i != j && nodes[i].sees(nodes[j].trans.position, groundMask, linkRange))
                {
                    nodes[i].links.Add(nodes[i].linkTo(nodes[j]));
                    dists[i, j] = nodes[i].links[nodes[i].links.Count - 1].distance;
                }
            }
        }
        // Shortest paths over all pairs, with k as the outer loop. The cost is c³: 30 nodes take
        // 27 000 steps, each time the graph is rebuilt. Unconnected pairs stay infinite.
        for (k = 0; k < c; k++)
        {
            for (i = 0; i < c; i++)
            {
                for (j = 0; j < c; j++)
                {
                    dists[i, j] = Mathf.Min(dists[i, j], dists[i, k] + dists[k, j]);
                }
            }
        }
        return nodes;
    }

    public static float distance(AIPathNode a, AIPathNode b)
    {
        graph();
        // A node not in the current graph, or one indexed before a rebuild, is infinitely far.
        if (a.index < 0 || b.index < 0 || a.index >= nodes.Count || b.index >= nodes.Count || nodes[a.index] != a || nodes[b.index] != b)
        {
            return float.PositiveInfinity;
        }
        return dists[a.index, b.index];
    }

    // the nearest level node seen from pos, else the nearest one
    public static AIPathNode nearest(Vector3 pos)
    {
        AIPathNode best = null, bestSeen = null;
        float d = float.MaxValue, dSeen = float.MaxValue;
        foreach (AIPathNode n in graph())
        {
            // Compares squared distances in x and y only.
            float l = ((Vector2)(n.trans.position - pos)).sqrMagnitude;
            if (l < d)
            {
                d = l;
                best = n;
            }
            // Sight here has no range limit. The range limit applies only to graph links.
            if (l < dSeen && n.sees(pos, groundMask, float.MaxValue))
            {
                dSeen = l;
                bestSeen = n;
            }
        }
        return bestSeen != null ? bestSeen : best;
    }

    bool sees(Vector3 pos, int mask, float range)
    {
        Vector2 diff = (Vector2)(pos - trans.position);
        // A ray from this node toward pos. Ground that touches pos past the ray's length does not
        // count.
        return diff.magnitude <= range && !Physics.Raycast(new Ray(trans.position, (Vector3)diff.normalized), diff.magnitude, mask);
    }

    NodeLink linkTo(AIidentifier n)
    {
        NodeLink l = new NodeLink();
        l.startNode = this;
        l.node = n;
        // The distance is truncated to whole pixels.
        l.distance = (int)((Vector2)(n.trans.position - trans.position)).magnitude;
        return l;
    }

    // no node is in a path yet
    public static void beginPathfinding()
    {
        foreach (AIPathNode n in graph())
        {
            n.inPath = false;
        }
    }

    // a path starts from this moving node
    public void beginPathfindingSession()
    {
        inPath = true;
        links.Clear();
    }

    // links this moving node to the level's nodes it sees (through goat gates too unless it has the goat), or
    // to its nearest node when it sees none
    public void findNodes(bool withGoat, bool first, bool hasTheGoat)
    {
        // Without the goat, goat gates are neither ray blockers nor skipped nodes.
        int mask = hasTheGoat ? groundMask + goatBlockMask : groundMask;
        foreach (AIPathNode n in graph())
        {
            if (n != this && (!hasTheGoat || !n.stopsTheGoat) && sees(n.trans.position, mask, first ? linkRange : float.MaxValue))
            {
                links.Add(linkTo(n));
            }
        }
        // First only linkRange is tried, then unlimited range once (first is false there, so it
        // recurses at most once). Then the goat's own level node is used.
        if (links.Count == 0)
        {
            if (first)
            {
                findNodes(withGoat, false, hasTheGoat);
            }
            else if (myNode != null)
            {
                links.Add(linkTo(myNode));
            }
        }
    }

    // the last step of a path: from this node to the target hanging from it
    public AIPathNodeInfoInCalc finalizePath(AIidentifier target, int count, int depth)
    {
        return new AIPathNodeInfoInCalc(linkTo(target), count);
    }

    // what a goat heading for this node goes for: the most interesting point of interest hanging from it
    public AIidentifier bestTarget(MainCharAI c)
    {
        bool withGoat = MainChar.theOneWithTheGoat == c;
        AIidentifier best = null;
        // The floor is 0: only positive interest wins. With none, the result is null and the
        // caller falls back to the node.
        float bestVal = 0;
        foreach (AIidentifier o in attached)
        {
            if (o == null || !o.appeared || o.gameObject == c.gameObject || o.teleportOut || (o.myChar != null && o.myChar.allegiance == c.allegiance))
            {
                continue;
            }
            float v = withGoat ? o.interestWithGoat : o.interestWithoutGoat;
            if (v > bestVal)
            {
                bestVal = v;
                best = o;
            }
        }
        return best;
    }

    // the block on this node is broken: the way is open
    public void removeBlock()
    {
        myblock = false;
    }

    // the node is gone: its links are closed and the graph is made again
    public void destroyMe()
    {
        // Links to this node are marked unavailable, not removed. Paths already holding them see
        // the change; MainCharAI drops a path on an unavailable link.
        foreach (AIPathNode n in nodes)
        {
            foreach (NodeLink l in n.links)
            {
                if (l.node == this)
                {
                    l.available = false;
                }
            }
        }
        nodes.Remove(this);
        linked = false;
        disappear();
    }
}
