using UnityEngine;

public class MovingElement : MonoBehaviour
{
    public Caller caller = new Caller();
}
