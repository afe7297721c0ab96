/*
 * Unity component with a static instance field and an empty Start method.
 */
using UnityEngine;

public class FPR : MonoBehaviour
{
    public static FPR instance;

    private void Start()
    {

	}
}
