using UnityEngine;

public class MultiplierShower : FollowingGoat
{
    public void setMult(int m)
    {
    }

    public void setTimer(float t)
    {
    }
}
