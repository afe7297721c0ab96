/*
 * Holds one MainChar as mediator, set through setMediator or directly.
 */
using UnityEngine;

public class ColliderContainer : MonoBehaviour
{
    public MainChar mediator;

    public void setMediator(MainChar m)
    {
        mediator = m;
    }
}
