/*
 * Declares the class Global, which has no fields or methods.
 */
using Holoville.HOTween;
using UnityEngine;

public class Global
{
}
