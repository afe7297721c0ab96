using UnityEngine;

// The area past a one-way passage (a trigger), parent of its GoatGates. The goat carrier who enters it turns it on:
// the gates close behind him (GoatGate.switchState(1)) until the goat changes hands and they reset it.
public class OneWayAreaSwitch : MonoBehaviour
{
    bool on;

    public void turnOn()
    {
        if (on)
        {
            return;
        }
        on = true;
        foreach (GoatGate g in GetComponentsInChildren<GoatGate>())
        {
            g.switchState(1);
        }
    }

    public void reset()
    {
        on = false;
    }

    void OnTriggerStay(Collider other)
    {
        Rigidbody r = other.attachedRigidbody;
        MainChar m = r != null ? r.GetComponent<MainChar>() : null;
        if (m != null && m.hasTheGoat && other == m.collider)
        {
            turnOn();
        }
    }
}
