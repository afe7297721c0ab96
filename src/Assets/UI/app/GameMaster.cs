/*
 * Runs one gameplay session on static state. The scene's Initializer calls init, which finds the
 * camera and shaker and hands init2 to PuppetMaster. init2 broadcasts "initialize", builds the
 * GameHelper, registers update and resumes play, then schedules initialized, which attaches the
 * FPI handlers to this caller and broadcasts "ready". Pause state lives in PuppetMaster.gameState,
 * and update is registered or removed under the key "updateForPause" whenever canPause changes.
 * endGameplay destroys the helper and the caller, so the next read of caller builds a new one.
 */
using UnityEngine;

public static class GameMaster {
    private static Caller _caller;
    public static Caller caller {
        get {
            // Created on first access and again after endGameplay sets it to null, so listeners
            // from a finished session are not carried into the next one.
            if (_caller == null) {
                _caller = new Caller();
            }
            return _caller;
        }
    }
    public static GameHelper helper;
    private static Initializer initializer;

    public static Camera cam;
    public static SessionStats mainStats;
    public static GameStats gameStats;

    public static Shaker camShaker;

    public static bool ready;
    
    private static string currentLevel;
    private static int _realTime = 0;
    public static int realTime {
        get {
            // The raw tick count is multiplied by 0.166666 and truncated, so 60 ticks read as 9,
            // not 10.
            return (int)(_realTime * 0.166666f);
        }
    }

    private static int _realTimeSession = 0;
    public static int realTimeSession {
        get {
            return (int)(_realTimeSession * 0.166666f);
        }
    }
    public static int whichPlayerPressed;
    public static void init(Initializer initializer,SessionStats mainStats) {
        // Reading Master.caller runs Master.start when it has not run yet; the empty listener is
        // cancelled only to cause that read.
        Master.caller.CancelListen("dummyToLoadTheGoddamnedMaster", delegate ()
        {

        });
        // The stats come from FPI.sessionStats, not from the mainStats argument.
        GameMaster.mainStats = FPI.sessionStats;
        GameMaster.initializer = initializer;
        _realTimeSession = _realTime = 0;
        // Found by object name, so the scene must contain objects named "GameplayCam" and "cam"
        // that carry these components.
        camShaker = GameObject.Find("GameplayCam").GetComponent<Shaker>();
        Puppet.SetCaller(ActiveState.Play,GameMaster.caller);

        GameMaster.cam = GameObject.Find("cam").GetComponent<Camera>();
        // init2 is handed to PuppetMaster with delay 0 under "waitInit" rather than called
        // directly here.
        PuppetMaster.WaitToDo(GameMaster.init2, 0, "waitInit");
        ready = true;
    }
    private static void init2() {
        // Listeners receive "initialize" before the GameHelper exists.
        GameMaster.caller.Call("initialize");
        GameMaster.helper = new GameHelper(GameMaster.initializer);
        GameMaster.helper.init();
        _realTimeSession = 0;
        PuppetMaster.SetUpdate(GameMaster.update,"updateForPause");
        // Sets gameState to playState, which replaces any pause state left from a previous
        // session.
        resume();
        // initialized is scheduled with delay 1, after the rest of init2 has run.
        PuppetMaster.WaitToDo(GameMaster.initialized, 1);
    }
    private static void initialized() {
        // Handlers are attached before "ready" is called below, so FPI.onGameReady receives that
        // call.
        GameMaster.caller.Listen("endGameplay", FPI.instance.onEndGameplay);
        GameMaster.caller.Listen("ready", FPI.instance.onGameReady);
        GameMaster.caller.Listen("failure", FPI.instance.onFailure);
        GameMaster.caller.Listen("callPause", FPI.instance.onPause);
        GameMaster.caller.Listen("callResume", FPI.instance.onResume);
        GameMaster.cam.GetComponent<AdjustmentCamera>().zoom(Master.stats.settingsStats.camAdj);
        GameMaster.caller.Call("ready");
        GameMaster.gameState = playState;
    }

