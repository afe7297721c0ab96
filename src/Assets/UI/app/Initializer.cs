using UnityEngine;

public class Initializer : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Awake starts a GameMaster session as soon as this scene loads.
        GameMaster.init(this,null);
	}

}
