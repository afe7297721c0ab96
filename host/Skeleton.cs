// Unity's scene and prefab data, which are not in the repository: skeletons of blank placeholders with the
// names the code looks up and the project components it expects on them. No art, layout or level design.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the boot and UI scenes and the prefabs from code, registering every level's content in
/// dependency order.
/// </summary>
public static class Skeleton
{
    public const string boot = "boot";

    // Every page the code shows by name, and the page it sits in ("" for the UI root).
    static readonly string[][] pageTree = new string[][] {
        new string[] { "MainInterfaceParallax", "" }, new string[] { "sc_splash", "MainInterfaceParallax" },
        new string[] { "pop_introToto", "sc_splash" }, new string[] { "sc_mainMenu", "MainInterfaceParallax" },
        new string[] { "sc_modeSelect", "MainInterfaceParallax" }, new string[] { "sc_levelSelect", "MainInterfaceParallax" },
    };
    // In update order: a page opened over another (the screen fit over the settings) comes after it, so that
    // the press that closes it is not taken again by the page below, enabled again in the same frame.
    static readonly string[] rootPages = {
        "whiteFlash", "pressStartSplash", "pressToSettings", "pressBackSettings", "pressStartChars",
        "pressStartMode", "pressStartLevel", "pressStart2", "pressStart2Collector", "sc_settings", "sc_settings_classicGame",
        "sc_settings_explosiveGame", "sc_AdjustScreen", "bt_showCertificate", "caroussel", "attract", "buyLevel", "sc_thanksForBuying",
        "coloredBG1", "coloredBG2", "coloredBG3", "coloredBG4", "DarkBG", "DarkBG2", "DarkBG3", "Spotlight", "goatoverlay",
        "hud", "pop_blow", "pop_go", "pop_go_collector", "pop_finish", "pop_finish2", "pop_hiScore", "pop_Winner",
        "sc_confirmQuit", "sc_debrief", "sc_debriefCollector", "sc_debriefWall", "sc_noPageForBomb", "sc_pause",
        "sc_winner0", "sc_winner1", "sc_winner2", "sc_winner3",
        "sc_tuto_Goat Chase", "sc_tuto_Team Goat", "sc_tuto_Explosive Goat", "sc_tuto_Collector",
    };

    /// <summary>
    /// Holds the current UI build's pages. It is cleared on each build. Entries of a destroyed
    /// scene compare equal to null.
    /// </summary>
    public static List<Page> pages = new List<Page>();

    public static void register()
    {
        // Only builders are stored. Each scene's objects are made when the scene is built.
        EngineLoop.scenes[boot] = delegate { EngineLoop.build(bootScene); };
        EngineLoop.scenes["UI"] = delegate { EngineLoop.build(uiScene); };
        GameObject stats = EngineLoop.prefab("_stats");
        stats.AddComponent<StatsCentral>();
        stats.AddComponent<GameStats>();
        stats.AddComponent<SettingsStats>();
        stats.AddComponent<ProgressionStats>();
        // These are names of the components on _stats, as strings.
        stats.AddComponent<PrefabIdentifier>().Components = new List<string> { "SettingsStats", "ProgressionStats" };
        EffectPrefabs.register();
        LevelSkeleton.register();
        GoatSkeleton.register();
        PowerSkeleton.register();
        CollectorSkeleton.register();
        // LevelPieces comes last. It wraps only the level_ scenes already in EngineLoop.scenes and
        // reads the goat prefabs from resources.
        LevelPieces.register();
    }