    public static void beginGameplay() {
        GameMaster.caller.Call("beginGameplay");
        // The canPause setter also removes update, so the pause button and the timers stop from
        // here on.
        canPause = false;
    }
    public static void startLevel(string sceneName) {
        // ready stays false until the new scene's Initializer calls init again.
        AIPathNode.reset();
        ready = false;
        GameMaster.canPause = false;
        GameMaster.currentLevel = sceneName;
        // Kept so restart can reload this scene and the carousel can reselect it.
        Caroussel2.lastSelected = GameMaster.currentLevel;
        Application.LoadLevel(sceneName);
    }
    public static void restart() {
        GameMaster.canPause = false;
        // Tears the current session down first; currentLevel must already hold a scene set by
        // startLevel.
        GameMaster.endGameplay(false);
        GameMaster.startLevel(GameMaster.currentLevel);
    }
    private static void restart2() { 
    
    }
    static System.Action ow;
    private static void update()
    {
        //ask pause button
        if (PuppetMaster.gameState != ActiveState.Interface && PuppetMaster.gameState != ActiveState.PauseAlternative && !UI.getPage("sc_settings").shown && !UI.getPage("sc_confirmQuit").shown && !GameRanker.gameFinished)
        {

            // Edge detection: pause toggles only on the first frame of a press of Menu or Start by
            // any player, not while the button is held.
            if (MultiPlayerInterface.GetButtonStatic(ControllerButton.Menu, out whichPlayerPressed) || MultiPlayerInterface.GetButtonStatic(ControllerButton.Start, out whichPlayerPressed))
            {
                if (!lastPressedStart)
                {
                    lastPressedStart = true;
                    TogglePause();
                }
            }
            else
            {
                lastPressedStart = false;
            }
        }
        else {
            // While pausing is blocked the flag stays set, so a button still held when the block
            // lifts does nothing until it is released.
            lastPressedStart = true;
        }
       		
        // Time counts only while pausing is allowed and the game is not paused.
        if (canPause && PuppetMaster.gameState != ActiveState.Pause)
        {
            _realTime++;
            _realTimeSession++;
        }

        //update the helper
        GameMaster.helper.update();
    }
    public static void TogglePause() {
        if (canPause)
        {
            if (PuppetMaster.gameState == ActiveState.Pause)
            {
                askResume();
            }
            else { 
                askPause();
            }
        }
    }
    private static void onResume() { 
    
    }
    public static void diedNotEnoughWhite() {
        died();
    }
    public static void died()
    {
        // Broadcasts "failure", removes update without changing _canPause, then switches to the
        // pause state.
        GameMaster.caller.Call("failure");
        PuppetMaster.SetUpdate(null, "updateForPause");
        pause();
    }
    public static void endGameplay(bool forMenu = false)
    {
        // Without a helper nothing happens, so a second call in a row is a no-op.
        if (GameMaster.helper != null)
        {
            BaseParticle.particleCam = UI.Cam;
            GameMaster.helper.destroy();
            GameMaster.helper = null;
            // "endGameplay" is sent before the caller is destroyed, so FPI.onEndGameplay still
            // receives it.
            GameMaster.caller.Call("endGameplay");
            GameMaster.caller.Destroy();
            _caller = null;
            PuppetMaster.gameState = ActiveState.Interface;
            PuppetMaster.SetUpdate(null, "updateForPause");
            PuppetMaster.CleanMode(ActiveState.Play);
            Master.caller.Call("hidePillars");
            UI.getPage("DarkBG").hide(true);
            UI.getPage("sc_debriefWall").hide(true);
            if (forMenu)
            {
                // Only a menu exit changes scene here; restart loads its level itself.
                Application.LoadLevel("dummy");                
            }
        }
    }
    public static void askPause()
    {
        // Does nothing while canPause is false.
        if (GameMaster.canPause)
        {
            pause();
            // FPI.onPause is attached to this event in initialized.
            GameMaster.caller.Call("callPause");
        }
    }
    public static void pause() {
        gameState = ActiveState.Pause;
    }
    /// <summary>
    /// Forwards to PuppetMaster, which holds the actual state.
    /// </summary>
    public static ActiveState gameState
    {
        get { 
        	return PuppetMaster.gameState; 
        }
        set {
            PuppetMaster.gameState = value;
        }
    }
    public static ActiveState playState
    {
        get
        {
            return PuppetMaster.playState;
        }
        set
        {
            PuppetMaster.playState = value;
        }
    }
    public static void askResume()
    {
        if (GameMaster.canPause)
        {
            resume();
            GameMaster.caller.Call("callResume");
        }
    }
    public static void resume() {
        // Returns to whatever state playState names, not to a fixed one.
        gameState = playState;
    }
    static bool lastPressedStart;
    static bool _canPause = true;
    public static bool canPause
    {
        get
        {
            return _canPause;
        }
        set
        {
            // The same key is used in every call, so true registers update and false passes null
            // for it.
            if (value)
            {
                PuppetMaster.SetUpdate(GameMaster.update, "updateForPause");
            }
            else
            {
                PuppetMaster.SetUpdate(null, "updateForPause");
            }
            _canPause = value;
        }

    }
}
