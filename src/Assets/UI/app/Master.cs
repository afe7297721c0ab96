using UnityEngine;

public static class Master {
    private static GameStats _stats;
    public static GameStats stats {
        get {
            if (_caller == null) {
                start(false);
            }
            return _stats;
        }
        set {
            _stats = value;
        }
    }
    private static Caller _caller;
    public static Caller caller
    {
        get
        {
            if (_caller == null) {
                start(false);
            }
            return _caller;
        }
    }
    #region start
	public static void setPlatform(){
		Application.targetFrameRate = 60;
        #if UNITY_EDITOR
        Screen.SetResolution(1280, 720, true);
        #else
        Screen.SetResolution(1280, 720, true);
        #endif
    	tv.ouya.console.api.OuyaController.showCursor(false);
	}
    private static bool started;
    public static void start(bool fromStub = false) {
        if (started) {
            return;
        }
        started = true;
		setPlatform();
        _caller = new Caller();
        if (!UI.exists && !fromStub)
        {
            Application.LoadLevelAdditive("UI");
        }
        else {
            PuppetMaster.gameState = ActiveState.Interface;
        }
        StatsCentral.canSave = true;
        (Object.Instantiate(Resources.Load("_stats")) as GameObject).GetComponent<StatsCentral>().init();
        PuppetMaster.WaitToDo(StatsCentral.load, 1);
        UI.begin();
        Application.targetFrameRate = 60;
    }
    #endregion
    public static void resetSave() {
        StatsCentral.reset();
        MissionMaster.resetAll();
        MissionMaster.save();
        StatsCentral.save();
    }
}
