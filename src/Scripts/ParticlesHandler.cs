/*
 * On Awake, adds the component whose type name is in behaviour to every direct child.
 */
using UnityEngine;

public class ParticlesHandler : MonoBehaviour {

	public string behaviour;

	void Awake ()
	{
		int i = transform.childCount;
		while ( i --> 0 )
		{
			transform.GetChild(i).gameObject.AddComponent(behaviour);
		}
	}
}
