using UnityEngine;

// A coin: spawn throws it from where it was put at (vx, vy) (pixels a second), slowed each frame by speed (none when
// 0); it stays in the arena, drifts to the goat with the magnet (away from a goat with the reverse magnet), and a
// goat's collector touching it takes it (MainChar.GetCoin) once it has flown a few frames. Its level (0 to 3) gives
// pts. target is the goat whose points it carries; the static chars are all the goats of the match. The coins left at
// the finish go back to their pool with the match's remains ("destroyRemains").
public class PointsOrb : MonoBehaviour, IPoolable
{
    public static MainChar[] chars = new MainChar[0];
    static readonly int[] values = { 3, 10, 50, 200 };

    public MainChar target;
    public int pts;
    public bool directPts;
    public bool comesFromBat;
    public bool isSmallTarget;
    public bool isYoung;

    Puppet pup;
    Vector2 v;
    float frict;
    int age;
    bool taken;

    public void init()
    {
        pup = GetComponent<Puppet>();
        similiInit();
    }

    public void similiInit()
    {
        pup.SetUpdate(update, "mainUpdate");
    }

    public void spawn(float vx, float vy, float speed, int pts, MainChar target, bool lost = false, bool colored = false, bool hitByCross = false, bool shoots = false, bool isSmallTarget = false)
    {
        this.pts = values[Mathf.Clamp(pts, 0, 3)];
        this.target = target;
        this.isSmallTarget = isSmallTarget;
        directPts = comesFromBat = taken = false;
        isYoung = true;
        age = 0;
        // Velocity is given per second and moved once per update, so 60 updates a second are
        // assumed: vx 120 moves 2 pixels a frame.
        v = new Vector2(vx, vy) / 60f;
        frict = speed;
        // Cancelling first keeps a coin reused from its pool from being listed twice.
        GameMaster.caller.CancelListen("destroyRemains", onFinishGame);
        GameMaster.caller.Listen("destroyRemains", onFinishGame);
    }

    // A coin left at the end of the match is one of its remains: it goes back to its pool.
    void onFinishGame()
    {
        GameMaster.caller.CancelListen("destroyRemains", onFinishGame);
        GetComponent<Pooled>().pool();
    }

    void update()
    {
        age++;
        isYoung = age < 60;
        Vector3 pos = transform.position;
        if (frict != 0)
        {
            // Without the zero check a speed of 0 would stop the coin instead of leaving it
            // unslowed.
            v *= frict;
        }
        MainChar magnet = MainChar.theOneWithTheMagnet;
        if (magnet != null && magnet != target)
        {
            Vector2 to = magnet.transform.position - pos;
            // The pull is 3000/(distance+1), kept within 0.5 to 4: at 999 pixels it is 3.
            v += to.normalized * Mathf.Clamp(3000f / (to.magnitude + 1), .5f, 4);
        }
        foreach (MainChar m in chars)
        {
            if (m != null && m.inverseMagnet && m != magnet)
            {
                Vector2 from = pos - m.transform.position;
                v += from.magnitude < 200 ? from.normalized * 2 : Vector2.zero;
            }
        }
        pos.x += v.x;
        pos.y += v.y;
        if (pos.x < 55 || pos.x > 1225)
        {
            v.x = -v.x;
            // Clamping back inside keeps the flipped velocity from flipping again next frame.
            pos.x = Mathf.Clamp(pos.x, 55, 1225);
        }
        if (pos.y < -675 || pos.y > -50)
        {
            v.y = -v.y;
            pos.y = Mathf.Clamp(pos.y, -675, -50);
        }
        transform.position = pos;
    }

    void OnTriggerStay(Collider other)
    {
        // taken stops a second collector touching in the same step from paying the coin again; age
        // 15 is the short flight before pickup.
        if (taken || age < 15 || other.gameObject.layer != LayerMask.NameToLayer("collectorCollision"))
        {
            return;
        }
        MainChar m = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<MainChar>() : null;
        if (m != null)
        {
            taken = true;
            m.GetCoin(this);
            GetComponent<Pooled>().pool();
        }
    }
}
