/*
 * Holds a list of linked objects set in the editor, and draws a coin icon at the node's position
 * in the scene view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestNode : MonoBehaviour {
	[SerializeField] public List<GameObject> setConnectedObjet;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		Gizmos.DrawIcon(transform.position, 
		                "coin.png", false);
	}
}
