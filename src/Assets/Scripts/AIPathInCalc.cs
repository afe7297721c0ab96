/*
 * Holds one candidate AI route as link steps, along with its total length and interest. Add and
 * removeLast keep length equal to the sum of the link distances. Clone forks a prefix so a stored
 * branch can be tried. compile recomputes both totals from scratch, using either the with-goat or
 * the without-goat interest.
 */
using System.Collections.Generic;

public class AIPathInCalc
{
    public List<AIPathNodeInfoInCalc> path = new List<AIPathNodeInfoInCalc>();
    public List<AIPathNodeInfoInCalc> allLinkInfos = new List<AIPathNodeInfoInCalc>();
    public float length;
    public float interest;
    public bool finishesRight = true;

    public void Add(AIPathNodeInfoInCalc i)
    {
        path.Add(i);
        length += i.link.distance;
    }

    public void removeLast()
    {
        // This needs a non-empty path, because path[-1] on an empty list throws.
        length -= path[path.Count - 1].link.distance;
        path.RemoveAt(path.Count - 1);
    }

    // the path up to the node where the branch i starts, with the branches not yet tried
    public AIPathInCalc Clone(AIPathNodeInfoInCalc i)
    {
        AIPathInCalc c = new AIPathInCalc();
        int w = -1;
        // Copying runs up to and including the step whose link reaches i's start node; if no step
        // matches, the whole path is copied.
        while (++w < path.Count)
        {
            c.Add(path[w]);
            if (path[w].link.node == i.link.startNode)
                break;
        }
        // The clone gets a new list that holds the same branch objects.
        c.allLinkInfos.AddRange(allLinkInfos);
        return c;
    }

    // sums the length and the interest of the nodes along the path
    public void compile(bool withGoat)
    {
        length = 0;
        interest = 0;
        int w = path.Count;
        while (w-- > 0)
        {
            AIPathNodeInfoInCalc i = path[w];
            length += i.link.distance;
            AIidentifier n = i.link.node;
            AIPathNode node = n as AIPathNode;
            if (withGoat)
                interest += n.interestWithGoat + (node != null ? node.propagatedInterestWithGoat : 0);
            else
                interest += n.interestWithoutGoat + (node != null ? node.propagatedInterestWithoutGoat : 0);
        }
    }
}
