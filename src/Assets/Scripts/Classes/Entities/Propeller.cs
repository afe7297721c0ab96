using UnityEngine;

public class Propeller : MonoBehaviour
{
    public int dir;
}
