/*
 * Declares the class FPM, which has no fields or methods.
 */
using FindPairs;
using Holoville.HOTween;
using UnityEngine;

public class FPM
{
}
