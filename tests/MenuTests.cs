using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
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
        HostRun r = HostRun.run(400, "100 1 O\n260 1 Y\n300 1 LX 1\n301 1 LX 1\n302 1 LX 1\n320 1 LY 1\n340 1 LX 1\n344 1 LY 1\n348 1 O\n350 1 MENU\n360 1 A\n", prefs);
        Assert.True(r.exitCode == 0, r.output);
        Assert.Contains("\n260: MainInterfaceParallax sc_splash pop_introToto pressBackSettings sc_settings DarkBG2\n360: ", r.output);
        Assert.Contains("\n360: MainInterfaceParallax sc_splash pop_introToto pressStartSplash pressToSettings\n", r.output);
        string saved = File.ReadAllText(prefs);
        Assert.Contains("SoundBalance\\u0022:0.55", saved);
        Assert.Contains("language\\u0022:2", saved);
        Assert.Contains("showTuto\\u0022:false", saved);

        // Left on the language goes back to English only when the run started in French.
        HostRun again = HostRun.run(300, "200 1 Y\n220 1 LY 1\n240 1 LX -1\n260 1 A\n", prefs);
        Assert.True(again.exitCode == 0, again.output);
        saved = File.ReadAllText(prefs);
        Assert.Contains("SoundBalance\\u0022:0.55", saved);
        Assert.Contains("language\\u0022:1", saved);
        Assert.Contains("showTuto\\u0022:false", saved);
        File.Delete(prefs);
    }

    [Fact]
    public void theMatchRulesPageOpenedFromTheLevelSelectSetsTheSessionRules()
    {
        Play.start(100);
        press("P1 O");
        EngineLoop.step(130);
        FPI.sessionStats.currentMode = "Goat Chase";
        GameObject up = new GameObject("settingsUp");
        up.AddComponent<Puppet>();
        LevelSelectButton button = up.AddComponent<LevelSelectButton>();
        typeof(LevelSelectButton).GetField("goUp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(button, true);
        button.touch(null, Vector3.up);
        EngineLoop.step(15);
        Assert.True(UI.getPage("sc_settings_classicGame").shown);

        press("P1 LX", 1);
        press("P1 LY", 1);
        press("P1 LY", 1);
        press("P1 LY", 1);
        press("P1 LX", 1);
        press("P1 A");
        Assert.False(UI.getPage("sc_settings_classicGame").shown);
        Assert.Equal(3, FPI.sessionStats.numMatchesToWin);
        Assert.Equal(1, FPI.sessionStats.aiDifficulty);
        Assert.Equal(1, Master.stats.settingsStats.aiDiff);
        press("P1 LX", 1);
        Assert.Equal(3, FPI.sessionStats.numMatchesToWin);
        Assert.Equal(0, FPI.sessionStats.powerupFrequency);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void theQuitButtonEndsTheGame()
    {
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
        typeof(FPI).GetMethod("attractModeEngage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FPI.instance, null);
        EngineLoop.step(5);
        Page attract = UI.getPage("attract");
        Assert.True(attract.shown);
        Assert.True(attract.transform.Find("trailer1").gameObject.activeSelf);
        Assert.False(attract.transform.Find("trailer2").gameObject.activeSelf);
        EngineLoop.step(135);   // the menus' slide to the title blocks the pads for 130 frames
        press("P1 O");
        EngineLoop.step(3);
        Assert.False(UI.getPage("pressStartSplash").shown, "a press ends the trailer");
        EngineLoop.step(120);
        Assert.True(UI.getPage("pressStartSplash").shown, "back to the title");
        Assert.False(UI.getPage("sc_mainMenu").shown);
        Assert.Empty(EngineLoop.errors);
    }

    // The join and level select screens (another job's) run FPI.fuckoff each frame; it is started here.
    [Fact]
    public void holdingYR1AAndMenuTogetherShowsTheLockedLevels()
    {
        Play.start(100);
        PuppetMaster.SetUpdate((Action)Delegate.CreateDelegate(typeof(Action), FPI.instance, "fuckoff"), "fuckoff");
        foreach (string b in new string[] { "P2 Y", "P2 R1", "P2 A" })
        {
            Input.SetButton(b, true);
        }
        EngineLoop.step(2);
        Assert.False(FPI.unlockLocked);
        Input.SetButton("P2 MENU", true);
        EngineLoop.step(1);
        Assert.True(FPI.unlockLocked);
        Assert.Empty(EngineLoop.errors);
    }
}
