using UnityEngine;

public class TeleportOut : MonoBehaviour
{
    public static int currentDest;
}
