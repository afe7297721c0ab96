/*
 * Starts matches directly, standing in for the join, mode and level screens. startMatch leaves the
 * title with pad 1, fills a new session with players, CPU binds, difficulty and mode, pairs teams
 * for Team Goat, selects the level and calls beginGameplay. goats then reads the spawned goats
 * back from GameRanker. dashInto is the shared helper for ramming one goat into another. The two
 * tests check that a match reaches go with grounded, controllable goats, and that a pad walks,
 * jumps and dashes only its own goat.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MatchTests
{
    // What the join, mode and level screens leave behind, then the level select's Start.
    public static List<MainChar> startMatch(string mode, int level, params int[] players)
    {
        // Defaults to no CPU players, difficulty 3 and 400 frames of play.
        return startMatch(mode, level, new int[0], 3, 400, players);
    }

    // computers: the players that CPU goats play (what compileComputerPlayers leaves), at aiDifficulty difficulty;
    // the goats are returned after the given frames (go comes about 200 frames in)
    public static List<MainChar> startMatch(string mode, int level, int[] computers, int difficulty, int frames, params int[] players)
    {
        // After 90 frames of start-up, O is pressed for one frame and 60 frames pass before the
        // session is reset.
        Play.start(90);
        Input.SetButton("P1 O", true);
        EngineLoop.step(1);
        Input.SetButton("P1 O", false);
        EngineLoop.step(60);
        FPI.sessionStats.newSession();
        foreach (int p in players)
        {
            // Each player goes into the bind slot at p - 1; players 1 and 2 fill slots 0 and 1.
            FPI.sessionStats.playerBind[p - 1] = p;
            FPI.instance.addPlayer(p, true);
        }
        FPI.sessionStats.computerBinds.AddRange(computers);
        FPI.sessionStats.aiDifficulty = difficulty;
        FPI.sessionStats.currentMode = mode;
        if (mode == "Team Goat")
        {
            // the team screen's pairs: odd players against even players
            foreach (int p in players)
            {
                // Players 1 and 3 get team 0, and players 2 and 4 get team 1.
                FPI.charTeams[p] = p % 2 == 1 ? 0 : 1;
            }
            // orderTeams is not public, so it is invoked through reflection.
            typeof(FPI).GetMethod("orderTeams", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(FPI.instance, null);
        }
        // The same level entry is set both as the current info and as the carousel's selection.
        FPI.currentInfo = Caroussel2.currentlySelectedLevel = FPI.levels[level];
        FPI.instance.beginGameplay(null);
        EngineLoop.step(frames);
        Assert.Empty(EngineLoop.errors);
        return goats();
    }

    // The goats of the match, by player.
    public static List<MainChar> goats()
    {
        List<MainChar> goats = new List<MainChar>();
        foreach (MainChar[] team in GameRanker.instance.mainChars.Values)
        {
            goats.AddRange(team);
        }
        // Sorting by player makes the list order independent of how the team dictionary yields its
        // values.
        goats.Sort((a, b) => a.mp.myPlayer.CompareTo(b.mp.myPlayer));
        return goats;
    }

    // Puts the goat beside the target and dashes it into it.
    public static void dashInto(MainChar m, string pad, Transform target)
    {
        // The goat is placed 70 units left of the target, gets two frames to settle, then dashes
        // right with the stick held for 3 frames.
        m.transform.position = target.position + new Vector3(-70, 0, 0);
        EngineLoop.step(2);
        Input.SetAxis(pad + " LX", 1);
        Input.SetButton(pad + " U", true);
        EngineLoop.step(3);
        Input.SetButton(pad + " U", false);
        Input.SetAxis(pad + " LX", 0);
    }

    [Fact]
    public void aLevelStartedWithTwoPlayersReachesGoWithBothGoatsOnTheFloor()
    {
        List<MainChar> goats = startMatch("Goat Chase", 1, 1, 2);
        // Level index 1 is level_01_toto.
        Assert.Equal("level_01_toto", Application.loadedLevelName);
        Assert.Equal(2, goats.Count);
        foreach (MainChar m in goats)
        {
            Assert.True(m.onGround);
            Assert.True(m.canControl);
        }
    }
}

public class ControlsTests
{
    /// <summary>
    /// Holds the button for the given frames, then releases it without stepping, so the caller's
    /// next step sees it up.
    /// </summary>
    static void press(string button, int frames)
    {
        Input.SetButton(button, true);
        EngineLoop.step(frames);
        Input.SetButton(button, false);
    }

    [Fact]
    public void thePadWalksJumpsAndDashesItsOwnGoat()
    {
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        MainChar p1 = goats[0], p2 = goats[1];
        Vector3 still = p2.transform.position;
        float x = p1.transform.position.x, floor = p1.transform.position.y;

        Input.SetAxis("P1 LX", 1);
        EngineLoop.step(20);
        Input.SetAxis("P1 LX", 0);
        Assert.True(p1.transform.position.x > x + 50, "walks right");
        Assert.True(p1.onGround);

        press("P1 A", 5);
        Assert.False(p1.onGround);
        Assert.True(p1.transform.position.y > floor + 20, "jumps");
        EngineLoop.step(60);
        Assert.True(p1.onGround, "lands again");
        // The landing height must match the floor to one decimal place.
        Assert.Equal(floor, p1.transform.position.y, 1);

        Input.SetAxis("P1 LY", -1);
        press("P1 U", 12);
        Input.SetAxis("P1 LY", 0);
        Assert.True(p1.dashing);
        Assert.True(p1.transform.position.y > floor + 60, "dashes up");
        EngineLoop.step(90);

        // a dash to the far wall stops against it (the walls' faces are at 40 and 1240)
        float dir = p1.transform.position.x > 640 ? -1 : 1;
        Input.SetAxis("P1 LX", dir);
        press("P1 U", 3);
        Input.SetAxis("P1 LX", 0);
        EngineLoop.step(90);
        Assert.False(p1.dashing);
        Assert.InRange(dir * (p1.transform.position.x - 640), 580, 590);
        // Pad 2 had no input, so its goat must not have moved at all.
        Assert.Equal(still, p2.transform.position);
        Assert.Empty(EngineLoop.errors);
    }
}
