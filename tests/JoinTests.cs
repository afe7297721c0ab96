using UnityEngine;
using Xunit;

public class JoinTests
{
    /// <summary>
    /// One frame down, released, then `frames` frames of waiting.
    /// </summary>
    internal static void press(int player, string button, int frames = 1)
    {
        Input.SetButton("P" + player + " " + button, true);
        EngineLoop.step(1);
        Input.SetButton("P" + player + " " + button, false);
        EngineLoop.step(frames);
    }

    // The goat dashes along the stick (held a few frames, as a thumb does).
    internal static void dash(int player, string axis, float value, int after)
    {
        // The stick is held two frames before the dash button, and stays held one frame after it.
        Input.SetAxis("P" + player + " " + axis, value);
        EngineLoop.step(2);
        press(player, "U", 2);
        Input.SetAxis("P" + player + " " + axis, 0);
        EngineLoop.step(after);
    }

    // From the title to the join room; each of these pads dashes its goat left into its room's join button.
    internal static void join(params int[] players)
    {
        Play.start(100);
        // O leaves the title, and MENU then reaches the join room, each with enough frames for its
        // transition.
        press(1, "O", 130);
        press(1, "MENU", 170);
        foreach (int p in players)
        {
            dash(p, "LX", -1, 40);
        }
    }

    internal static bool shown(string page)
    {
        return UI.getPage(page).shown;
    }

    // The host: pad 1 joins room 1 and pad 2 puts a CPU in room 2, Start, Start on Goat Chase, the carousel turns
    // right to Tiger Trap Tantrum, Start: that level loads with the human on pad 1 and the CPU on pad 4.
    [Fact]
    public void theHostTakesAHumanAndACpuThroughJoinModeAndLevel()
    {
        // Buttons are written "frame pad button", and sticks "frame pad axis value".
        string presses = "100 1 O\n237 1 MENU\n530 1 MENU\n715 1 MENU\n950 1 MENU\n";
        foreach (string d in new string[] { "408 1 LX -1", "460 2 LX 1", "870 1 LX 1" })
        {
            string[] w = d.Split(' ');
            int f = int.Parse(w[0]);
            // The stick is held five frames from f, with the dash at f + 2. "408 1 LX -1" gives LX
            // -1 on frames 408 to 412 and "410 1 U".
            for (int i = 0; i < 5; i++)
            {
                presses += (f + i) + " " + w[1] + " " + w[2] + " " + w[3] + "\n";
            }
            presses += (f + 2) + " " + w[1] + " U\n";
        }
        string prefs = HostRun.newPrefs();
        HostRun r = HostRun.run(1100, presses, prefs);
        // The save file is deleted before the asserts, so a failing run leaves none behind.
        System.IO.File.Delete(prefs);
        Assert.True(r.exitCode == 0, r.output);
        Assert.InRange(r.shownAt("sc_mainMenu", "pressStartChars"), 410, 430);
        Assert.InRange(r.shownAt("sc_modeSelect", "pressStartMode"), 530, 700);
        Assert.InRange(r.shownAt("sc_levelSelect", "caroussel", "pressStartLevel"), 715, 900);
        Assert.Contains("set level_02_tigertrap", r.output);
        // Matches a line for frames 1000 to 1099 listing P4 first, then P1.
        Assert.Matches(@"\n10\d\d: goats P4 \(\d+,-?\d+\) 0pts \| P1 ", r.output);
    }

