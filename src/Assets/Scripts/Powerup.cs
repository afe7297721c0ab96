using UnityEngine;

public class Powerup : FollowingGoat
{
    public static float range;

    public string type;
    public bool teleporting;

    public void init2()
    {
    }

    public void initForGood()
    {
    }

    public void stopMeInitFlashAndStuff()
    {
    }

    public void fromMask(int m)
    {
    }

    public void goScale(Vector3 s)
    {
    }

    public void updateArea()
    {
    }

    public void unteleport()
    {
    }

    public void getRemoved()
    {
    }
}
