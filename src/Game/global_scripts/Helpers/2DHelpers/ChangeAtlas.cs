/*
 * Component that also runs in the editor, holding source and destination sprite collections, a
 * change flag and a name filter.
 */
#pragma warning disable 1591

using UnityEngine;

[ExecuteInEditMode]
public class ChangeAtlas : MonoBehaviour
{
	public tk2dSpriteCollection source;
	public tk2dSpriteCollection destination;
	public bool change;
	public string nameFilter = string.Empty;

	
	void Update ()
	{
	}
}