    // Start with nobody in does nothing; a pad joins its room and leaves it again by the same button; a
    // CPU joins from another room's CPU button; Start goes on with the human on pad 1 and the CPU on a free pad.
    [Fact]
    public void padsJoinAndLeaveTheRoomsAndStartNeedsAHuman()
    {
        join();
        // With nobody joined, Start must leave the join room as it is.
        press(1, "MENU", 60);
        Assert.True(shown("sc_mainMenu"));
        Assert.False(shown("sc_modeSelect"));

        dash(1, "LX", -1, 60);
        TotoStatue statue = UI.getItem("room1").transform.Find("Statue").GetComponent<TotoStatue>();
        Assert.Equal(new int[] { 1 }, FPI.players.ToArray());
        Assert.True(statue.activated);
        Assert.True(shown("pressStartChars"));
        // The same dash into the same button leaves the room.
        dash(1, "LX", -1, 60);
        Assert.Empty(FPI.players);
        Assert.False(statue.activated);
        Assert.False(shown("pressStartChars"));

        dash(1, "LX", -1, 40);
        dash(2, "LX", 1, 40);
        Assert.True(UI.getItem("room2").transform.Find("Statue").GetComponent<TotoStatue>().isCPU);
        press(1, "MENU", 60);
        Assert.True(shown("sc_modeSelect"));
        // The bindings as they stand after this join: pad 1 in the first slot, the CPU on pad 4,
        // and the players listing the CPU before the human.
        Assert.Equal(new int[] { 1, 0, 0, 2 }, FPI.sessionStats.playerBind);
        Assert.Equal(new int[] { 4 }, FPI.sessionStats.computerBinds.ToArray());
        Assert.Equal(new int[] { 4, 1 }, FPI.players.ToArray());
        Assert.Empty(EngineLoop.errors);
    }

    // Four humans; the mode button goes to the next mode that four can play (Team Goat); the goats'
    // sides make the teams (two left, two right: good); Start on the unpaid game asks to buy instead.
    [Fact]
    public void teamGoatMakesTeamsByTheSidesAndTheUnpaidGameAsksToBuyIt()
    {
        join(1, 2, 3, 4);
        // Gives the mode select time to open.
        press(1, "MENU", 200);
        Assert.Equal("Goat Chase", FPI.sessionStats.currentMode);
        // A dash down on the mode button moves to the next mode.
        dash(1, "LY", -1, 120);
        // The message shows the first error, if any.
        Assert.True(EngineLoop.errors.Count == 0, EngineLoop.errors.Count > 0 ? EngineLoop.errors[0].ToString() : "");
        Assert.Equal("Team Goat", FPI.sessionStats.currentMode);
        Assert.True(TeamSelecter.goodTeams);
        Assert.True(shown("pressStartMode"));
        press(1, "MENU", 30);
        Assert.True(shown("buyLevel"));
        Assert.False(shown("sc_levelSelect"));
        Assert.Empty(EngineLoop.errors);
    }

    // The carousel turns right twice from Toto Temple to the locked Mini Miney Moles: Start on the unpaid
    // game shows buyLevel and loads nothing.
    [Fact]
    public void aLockedLevelOnTheUnpaidGameAsksToBuyIt()
    {
        join(1);
        press(1, "MENU", 200);
        // Start on Goat Chase, then time for the level select, whose carousel begins on Toto
        // Temple.
        press(1, "MENU", 160);
        Assert.Equal("level_01_toto", Caroussel2.currentlySelectedLevel.systemName);
        dash(1, "LX", 1, 30);
        dash(1, "LX", 1, 30);
        // Two turns right: level_01, then level_02, then level_03.
        Assert.Equal("level_03_mine", FPI.currentInfo.systemName);
        string scene = Application.loadedLevelName;
        press(1, "MENU", 60);
        Assert.True(shown("buyLevel"));
        Assert.True(shown("sc_levelSelect"));
        // No level loads, so the scene stays the one before Start.
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Empty(EngineLoop.errors);
    }

    // A level whose saved state hides it is left out of the carousel: the complement's level names are the
    // shown levels, those of the items it made.
    [Fact]
    public void theCarouselComplementNamesTheShownLevels()
    {
        join(1);
        // Set before the level select builds the carousel, which reads it.
        Caroussel2.inf("level_02_tigertrap").myStat().levelState = 2;
        press(1, "MENU", 200);
        press(1, "MENU", 160);
        Assert.True(shown("sc_levelSelect"));
        Assert.DoesNotContain("level_02_tigertrap", FPI.levelsShown);
        Assert.Equal(FPI.levelsShown, CarousselComplement.inst.levels);
        Assert.Empty(EngineLoop.errors);
    }
}
