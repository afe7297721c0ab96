using UnityEngine;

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

    protected virtual void Awake()
    {
        trans = transform;
    }

    public static void propagate()
    {
    }

    public void appear()
    {
        appeared = true;
        MainCharAI.addIdentifier(this);
    }

    public void disappear()
    {
        appeared = false;
        MainCharAI.removeIdentifier(this);
    }

    public AIPathNodeInfoInCalc getBestNode(AIPathNode targetNode, AIPathInCalc path, AIidentifier target, bool withGoat, bool knocking, bool hasTheGoat)
    {
        return null;
    }
}
