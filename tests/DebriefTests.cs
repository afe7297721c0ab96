/*
 * Plays two-player matches through their debriefs: pause and quit from the menu, a two-match
 * session crowned and ended, the medals handed out at a session's end, a forced Explosive Goat
 * win, and a tween held across a match. winMatch gives player 1 the target score and steps until
 * the debrief waits for Start or shows the buy page. The tests then press buttons and check which
 * pages are shown, which scene is loaded, and that nothing logged an error.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DebriefTests
{
    /// <summary>
    /// Unlike the other test helpers, this keeps the button down for all the frames given and
    /// releases it with no frame run afterwards.
    /// </summary>
    static void press(string button, int frames)
    {
        Input.SetButton("P1 " + button, true);
        EngineLoop.step(frames);
        Input.SetButton("P1 " + button, false);
    }

    static bool shown(string page)
    {
        return UI.getPage(page).shown;
    }

    // Player 1 reaches the target score as GameRanker sees it; the debrief runs until Start or the buy nag.
    static void winMatch(List<MainChar> goats)
    {
        EngineLoop.step(100);
        goats[0].points = FPI.sessionStats.numPointsToGet;
        // The loop runs at most 1500 frames, and the caller checks which of the two pages came up.
        for (int n = 0; n < 1500 && !shown("pressStart2") && !shown("buyLevel"); n++)
        {
            EngineLoop.step(1);
        }
    }

    [Fact]
    public void menuPausesTheGoatsAndTheTimerAndHoldingStartOnTheQuitPageLeavesForLevelSelect()
    {
        MainChar p1 = MatchTests.startMatch("Goat Chase", 1, 1, 2)[0];
        EngineLoop.step(100);
        GoatTests.grabTheGoat(p1, "P1");
        // The stick stays pushed right through the pause, so the goat walking again afterwards
        // shows that only the pause was holding it.
        Input.SetAxis("P1 LX", 1);
        press("MENU", 2);
        Assert.True(shown("sc_pause"));
        float x = p1.transform.position.x;
        int time = GameMaster.realTime, points = p1.points;
        // During 60 paused frames, the goat's x, the match clock and the points must all stay the
        // same.
        EngineLoop.step(60);
        Assert.Equal(x, p1.transform.position.x);
        Assert.Equal(time, GameMaster.realTime);
        Assert.Equal(points, p1.points);
        press("MENU", 2);
        EngineLoop.step(60);
        Assert.False(shown("sc_pause"));
        Assert.True(p1.transform.position.x > x + 50, "walks again");
        Assert.True(GameMaster.realTime > time, "the clock runs again");

        Input.SetAxis("P1 LX", 0);
        press("MENU", 2);
        EngineLoop.step(20);
        press("A", 2);
        Assert.True(shown("sc_confirmQuit"));
        // Start is held for 100 frames on the confirm page, after which the level select shows in
        // the "dummy" scene.
        press("MENU", 100);
        EngineLoop.step(60);
        Assert.Equal("dummy", Application.loadedLevelName);
        Assert.True(shown("sc_levelSelect"));
        Assert.False(shown("sc_pause"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void twoMatchesWonByPlayerOneCrownItAndStartThenGoesToModeSelect()
    {
        List<MainChar> g = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        FPI.sessionStats.numMatchesToWin = 2;
        GoatTests.grabTheGoat(g[0], "P1");
        MatchTests.dashInto(g[1], "P2", g[0].transform);
        winMatch(g);
        Assert.True(shown("pressStart2"));
        Assert.Null(GameObject.Find("Coin(Clone)"));
        Assert.Single(UIToto.points[0]);
        Assert.Empty(UIToto.points[1]);
        Assert.Equal("3 000pts", UIToto.totos[0].column.columnWriting.Find("points").GetComponent<tk2dTextMesh>().text);
        // Start after the first won match loads the level again for the second match, with the
        // debrief hidden.
        press("MENU", 2);
        EngineLoop.step(400);
        Assert.Equal("level_01_toto", Application.loadedLevelName);
        Assert.False(shown("sc_debrief"));

        winMatch(MatchTests.goats());
        Assert.Equal(2, UIToto.points[0].Count);
        // The second win gives player 1 its second point, which reaches numMatchesToWin, so this
        // is the last match and player 1 is crowned.
        Assert.True(FPI.last);
        Assert.True(shown("pop_Winner") && shown("coloredBG1"), "player 1 is crowned");
        // the free version nags before the end, and its close ends the debrief as Start does
        EngineLoop.step(600);
        // After the nag's 600 frames, A closes it; this leads to the mode select and clears player
        // 1's points.
        press("A", 2);
        EngineLoop.step(100);
        Assert.Equal("dummy", Application.loadedLevelName);
        Assert.True(shown("sc_modeSelect"));
        Assert.Empty(UIToto.points[0]);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void theSessionWinnerHandsEachPlayerTwoMedalsFromTheirStats()
    {
        List<MainChar> g = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        FPI.sessionStats.numMatchesToWin = 1;
        // Only player 2 gets wall hits, so its medals must include medal_headbanger. Player 1's
        // medals are checked only for count and for not being medal_null.
        g[1].myStats.hitOnWall = 500;
        winMatch(g);
        EngineLoop.step(400);
        for (int p = 0; p < 2; p++)
        {
            List<string> medals = new List<string>();
            foreach (MedalDisplay m in UIToto.totos[p].column.GetComponentsInChildren<MedalDisplay>())
            {
                medals.Add(m.transform.Find("image").GetComponent<tk2dSprite>().CurrentSprite.name);
            }
            Assert.Equal(2, medals.Count);
            Assert.DoesNotContain("medal_null", medals);
            Assert.True(p == 0 || medals.Contains("medal_headbanger"), string.Join(",", medals));
        }
        Assert.Empty(EngineLoop.errors);
    }

    // Explosive Goat without head hunting, the match forced to an end for player 2: the point is player 2's, and
    // the final debrief's columns (star sockets hidden in this mode) show without error.
    [Fact]
    public void aForcedBombWinWithoutHeadHuntingScoresTheChosenPlayerAndItsColumnsShow()
    {
        MatchTests.startMatch("Explosive Goat", 1, 1, 2, 3);
        FPI.sessionStats.headHunter = false;
        // The second argument, 1, matches index 1 of UIToto.points, which is player 2 and gets the
        // single point.
        GameMaster.helper.finishGame(true, 1);
        EngineLoop.step(200);
        Assert.Empty(UIToto.points[0]);
        Assert.Single(UIToto.points[1]);
        // The private final bomb debrief is invoked through reflection and given 100 frames before
        // sc_debrief is checked.
        typeof(FPI).GetMethod("showDebriefBombFinal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(FPI.instance, null);
        EngineLoop.step(100);
        Assert.True(shown("sc_debrief"));
        Assert.Empty(EngineLoop.errors);
    }

    // A debrief-state puppet hidden while the match holds its tween, shown again in the debrief (UIToto.show's
    // similiInit): the tween plays on.
    [Fact]
    public void aTweenHeldThroughTheMatchPlaysWhenItsPuppetIsShownInTheDebrief()
    {
        List<MainChar> g = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        GameObject o = new GameObject("held");
        Puppet pup = o.AddComponent<Puppet>();
        pup.activeState = ActiveState.Interface;
        pup.Tween(o.transform, 0.5f, new Holoville.HOTween.TweenParms().Prop("position", new Vector3(100, 0, 0)), "move");
        EngineLoop.step(2);
        o.SetActive(false);
        winMatch(g);
        o.SetActive(true);
        pup.similiInit();
        EngineLoop.step(60);
        // The position is compared to one decimal place.
        Assert.Equal(100, o.transform.position.x, 1);
        Assert.Empty(EngineLoop.errors);
    }
}
