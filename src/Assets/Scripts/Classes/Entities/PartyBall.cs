using UnityEngine;

// A ball to kick (tag "ball"): a goat's attack touching it tells the goat "attackCollision", and the goat (or its
// shield) kicks it the given way. An electric ball on it takes the kick itself (a way of length 1, as a bubble's
// getKicked); a plain ball flies off and slows down.
public class PartyBall : MonoBehaviour
{
    public MainChar lastKicker;

    public void getKicked(MainChar by, Vector2 dir)
    {
        lastKicker = by;
        Vector3 way = new Vector3(dir.x, dir.y, 0).normalized;
        ElectricBall elec = GetComponent<ElectricBall>();
        if (elec != null)
        {
            elec.getKicked(by, way);
        }
        else
        {
            rigidbody.velocity = way * 1000;
        }
    }

    void FixedUpdate()
    {
        if (GetComponent<ElectricBall>() == null)
        {
            rigidbody.velocity *= 0.96f;
        }
    }

    void OnTriggerStay(Collider other)
    {
        Rigidbody r = other.attachedRigidbody;
        if (other.gameObject.layer == LayerMask.NameToLayer("attackCollision") && r != null && r.GetComponent<MainChar>() != null)
        {
            r.SendMessage("attackCollision", new CollisionInfo(this, "ball"), SendMessageOptions.DontRequireReceiver);
        }
    }
}