    // A blank placeholder: a GameObject under parent (none: at the root), where it is made (the world's origin).
    public static GameObject node(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            // Setting parent keeps the world position, which is the origin here. The overload
            // below sets localPosition after parenting, so (x, y) are in the parent's space.
            g.transform.parent = parent;
        }
        return g;
    }

    // The same at (x, y) in its parent.
    public static GameObject node(string name, Transform parent, float x, float y)
    {
        GameObject g = node(name, parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T add<T>(string name, Transform parent) where T : Component
    {
        return node(name, parent).AddComponent<T>();
    }

    static void bootScene()
    {
        GameObject intro = node("Intro", null);
        StubScript stub = add<StubScript>("stub", intro.transform);
        stub.cam = node("Main Camera", null);
        stub.cam.AddComponent<Camera>();
        stub.cam.AddComponent<AudioListener>();
        // The Loading renderer starts disabled.
        add<MeshRenderer>("loading", node("Loading", intro.transform).transform).enabled = false;
    }

    static void uiScene()
    {
        // Pages from the previous UI build are dropped before the new ones are added.
        pages.Clear();
        Transform root = add<UI>("UI", null).transform;
        GameObject shaker = node("UI Cam Shaker", root);
        shaker.AddComponent<CamPuppet>().activeState = ActiveState.Generic;
        shaker.AddComponent<Shaker>();
        GameObject cam = node("UI Cam", shaker.transform);
        cam.AddComponent<Camera>();
        cam.AddComponent<tk2dCamera>();
        cam.AddComponent<AdjustmentCamera>();
        Dictionary<string, Page> byName = new Dictionary<string, Page>();
        foreach (string[] p in pageTree)
        {
            // An empty parent name means the page hangs from the UI root.
            byName[p[0]] = page(p[0], p[1] == "" ? root : byName[p[1]].transform);
        }
        foreach (string p in rootPages)
        {
            // Every root page is also added to pages. If a name were also in pageTree, this entry
            // would replace it in byName.
            byName[p] = page(p, root);
        }
        byName["hud"].group = "hud";
        // one menu screen at a time: going to one hides the one it comes from
        foreach (string s in new string[] { "sc_mainMenu", "sc_modeSelect", "sc_levelSelect" })
        {
            byName[s].group = "screens";
        }
        LevelSkeleton.hud(byName["hud"].transform);
        GoatSkeleton.ui(byName);
        byName["sc_modeSelect"].onShowFunction = "onShowGameMode";
        byName["sc_levelSelect"].onShowFunction = "onShowLevelSelect";
        byName["sc_levelSelect"].onHideFunction = "onHideLevelSelect";
        byName["attract"].onShowFunction = "onShowAttract";
        // The arguments come as name, frame pairs: CamShake at frame 20, then shine at frame 40.
        timeline(byName["pop_introToto"], "CamShake", 20, "shine", 40);
        timeline(byName["pop_finish"], "CamShake", 20);
        timeline(byName["pop_Winner"], "CamShake", 20);
        bind(byName["sc_AdjustScreen"], InputType.Confirm, "endAdjustment");
        foreach (string mode in JoinSkeleton.modes)
        {
            // Every entry of JoinSkeleton.modes needs a matching sc_tuto_ page in rootPages.
            // Otherwise this throws KeyNotFoundException.
            bind(byName["sc_tuto_" + mode], InputType.Confirm, "closeMe");
        }
        Transform flashes = add<UI>("pageFlashh", byName["sc_AdjustScreen"].transform).transform;
        for (int i = 0; i < 2; i++)
        {
            add<tk2dSprite>("panel" + i, flashes).gameObject.AddComponent<CyclingColorsPanel>();
        }
        Transform splash = byName["sc_splash"].transform;
        add<UI>("IntroDeluxeShine", splash).gameObject.AddComponent<tk2dSpriteAnimator>();
        add<UI>("blackOutside", root);
        foreach (string t in new string[] { "team1-1", "team1-2", "team2-1", "team2-2" })
        {
            add<UI>(t, byName["sc_modeSelect"].transform);
        }
        add<lockedGraphic>("lock", byName["sc_modeSelect"].transform);
        BuySkeleton.build(byName);
        add<Slider>("sound", byName["sc_settings"].transform).function = "onSoundSliderChange";
        add<UI>("bt_showTuto", byName["sc_settings"].transform).gameObject.AddComponent<MeshRenderer>();
        add<UI>("bt_selectLevel", byName["sc_settings_classicGame"].transform).gameObject.AddComponent<MeshRenderer>();
        JoinSkeleton.build(byName);
        MenuSkeleton.build(byName);
        DebriefSkeleton.build(byName);
        CollectorSkeleton.ui(byName);
    }

    static Page page(string name, Transform parent)
    {
        Page p = add<Page>(name, parent);
        // All pressStart pages share one group.
        if (name.StartsWith("pressStart"))
        {
            p.group = "pressStart";
        }
        pages.Add(p);
        return p;
    }

    static void timeline(Page p, params object[] events)
    {
        Timeline t = p.gameObject.AddComponent<Timeline>();
        // Pairs of (string, int). An odd last item is dropped. A wrong type throws
        // InvalidCastException in the loop.
        t.eventNames = new string[events.Length / 2];
        t.eventFrames = new int[events.Length / 2];
        for (int i = 0; i < t.eventNames.Length; i++)
        {
            t.eventNames[i] = (string)events[2 * i];
            t.eventFrames[i] = (int)events[2 * i + 1];
        }
    }

    // A page that takes the pads: its triggers run FPI commands by name (scene data in Unity), given as pairs of
    // trigger and FPI method name.
    public static ControllerPage bind(Page p, params object[] commands)
    {
        ControllerPage cp = p.gameObject.AddComponent<ControllerPage>();
        List<InputType> triggers = new List<InputType>();
        List<string> functions = new List<string>();
        // The commands come as pairs. An odd count throws IndexOutOfRangeException at commands[i +
        // 1].
        for (int i = 0; i < commands.Length; i += 2)
        {
            triggers.Add((InputType)commands[i]);
            functions.Add((string)commands[i + 1]);
        }
        set(cp, "commandTriggers", triggers);
        set(cp, "commandFunctions", functions);
        // The interfaces go on after the command lists are set.
        p.gameObject.AddComponent<ControllerInterface>();
        p.gameObject.AddComponent<MultiPlayerInterface>();
        return cp;
    }

    public static void set(object o, string field, object value)
    {
        // Throws a NullReferenceException when o's type has no field of that name.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    // The names of the pages shown, in scene order.
    public static string shown()
    {
        List<string> l = new List<string>();
        foreach (Page p in pages)
        {
            // Skips pages of a destroyed scene, which compare equal to null.
            if (p != null && p.shown)
            {
                l.Add(p.name);
            }
        }
        return string.Join(" ", l);
    }
}
