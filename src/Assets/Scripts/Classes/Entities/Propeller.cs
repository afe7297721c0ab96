using UnityEngine;

// A geyser: a trigger on the attackCollision layer. A goat whose body touches it is told so (weakCollision with the
// tag "geyser") and is launched by MainChar.onGeyser in the geyser's direction dir (1 up, 2 left, 3 down, 4 right).
public class Propeller : MonoBehaviour
{
    public int dir;

    void attackCollision(CollisionInfo inf)
    {
        if (!inf.answering)
        {
            inf.toucher.SendMessage("weakCollision", new CollisionInfo(this, "geyser", true), SendMessageOptions.DontRequireReceiver);
        }
    }
}
