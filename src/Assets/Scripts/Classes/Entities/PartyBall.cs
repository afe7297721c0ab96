using UnityEngine;

public class PartyBall : MonoBehaviour
{
    public void getKicked(MainChar by, Vector2 dir)
    {
    }
}
