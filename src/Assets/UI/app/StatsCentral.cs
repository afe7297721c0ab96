/*
 * Keeps one persistent stats object and loads or saves its component tree as JSON in PlayerPrefs
 * under LevelSerializer.PlayerName. A load requested before any instance exists is remembered and
 * run from init. After a load or reset, updateStats points Master.stats at this object's
 * components and later broadcasts "updateStats"; a finished load also sets ready and broadcasts
 * "saveReady".
 */
using UnityEngine;

public class StatsCentral : MonoBehaviour {
    public static StatsCentral instance;
    public static bool canSave=true;
    public bool willReset;
    private void Awake() {
        init();
    }
    bool inited = false;
    /// <summary>
    /// Guarded so Awake and the explicit call from Master.start run it once per object; a newer
    /// instance destroys the older one.
    /// </summary>
    public void init() {
        if (!inited)
        {
                inited = true;
                if (instance != null) { Destroy(instance.gameObject); }
                instance = this;
                DontDestroyOnLoad(instance);
            if (wait)
            {
                load();
                wait = false;
            }
        }
    }
    public static bool ready = false;
    public static void load() {
        LevelSerializer.PlayerName = "default";
        if (instance == null) {
            wait = true;
            return;
        }
        // willReset overwrites the stored data with the current defaults before reading it back.
        if (instance.willReset) {
            save();
        }
        if (canSave){  
            if(PlayerPrefs.HasKey(LevelSerializer.PlayerName)) {
                string data = PlayerPrefs.GetString(LevelSerializer.PlayerName);
                // ready is set in onComplete once the tree has loaded, or directly when nothing is
                // stored.
                JSONLevelSerializer.LoadObjectTree(data, instance.onComplete);
            }
            else { 
                ready = true;
            }
        }
        instance.updateStats();
    }
    public static void save() {
        if (canSave){
            string data = JSONLevelSerializer.SaveObjectTree(instance.gameObject);
            PlayerPrefs.SetString(LevelSerializer.PlayerName, data);
            // The write to disk is deferred by 2 under the key "saveGame".
            PuppetMaster.WaitToDo(PlayerPrefs.Save, 2, "saveGame");

        }
    }
    public static void reset() {
        PrefabIdentifier pi = instance.GetComponent<PrefabIdentifier>();
        // Each listed component is removed and added again by type name, which returns its fields
        // to their defaults.
        foreach (string s in pi.Components) {
            Radical.RemoveComponent(instance.gameObject, System.Type.GetType(s));
            instance.gameObject.AddComponent(s);
        }
        instance.updateStats();
    }

    private static bool wait = false;
    private void updateStats() {
        GameStats gs = GetComponent<GameStats>();
        gs.settingsStats = GetComponent<SettingsStats>();
        gs.progressionStats = GetComponent<ProgressionStats>();
        Master.stats = gs;
        PuppetMaster.WaitToDo(updateStats2,0,"updateStats");
    }
    private void updateStats2() {
        Master.caller.Call("updateStats");
    }
    private void onComplete(JSONLevelLoader obj) {
        instance.updateStats();
        StatsCentral.ready = true;
        Master.caller.Call("saveReady");
    }
}
