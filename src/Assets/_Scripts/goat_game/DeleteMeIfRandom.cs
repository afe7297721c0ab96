/*
 * Destroys its GameObject at start when the session's gameObjectNumToDelete equals this object's
 * configured number.
 */
using UnityEngine;


public class DeleteMeIfRandom : MonoBehaviour {
	
	public int DeleteMeIfMyNumIs;
	
	private int choosenNumToDelete;

	// Use this for initialization  
	void Start () 
	{
		choosenNumToDelete = FPI.sessionStats.gameObjectNumToDelete;
		{
			if(choosenNumToDelete == DeleteMeIfMyNumIs)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
