using System.Collections.Generic;
using UnityEngine;

// A point of interest for the AI (a goat, a power-up, a coin, a gem, a geyser, a path node): what it is worth to
// a goat with and without the goat, and the path node it hangs from (myNode), found every 4 frames by propagate.
public class AIidentifier : MonoBehaviour
{
    public Transform trans;
    public string type;
    public MainChar myChar;
    public AIPathNode myNode;
    public float interest;
    public int interestWithGoat;
    public int interestWithoutGoat;
    public bool appeared;
    public bool isNode;
    public bool inPath;
    public bool myblock;
    public bool stopsTheGoat;
    public bool teleportOut;

    public static List<AIidentifier> shown = new List<AIidentifier>();

    protected virtual void Awake()
    {
        trans = transform;
    }

    // in a level it shows itself (again, when a pooled coin comes back); the menu goats are not points of interest
    protected virtual void OnEnable()
    {
        Puppet p = GetComponent<Puppet>();
        if (p == null || p.activeState == ActiveState.Play)
        {
            appear();
        }
    }

    // a destroyed or put away point (the orb once its goat is taken, a broken block, a coin taken back to its
    // pool) is no goal any more
    protected virtual void OnDisable()
    {
        disappear();
    }

    // hangs every point of interest on the nearest path node it sees, then spreads the goats' interest over the
    // path graph, less and less with the distance along the links
    public static void propagate()
    {
        List<AIPathNode> nodes = AIPathNode.graph();
        int i = nodes.Count;
        while (i-- > 0)
        {
            nodes[i].propagatedInterestWithGoat = nodes[i].propagatedInterestWithoutGoat = 0;
            nodes[i].attached.Clear();
        }
        i = shown.Count;
        while (i-- > 0)
        {
            AIidentifier o = shown[i];
            if (o == null)
            {
                shown.RemoveAt(i);
                continue;
            }
            if (nodes.Contains(o as AIPathNode))
            {
                continue;
            }
            o.myNode = AIPathNode.nearest(o.trans.position);
            if (o.myNode == null)
            {
                continue;
            }
            o.myNode.attached.Add(o);
            AIPathNode p = o as AIPathNode;
            if (p == null || !p.propagateMe)
            {
                continue;
            }
            float start = ((Vector2)(o.trans.position - o.myNode.trans.position)).magnitude;
            int j = nodes.Count;
            while (j-- > 0)
            {
                float f = 150f / (150f + start + AIPathNode.distance(o.myNode, nodes[j]));
                nodes[j].propagatedInterestWithGoat += (int)(o.interestWithGoat * f);
                nodes[j].propagatedInterestWithoutGoat += (int)(o.interestWithoutGoat * f);
            }
        }
    }

    public void appear()
    {
        appeared = true;
        if (!shown.Contains(this))
        {
            shown.Add(this);
        }
        MainCharAI.addIdentifier(this);
    }

    public void disappear()
    {
        appeared = false;
        shown.Remove(this);
        MainCharAI.removeIdentifier(this);
    }

    // the next step from here towards targetNode (then target): the link that is open to this goat and shortest
    // over the graph; the other links are kept in the path as branches for alternative paths, with how much
    // they head towards the target (dot)
    public AIPathNodeInfoInCalc getBestNode(AIPathNode targetNode, AIPathInCalc path, AIidentifier target, bool withGoat, bool knocking, bool hasTheGoat)
    {
        AIPathNode self = this as AIPathNode;
        if (self == null)
        {
            return null;
        }
        List<NodeLink> links = self.links;
        Vector2 goal = (targetNode != null ? targetNode.trans.position : target.trans.position);
        AIPathNodeInfoInCalc best = null;
        float bestCost = float.MaxValue;
        int i = links.Count;
        while (i-- > 0)
        {
            NodeLink l = links[i];
            AIPathNode n = l.node as AIPathNode;
            if (!l.available || (l.node.inPath && l.node != targetNode) || (hasTheGoat && l.node.stopsTheGoat) || (withGoat && !knocking && l.node.myblock))
            {
                continue;
            }
            float cost = l.distance + (targetNode != null && n != null ? AIPathNode.distance(n, targetNode) : ((Vector2)l.node.trans.position - goal).magnitude);
            AIPathNodeInfoInCalc info = new AIPathNodeInfoInCalc(l, path.path.Count);
            info.dot = Vector2.Dot(((Vector2)(l.node.trans.position - trans.position)).normalized, (goal - (Vector2)trans.position).normalized);
            if (cost < bestCost)
            {
                if (best != null)
                {
                    path.allLinkInfos.Add(best);
                }
                best = info;
                bestCost = cost;
            }
            else
            {
                path.allLinkInfos.Add(info);
            }
        }
        if (best != null)
        {
            best.link.node.inPath = true;
        }
        return best;
    }
}
