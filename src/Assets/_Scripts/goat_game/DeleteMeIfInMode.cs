/*
 * Destroys its own GameObject at start when the session's current mode matches an enabled flag;
 * "Goat Chase" and "Team Goat" share one flag, while "Collector" and "Explosive Goat" each have
 * their own.
 */
using UnityEngine;


public class DeleteMeIfInMode : MonoBehaviour {
	
	public bool DeleteMeIfInClassicOrTeamMode;
	public bool DeleteMeIfInCollectorMode;
	public bool DeleteMeIfInExplosiveGoatMode;

	// Use this for initialization  
	void Start () 
	{
		if(FPI.sessionStats.currentMode == "Goat Chase" || FPI.sessionStats.currentMode == "Team Goat")
		{
			if(DeleteMeIfInClassicOrTeamMode == true)
			{
				Destroy(this.gameObject);
			}
		}
		if(FPI.sessionStats.currentMode == "Collector" && DeleteMeIfInCollectorMode == true)
		{
			Destroy(this.gameObject);
		}
		if(FPI.sessionStats.currentMode == "Explosive Goat" && DeleteMeIfInExplosiveGoatMode == true)
		{
			Destroy(this.gameObject);
		}
	}
}
