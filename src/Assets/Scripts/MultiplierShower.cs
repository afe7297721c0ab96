using UnityEngine;

// The combo over a goat's head (MainChar.beginCombo): follows the goat as a carried goat does, without being one
// (no carrier change when it lands), and shows the multiplier ("x3") and the combo time left as a shrinking bar.
public class MultiplierShower : FollowingGoat
{
    tk2dTextMesh mult;
    tk2dClippedSprite timer;

    public override void Awake()
    {
        base.Awake();
        isPowerup = true;
        mult = transform.FindChild("mult").GetComponent<tk2dTextMesh>();
        timer = transform.FindChild("timer").GetComponent<tk2dClippedSprite>();
    }

    public void setMult(int m)
    {
        mult.text = "x" + m;
    }

    public void setTimer(float t)
    {
        timer.clipTopRight = new Vector2(Mathf.Clamp01(t), 1);
    }
}
