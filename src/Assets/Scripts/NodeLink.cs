/// <summary>
/// Plain data: two node references, an integer distance and two flags.
/// </summary>
public class NodeLink
{
    public AIidentifier node;
    public AIPathNode startNode;
    public int distance;
    public bool available = true;
    public bool teleportLink;
}
