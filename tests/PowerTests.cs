/*
 * Runs matches in this process through MatchTests.startMatch and EngineLoop.step to check
 * power-ups and the bomb mode. In the first test, boxes may appear only once
 * progressionStats.unlockedGame is set; a box breaks when a goat dashes into it and gives a
 * power-up that later ends, and the explosion and reverse magnet change the goats as asserted. In
 * the second, the bomb turns goats into ghosts, a ghost's smoke swaps it back, and the last goat
 * alive ends the round. The helpers find clones by name and step frames until a condition holds or
 * a frame cap runs out, so an event that never happens fails an assertion instead of hanging. Each
 * test ends by asserting that EngineLoop.errors is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerTests
{
    /// <summary>
    /// Returns the clone only when it is active and its collider is enabled, so a box that is
    /// inactive or has its collider off counts as absent.
    /// </summary>
    static GameObject box(string name)
    {
        GameObject b = GameObject.Find(name + "(Clone)");
        return b != null && b.activeSelf && b.collider.enabled ? b : null;
    }

    /// <summary>
    /// Steps one frame at a time until the box is ready or the cap is reached, then looks once
    /// more, so it returns null if no box is ready after, for example, 1600 frames.
    /// </summary>
    static GameObject waitForBox(string name, int frames)
    {
        for (int i = 0; i < frames && box(name) == null; i++)
        {
            EngineLoop.step(1);
        }
        return box(name);
    }

    /// <summary>
    /// Either clone counts as a running power-up effect.
    /// </summary>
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
        // With unlockedGame left unset, no box may appear within 1600 frames, even though
        // powerupFrequency is 1.
        Assert.Null(waitForBox("PowerBox", 1600));

        goats = MatchTests.startMatch("Goat Chase", 1, 1, 2, 3);
        MainChar p1 = goats[0], p2 = goats[1], p3 = goats[2];
        FPI.sessionStats.powerupFrequency = 1;
        // Only this flag differs from the first match, so the box that appears here depends on it.
        Master.stats.progressionStats.unlockedGame = true;
        GoatTests.grabTheGoat(p1, "P1");
        GameObject b = waitForBox("PowerBox", 1600);
        Assert.NotNull(b);
        MatchTests.dashInto(p2, "P2", b.transform);
        EngineLoop.step(60);
        Assert.False(b.activeSelf, "the box is gone");
        // lastPower holds the name of p2's power-up, and the assertion messages below use it.
        Assert.NotEqual("", p2.lastPower);
        Assert.True(powerups(), "a power-up for " + p2.lastPower);
        // Waits at most 1200 frames for the effect's clones to disappear.
        for (int i = 0; i < 1200 && powerups(); i++)
        {
            EngineLoop.step(1);
        }
        Assert.False(powerups(), p2.lastPower + " ends");
        Assert.Null(p2.myPowerup);

        // the Bomb's explosion (its fuse's end) at p2: p1 beside it loses points that fly off as coins
        p1.points = 1000;
        // The explosion is spawned directly instead of waiting for a fuse, owned by p2 and placed
        // on p1, so p1 starts at 1000 and must drop below 900.
        GameObject boom = Pooled.instantiate("megaBoom");
        boom.GetComponent<MegaBoom>().myMaster = p2;
        boom.transform.position = p1.transform.position;
        EngineLoop.step(40);
        Assert.True(p1.points < 900, "p1 lost points: " + p1.points);
        Assert.NotNull(GameObject.Find("Coin(Clone)"));

        // the reverse magnet (a box's hat on p3): once it has worn off nobody holds it
        Powerup hat = Pooled.instantiate("powerup").GetComponent<Powerup>();
        // The hat is given its owner and type, set up and attached to p3's head before p3 acquires
        // it.
        hat.myMaster = p3;
        hat.type = "ReverseMagnet";
        hat.init2();
        hat.beginFollow(p3.topOfHead);
        hat.initForGood();
        p3.acquireAPowerup(hat);
        EngineLoop.step(60);
        Assert.True(p3.inverseMagnet && MainChar.someoneHasInverseMagnet);
        // After 60 frames the magnet is held, and after 620 more it must have worn off, both for
        // p3 and in the static flag.
        EngineLoop.step(620);
        Assert.False(p3.inverseMagnet);
        Assert.False(MainChar.someoneHasInverseMagnet, "nobody holds the reverse magnet");
        Assert.Empty(EngineLoop.errors);
    }
}

public class BombModeTests
{
    /// <summary>
    /// If no bomb box exists, Find returns null and the test fails here.
    /// </summary>
    static void dashIn(MainChar m, string pad)
    {
        MatchTests.dashInto(m, pad, GameObject.Find("PowerBoxBomb(Clone)").transform);
        EngineLoop.step(30);
    }

    // the victim stays beside the bomber, the other goat away, until the fuse ends
    static void explodeBeside(MainChar bomber, MainChar victim, MainChar away)
    {
        // The victim is moved back 50 units left of the bomber on every frame, for at most 600
        // frames, until it becomes a ghost; the five extra frames follow.
        for (int i = 0; i < 600 && !victim.isGhost; i++)
        {
            victim.transform.position = bomber.transform.position + new Vector3(-50, 0, 0);
            away.transform.position = new Vector3(200, -660, away.transform.position.z);
            EngineLoop.step(1);
        }
        EngineLoop.step(5);
    }

    [Fact]
    public void theBombMakesGhostsAGhostSwapsBackAndTheLastOneAliveEndsTheRound()
    {
        List<MainChar> goats = MatchTests.startMatch("Explosive Goat", 1, 1, 2, 3);
        MainChar p1 = goats[0], p2 = goats[1], p3 = goats[2];
        dashIn(p1, "P1");
        Assert.True(p1.hasTheGoat && p1.myGoat is Powerup, "p1 carries the bomb");
        explodeBeside(p1, p2, p3);
        Assert.True(p2.isGhost && !p3.isGhost && !p1.isGhost);
        // alive lists player numbers, so after p2's death only 1 and 3 remain.
        Assert.Equal(new List<int> { 1, 3 }, GameRanker.instance.alive);

        // the ghost's slash lays its smoke: the living goat in it when it pops becomes the ghost
        p2.transform.position = p3.transform.position;
        // The button is held for 3 frames as the ghost's slash.
        Input.SetButton("P2 U", true);
        EngineLoop.step(3);
        Input.SetButton("P2 U", false);
        // p3 is held at the same spot for 50 frames while the smoke pops.
        for (int i = 0; i < 50; i++)
        {
            p3.transform.position = new Vector3(200, -660, p3.transform.position.z);
            EngineLoop.step(1);
        }
        Assert.True(p3.isGhost && !p2.isGhost);

        // the next bomb: p2 dies again and p1 is the last goat alive
        EngineLoop.step(100);
        dashIn(p1, "P1");
        explodeBeside(p1, p2, p3);
        Assert.Equal(new List<int> { 1 }, GameRanker.instance.alive);
        Assert.True(GameRanker.gameFinished);

        // Head-Hunter (the default): the bomber's two kills are its points; the debrief shows them, Start goes on
        Assert.Equal(2, UIToto.points[0].Count);
        Assert.Empty(UIToto.points[1]);
        EngineLoop.step(200);
        Assert.True(UI.getPage("sc_noPageForBomb").shown);
        Assert.Equal(2, GameObject.Find("GameRankerBomb/ingameRanking1").GetComponent<BombDebriefLine>().myScore);
        // A 3-frame press of P1 MENU leaves the debrief; 300 frames later the page is hidden and
        // all three goats are alive again.
        Input.SetButton("P1 MENU", true);
        EngineLoop.step(3);
        Input.SetButton("P1 MENU", false);
        EngineLoop.step(300);
        Assert.False(UI.getPage("sc_noPageForBomb").shown);
        Assert.Equal(3, GameRanker.instance.alive.Count);
        Assert.Empty(EngineLoop.errors);
    }
}
