/*
 * Plays the Collector mode on the first level with player 1 alone, after setting up the level
 * select as the menus would. One test checks the score and multiplier of hits in a row, and that
 * the match ends about a minute in. The other follows the debrief through the medal token reached,
 * the high-score pop-up and the buy page. It then checks that a weaker replay keeps the best score
 * and that the best score is read back from the prefs file.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CollectorTests
{
    // Collector on Toto Temple with player 1, after what the level select leaves (its carousel filled).
    static void start(int frames)
    {
        MatchTests.startMatch("Collector", 1, new int[0], 3, frames, 1);
        // The private method is called through reflection so that the carousel holds its levels
        // before one is selected.
        typeof(FPI).GetMethod("updateShownLevels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FPI.instance, null);
        Caroussel2.instance.SelectNew(1, true);
        Assert.Equal("level_01_toto", FPI.currentInfo.systemName);
    }

    static Target[] targets()
    {
        return GameObject.Find("09_Targets_Layer").GetComponentsInChildren<Target>();
    }

    // the goat flies into a target
    static void hit(MainChar goat)
    {
        // Moving the goat onto the first target stands for a hit, and the three frames after let
        // the hit register.
        goat.transform.position = targets()[0].transform.position;
        EngineLoop.step(3);
    }

    static bool shown(string page)
    {
        return UI.getPage(page).shown;
    }

    [Fact]
    public void twoTargetsInARowRaiseTheMultiplierAndTheTimerEndsTheMatchAfterAMinute()
    {
        start(1);
        int frames = 1;
        while (!GameRanker.begun)
        {
            EngineLoop.step(1);
            frames++;
        }
        // The frames are counted from the start until GameRanker begins, and the count must fall
        // within 100 to 400.
        Assert.InRange(frames, 100, 400);
        Assert.Equal(3, targets().Length);

        MainChar p1 = TargetChallengeMode.instance.mainChars[0];
        hit(p1);
        MultiplierShower combo = (MultiplierShower)typeof(MainChar).GetField("myMultiplierShower", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p1);
        // For the first hit, 50 for the target plus the multiplier of 1 gives 51, shown as x1. The
        // second hit adds 50 plus 2, giving 103 and x2. The target count stays at 3 because hit
        // targets are replaced.
        Assert.Equal(50 + 1, p1.points);
        Assert.Equal("x1", combo.transform.Find("mult").GetComponent<tk2dTextMesh>().text);
        hit(p1);
        Assert.Equal(51 + 50 + 2, p1.points);
        Assert.Equal("x2", combo.transform.Find("mult").GetComponent<tk2dTextMesh>().text);
        Assert.Equal(3, targets().Length);

        // This runs to one frame short of the end: the finish pop-up is still hidden, but extra
        // targets have appeared. The single frame after brings the pop-up.
        EngineLoop.step(60 * 60 - 8);
        Assert.False(shown("pop_finish2"));
        Assert.True(targets().Length > 3, "extra targets in the last seconds");
        EngineLoop.step(1);
        Assert.True(shown("pop_finish2"));
        Assert.Empty(EngineLoop.errors);
    }

    static void press(string button, int frames)
    {
        Input.SetButton(button, true);
        EngineLoop.step(1);
        Input.SetButton(button, false);
        EngineLoop.step(frames);
    }

    /// <summary>
    /// Waits up to 1200 frames for the page, and the assert names the page if it never shows.
    /// </summary>
    static void until(string page)
    {
        for (int i = 0; i < 1200 && !shown(page); i++)
        {
            EngineLoop.step(1);
        }
        Assert.True(shown(page), page);
    }

    [Fact]
    public void theDebriefRaisesTheColumnToTheMedalReachedAndKeepsTheBestScore()
    {
        start(250);
        LevelStats stat = FPI.currentInfo.myStat();
        stat.bestScore = 1000;
        string saved = Play.prefs;
        MainChar p1 = TargetChallengeMode.instance.mainChars[0];
        for (int i = 0; i < 24; i++)
        {
            hit(p1);
        }
        // the column climbs past the first medal and the old best; then the buy nag of the unpaid game
        EngineLoop.step(3600);
        until("buyLevel");
        int best = p1.points;
        int[] medals = FPI.currentInfo.medalScores;
        // Finds the highest medal whose score the best reaches. With medals of 1000, 2000 and 3000
        // and a best of 2500, tier goes from 2 down to 1, so the token sprite ends in 002.
        int tier = medals.Length - 1;
        while (tier >= 0 && best < medals[tier])
        {
            tier--;
        }
        Assert.True(tier >= 0);
        tk2dSprite token = UI.getPage("sc_debriefCollector").transform.Find("writings/token").GetComponent<tk2dSprite>();
        Assert.Equal("debrief_token_level_01_toto_00" + (tier + 1), token.GetCurrentSpriteDef().name);
        Assert.True(shown("pop_hiScore"));
        Assert.Equal(best, stat.bestScore);

        // the nag closes after its countdown, and Start goes back to the level select, whose Start plays again
        EngineLoop.step(300);
        press("P1 A", 30);
        until("pressStart2Collector");
        press("P1 MENU", 200);
        Assert.True(shown("sc_levelSelect"));
        press("P1 MENU", 400);
        p1 = TargetChallengeMode.instance.mainChars[0];
        hit(p1);
        hit(p1);
        EngineLoop.step(3600);
        until("buyLevel");
        // The replay scores only two hits, which is fewer than the first run, so the pop-up stays
        // hidden and the best score is unchanged.
        Assert.InRange(p1.points, 1, best - 1);
        Assert.False(shown("pop_hiScore"));
        Assert.Equal(best, stat.bestScore);
        Assert.Empty(EngineLoop.errors);

        // the next start reads the best score saved
        Play.start(0);
        File.Copy(saved, Play.prefs, true);
        EngineLoop.step(60);
        Assert.Equal(best, Caroussel2.inf("level_01_toto").myStat().bestScore);
        File.Delete(saved);
        File.Delete(Play.prefs);
    }
}
