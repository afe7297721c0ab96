using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// A nonzero axis moves the stick and anything else is pressed as a button. Both are cleared
    /// after one frame, then four frames pass before the caller goes on.
    /// </summary>
    static void press(string name, float axis = 0)
    {
        if (axis != 0)
        {
            Input.SetAxis(name, axis);
        }
        else
        {
            Input.SetButton(name, true);
        }
        EngineLoop.step(1);
        Input.SetAxis(name, 0);
        Input.SetButton(name, false);
        EngineLoop.step(4);
    }

    // On the title, Y opens the settings; the sound slider moves right, down to the language, right to
    // French, down to the tutorial, O turns it off; MENU, bound to nothing there, changes nothing; A closes
    // and saves. A new run starts with them.
    [Fact]
    public void theSettingsOpenFromTheTitleAndANewRunStartsWithThem()
    {
        string prefs = HostRun.newPrefs();
        // Each script line is a frame, a pad, an input and, for a stick, its value. The O at 100
        // confirms the screen fit of the fresh save.
        HostRun r = HostRun.run(400, "100 1 O\n260 1 Y\n300 1 LX 1\n301 1 LX 1\n302 1 LX 1\n320 1 LY 1\n340 1 LX 1\n344 1 LY 1\n348 1 O\n350 1 MENU\n360 1 A\n", prefs);
        Assert.True(r.exitCode == 0, r.output);
        // The 260 line is followed straight by the 360 one, so the settings moves and MENU changed
        // no shown page in between.
        Assert.Contains("\n260: MainInterfaceParallax sc_splash pop_introToto pressBackSettings sc_settings DarkBG2\n360: ", r.output);
        Assert.Contains("\n360: MainInterfaceParallax sc_splash pop_introToto pressStartSplash pressToSettings\n", r.output);
        string saved = File.ReadAllText(prefs);
        Assert.Contains("SoundBalance\\u0022:0.55", saved);
        Assert.Contains("language\\u0022:2", saved);
        Assert.Contains("showTuto\\u0022:false", saved);

        // Left on the language goes back to English only when the run started in French.
        HostRun again = HostRun.run(300, "200 1 Y\n220 1 LY 1\n240 1 LX -1\n260 1 A\n", prefs);
        // The reused save skips the screen fit, so this script starts with Y at 200 and has no O.
        Assert.True(again.exitCode == 0, again.output);
        saved = File.ReadAllText(prefs);
        Assert.Contains("SoundBalance\\u0022:0.55", saved);
        Assert.Contains("language\\u0022:1", saved);
        Assert.Contains("showTuto\\u0022:false", saved);
        // The file is deleted only when every assertion passed, and a failing run leaves it
        // behind.
        File.Delete(prefs);
    }

    // The level select's pad commands, from the join room with pad 1 and a CPU: the goat dashes up into the
    // match rules button (Explosive Goat: Last Man Standing; Goat Chase: matches, power-ups, AI), A closes the
    // page over the level select and A on it goes back to the mode select; Y opens the settings, whose
    // screen fit one O ends; Start begins a match, and again after quitting one.
    [Fact]
    public void theLevelSelectOpensTheMatchRulesAndSettingsGoesBackAndBeginsMatches()
    {
        JoinTests.join(1);
        JoinTests.dash(2, "LX", 1, 40);
        JoinTests.press(1, "MENU", 200);
        JoinTests.dash(1, "LY", -1, 30);
        Assert.Equal("Explosive Goat", FPI.sessionStats.currentMode);
        JoinTests.press(1, "MENU", 200);
        JoinTests.dash(1, "LY", -1, 30);
        Assert.True(JoinTests.shown("sc_settings_explosiveGame"));
        // Left then A clears headHunter, which BombModeTests treats as the default.
        press("P1 LX", -1);
        press("P1 A");
        Assert.False(FPI.sessionStats.headHunter);
        Assert.False(JoinTests.shown("sc_settings_explosiveGame"));

        // A on the level select returns to the mode select, and 150 frames later the mode reads
        // Goat Chase.
        press("P1 A");
        Assert.True(JoinTests.shown("sc_modeSelect") && !JoinTests.shown("sc_levelSelect"));
        EngineLoop.step(150);
        Assert.Equal("Goat Chase", FPI.sessionStats.currentMode);
        JoinTests.press(1, "MENU", 200);
        Assert.True(JoinTests.shown("pressStartLevel"));
        JoinTests.dash(1, "LY", -1, 30);
        Assert.True(JoinTests.shown("sc_settings_classicGame"));
        foreach (string a in new string[] { "LX", "LY", "LY", "LX", "LY", "LX" })
        {
            // Each step pushes the stick to 1 for one frame. The six together give 3 matches, 3000
            // points, power-up frequency 1 and AI difficulty 1.
            press("P1 " + a, 1);
        }
        JoinTests.press(1, "A", 10);
        Assert.False(JoinTests.shown("sc_settings_classicGame"));
        Assert.True(JoinTests.shown("sc_levelSelect"));
        Assert.Equal(3, FPI.sessionStats.numMatchesToWin);
        Assert.Equal(3000, FPI.sessionStats.numPointsToGet);
        Assert.Equal(1, FPI.sessionStats.powerupFrequency);
        Assert.Equal(1, Master.stats.settingsStats.aiDiff);

        press("P1 Y");
        EngineLoop.step(10);
        // Three downs and O open the screen fit, and one more O after 10 frames closes it back to
        // the settings.
        press("P1 LY", 1);
        press("P1 LY", 1);
        press("P1 LY", 1);
        press("P1 O");
        Assert.True(JoinTests.shown("sc_AdjustScreen"));
        EngineLoop.step(10);
        press("P1 O");
        Assert.False(JoinTests.shown("sc_AdjustScreen"));
        Assert.True(JoinTests.shown("sc_settings"));
        JoinTests.press(1, "A", 10);
        Assert.False(JoinTests.shown("sc_settings"));
        Assert.True(JoinTests.shown("sc_levelSelect"));

        JoinTests.press(1, "MENU", 300);
        Assert.Equal("level_01_toto", Application.loadedLevelName);
        JoinTests.press(1, "MENU", 20);
        JoinTests.press(1, "A", 2);
        // After MENU and A, holding MENU for 100 frames quits the match. Two hundred frames later
        // the level select is back with the dummy scene loaded.
        Input.SetButton("P1 MENU", true);
        EngineLoop.step(100);
        Input.SetButton("P1 MENU", false);
        EngineLoop.step(200);
        Assert.True(JoinTests.shown("sc_levelSelect"));
        Assert.Equal("dummy", Application.loadedLevelName);
        JoinTests.press(1, "MENU", 300);
        Assert.Equal("level_01_toto", Application.loadedLevelName);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void theQuitButtonEndsTheGame()
    {
        // Pad 0's quit at 230 must still exit with code 0 and log its frame.
        HostRun r = HostRun.run(1000, "100 1 O\n230 0 quit\n", HostRun.newPrefs());
        Assert.True(r.exitCode == 0, r.output);
        Assert.Contains("\n230: quit", r.output);
    }

    // Nothing arms attract mode's idle timer (resetAttract has no caller): its engage is called here; O ends it.
    [Fact]
    public void attractModeShowsATrailerOnTheAttractPage()
    {
        Play.start(100);
        press("P1 O");
        EngineLoop.step(130);
        // attractModeEngage is private and called by name, so a rename makes GetMethod return
        // null.
        typeof(FPI).GetMethod("attractModeEngage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FPI.instance, null);
        EngineLoop.step(5);
        Page attract = UI.getPage("attract");
        Assert.True(attract.shown);
        Assert.True(attract.transform.Find("trailer1").gameObject.activeSelf);
        Assert.False(attract.transform.Find("trailer2").gameObject.activeSelf);
        EngineLoop.step(135);   // the menus' slide to the title blocks the pads for 130 frames
        press("P1 O");
        EngineLoop.step(3);
        // Three frames after the press the title is not back yet, and 120 more frames bring it.
        Assert.False(UI.getPage("pressStartSplash").shown, "a press ends the trailer");
        EngineLoop.step(120);
        Assert.True(UI.getPage("pressStartSplash").shown, "back to the title");
        Assert.False(UI.getPage("sc_mainMenu").shown);
        Assert.Empty(EngineLoop.errors);
    }

    // The join and level select screens run FPI.fuckoff each frame; it is started here.
    [Fact]
    public void holdingYR1AAndMenuTogetherShowsTheLockedLevels()
    {
        Play.start(100);
        // The delegate binds fuckoff by name, and CreateDelegate throws if FPI has no such
        // instance method.
        PuppetMaster.SetUpdate((Action)Delegate.CreateDelegate(typeof(Action), FPI.instance, "fuckoff"), "fuckoff");
        foreach (string b in new string[] { "P2 Y", "P2 R1", "P2 A" })
        {
            Input.SetButton(b, true);
        }
        // Three of the four buttons held for two frames unlock nothing, and adding MENU unlocks
        // within one frame.
        EngineLoop.step(2);
        Assert.False(FPI.unlockLocked);
        Input.SetButton("P2 MENU", true);
        EngineLoop.step(1);
        Assert.True(FPI.unlockLocked);
        Assert.Empty(EngineLoop.errors);
    }
}
