/// <summary>
/// One path step: the link it takes, its path index, and its heading score.
/// </summary>
public class AIPathNodeInfoInCalc
{
    public NodeLink link;
    public int index;
    public float dot;

    public AIPathNodeInfoInCalc(NodeLink link, int index)
    {
        this.link = link;
        this.index = index;
    }
}
