using System.Collections.Generic;
using UnityEngine;

// A teleport of the level (a trigger). A goat whose body touches it vanishes (MainChar.getTeleported) and, some frames
// later, pops out of another teleport, pushed the way that one faces (dir: 0 up, 1 right, 2 down, 3 left). That way
// is currentDest, which the arrows of the exits follow; "fadeOutNowCauseSomeoneJustPopedOut" fades them.
public class TeleportOut : MonoBehaviour
{
    public static int currentDest;
    public int dir;
    public int travelFrames = 30;
    static List<TeleportOut> all = new List<TeleportOut>();
    static readonly Vector3[] ways = { Vector3.up, Vector3.right, Vector3.down, Vector3.left };

    void Awake()
    {
        all.RemoveAll(t => t == null);
        all.Add(this);
    }

    void OnTriggerStay(Collider other)
    {
        Rigidbody r = other.attachedRigidbody;
        MainChar m = r != null ? r.GetComponent<MainChar>() : null;
        if (m == null || other != m.collider || !m.collider.enabled || all.Count < 2)
        {
            return;
        }
        TeleportOut exit = all[(all.IndexOf(this) + Random.Range(1, all.Count)) % all.Count];
        currentDest = exit.dir;
        m.getTeleported();
        PuppetMaster.WaitToDo(() => exit.popOut(m), travelFrames, ActiveState.Play);
    }

    void popOut(MainChar m)
    {
        if (m == null)
        {
            return;
        }
        Vector3 p = transform.position + ways[dir] * 60;
        p.z = 0;
        m.transform.position = p;
        m.unTeleport();
        m.vX = ways[dir].x * 12;
        m.vY = ways[dir].y * 12;
        GameMaster.caller.Call("fadeOutNowCauseSomeoneJustPopedOut");
    }
}
