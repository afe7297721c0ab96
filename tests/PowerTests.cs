using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerTests
{
    static GameObject box(string name)
    {
        GameObject b = GameObject.Find(name + "(Clone)");
        return b != null && b.activeSelf && b.collider.enabled ? b : null;
    }

    static GameObject waitForBox(string name, int frames)
    {
        for (int i = 0; i < frames && box(name) == null; i++)
        {
            EngineLoop.step(1);
        }
        return box(name);
    }

    // Puts the goat beside the box and dashes it in.
    static void dashInto(MainChar m, string pad, GameObject b)
    {
        m.transform.position = b.transform.position + new Vector3(-70, 0, 0);
        EngineLoop.step(2);
        Input.SetAxis(pad + " LX", 1);
        Input.SetButton(pad + " U", true);
        EngineLoop.step(3);
        Input.SetButton(pad + " U", false);
        Input.SetAxis(pad + " LX", 0);
    }

    static bool powerups()
    {
        return GameObject.Find("powerup(Clone)") != null || GameObject.Find("seeker(Clone)") != null;
    }

    [Fact]
    public void aPaidGameGivesPowerUpsFromBoxesAndTheUnpaidOneNone()
    {
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        FPI.sessionStats.powerupFrequency = 1;
        GoatTests.grabTheGoat(goats[0], "P1");
        Assert.Null(waitForBox("PowerBox", 1600));

        goats = MatchTests.startMatch("Goat Chase", 1, 1, 2, 3);
        MainChar p1 = goats[0], p2 = goats[1];
        FPI.sessionStats.powerupFrequency = 1;
        Master.stats.progressionStats.unlockedGame = true;
        GoatTests.grabTheGoat(p1, "P1");
        GameObject b = waitForBox("PowerBox", 1600);
        Assert.NotNull(b);
        dashInto(p2, "P2", b);
        EngineLoop.step(60);
        Assert.False(b.activeSelf, "the box is gone");
        Assert.NotEqual("", p2.lastPower);
        Assert.True(powerups(), "a power-up for " + p2.lastPower);
        for (int i = 0; i < 1200 && powerups(); i++)
        {
            EngineLoop.step(1);
        }
        Assert.False(powerups(), p2.lastPower + " ends");
        Assert.Null(p2.myPowerup);

        // the Bomb's explosion (its fuse's end) at p2: p1 beside it loses points that fly off as coins
        p1.points = 1000;
        GameObject boom = Pooled.instantiate("megaBoom");
        boom.GetComponent<MegaBoom>().myMaster = p2;
        boom.transform.position = p1.transform.position;
        EngineLoop.step(40);
        Assert.InRange(p1.points, 500, 800);
        Assert.NotNull(GameObject.Find("Coin(Clone)"));
        Assert.Empty(EngineLoop.errors);
    }
}

public class BombModeTests
{
    [Fact]
    public void theBombsExplosionTurnsTheGoatsItReachesIntoGhostsAndTheLastOneAliveEndsTheRound()
    {
        List<MainChar> goats = MatchTests.startMatch("Explosive Goat", 1, 1, 2, 3);
        MainChar p1 = goats[0], p2 = goats[1], p3 = goats[2];
        GameObject b = GameObject.Find("PowerBoxBomb(Clone)");
        p1.transform.position = b.transform.position + new Vector3(-70, 0, 0);
        EngineLoop.step(2);
        Input.SetAxis("P1 LX", 1);
        Input.SetButton("P1 U", true);
        EngineLoop.step(3);
        Input.SetButton("P1 U", false);
        Input.SetAxis("P1 LX", 0);
        EngineLoop.step(30);
        Assert.True(p1.hasTheGoat && p1.myGoat is Powerup, "p1 carries the bomb");

        // p2 and p3 stay beside p1 until the fuse ends
        for (int i = 0; i < 600 && !p2.isGhost; i++)
        {
            p2.transform.position = p1.transform.position + new Vector3(-50, 0, 0);
            p3.transform.position = p1.transform.position + new Vector3(50, 0, 0);
            EngineLoop.step(1);
        }
        Assert.True(p2.isGhost && p3.isGhost && !p1.isGhost);
        EngineLoop.step(5);
        Assert.Equal(new List<int> { 1 }, GameRanker.instance.alive);
        Assert.True(GameRanker.gameFinished);

        // Head-Hunter (the default): the bomber's two kills are its points; the debrief shows them, Start goes on
        Assert.Equal(2, UIToto.points[0].Count);
        Assert.Empty(UIToto.points[1]);
        EngineLoop.step(200);
        Assert.True(UI.getPage("sc_noPageForBomb").shown);
        Assert.Equal(2, GameObject.Find("GameRankerBomb/ingameRanking1").GetComponent<BombDebriefLine>().myScore);
        Input.SetButton("P1 MENU", true);
        EngineLoop.step(3);
        Input.SetButton("P1 MENU", false);
        EngineLoop.step(300);
        Assert.False(UI.getPage("sc_noPageForBomb").shown);
        Assert.Equal(3, GameRanker.instance.alive.Count);
        Assert.Empty(EngineLoop.errors);
    }
}
