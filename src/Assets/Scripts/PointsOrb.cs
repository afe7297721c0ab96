using UnityEngine;

public class PointsOrb : MonoBehaviour
{
    public static MainChar[] chars = new MainChar[0];

    public MainChar target;
    public int pts;
    public bool directPts;
    public bool comesFromBat;
    public bool isSmallTarget;
    public bool isYoung;

    public void spawn(float vx, float vy, float speed, int pts, MainChar target, bool lost = false, bool colored = false, bool hitByCross = false, bool shoots = false, bool isSmallTarget = false)
    {
        this.pts = pts;
        this.target = target;
        this.isSmallTarget = isSmallTarget;
    }
}
