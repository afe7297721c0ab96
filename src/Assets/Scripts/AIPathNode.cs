using System.Collections.Generic;
using UnityEngine;

public class AIPathNode : AIidentifier
{
    static List<AIPathNode> nodes = new List<AIPathNode>();

    public bool propagateMe;
    public int propagatedInterestWithGoat;
    public int propagatedInterestWithoutGoat;

    protected override void Awake()
    {
        base.Awake();
        isNode = true;
        nodes.Add(this);
    }

    public static void reset()
    {
        nodes.Clear();
    }

    public static void beginPathfinding()
    {
    }

    public void beginPathfindingSession()
    {
    }

    public void findNodes(bool withGoat, bool first, bool hasTheGoat)
    {
    }

    public AIPathNodeInfoInCalc finalizePath(AIidentifier target, int count, int depth)
    {
        return null;
    }

    public AIidentifier bestTarget(MainCharAI c)
    {
        return null;
    }

    public void removeBlock()
    {
    }

    public void destroyMe()
    {
    }
}
