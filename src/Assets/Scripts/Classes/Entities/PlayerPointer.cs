using UnityEngine;

// The pointer over a goat of the join room that no one has joined with yet: a following effect that shows the
// pad's number ("pointer_" + graph) and stays on the goat until the goat joins or leaves the screen (finishEffect).
public class PlayerPointer : FollowingEffect
{
    // i numbers the pointer; it is not a time: the pointer stays until finishEffect
    public override void init2(Transform toFol, float i)
    {
        toFollow = toFol;
        diff = transform.position - toFol.position;
    }

    public void changeGraph(string g)
    {
        spr.SetSprite("pointer_" + g);
    }
}
