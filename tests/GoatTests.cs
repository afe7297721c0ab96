/*
 * Drives Goat Chase and Team Goat matches frame by frame with simulated pad input. The tests check
 * that the goat is carried, scores, is stolen by a dash and scatters coins, and that the ranker
 * finishes the game at its target. Each test starts through MatchTests.startMatch, then alternates
 * Input settings with EngineLoop.step calls, and ends by requiring EngineLoop.errors to be empty.
 * grabTheGoat is shared by all three classes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GoatTests
{
    // Jumps the goat into the orb from the floor beside it.
    public static void grabTheGoat(MainChar m, string pad)
    {
        Vector3 pos = m.transform.position;
        // Only x moves, to 30 units left of the orb, so the goat keeps its height. With the orb at
        // x 640, the goat starts at 610, and 10 frames of stick right plus jump carry it in.
        pos.x = GameObject.Find("Orb").transform.position.x - 30;
        m.transform.position = pos;
        Input.SetAxis(pad + " LX", 1);
        Input.SetButton(pad + " A", true);
        EngineLoop.step(10);
        // Both inputs are released so that later steps do not keep walking or jumping this goat.
        Input.SetButton(pad + " A", false);
        Input.SetAxis(pad + " LX", 0);
    }

    [Fact]
    public void theGoatIsCarriedScoresIsStolenByADashAndScattersCoins()
    {
        // Level index 1 with players 1 and 2; the list is sorted by player, so goats[0] is pad 1's
        // goat.
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        MainChar p1 = goats[0], p2 = goats[1];
        int powers = 0;
        // Taking the orb must raise startPower exactly once.
        GameMaster.caller.Listen("startPower", () => powers++);
        grabTheGoat(p1, "P1");
        Assert.Equal(1, powers);
        Assert.True(p1.hasTheGoat);
        Assert.Equal(p1, FollowingGoat.instance.myMaster);
        Assert.Null(GameObject.Find("Orb"));
        int pts = p1.points;
        EngineLoop.step(30);
        Assert.True(p1.points > pts, "scores every 30 frames");
        Assert.True(p1.cSpeed < 6 && p1.curSize > 1, "slows and grows");

        // Points are taken before the steal, so the check after it shows the stunned victim scored
        // nothing.
        pts = p1.points;
        MatchTests.dashInto(p2, "P2", p1.transform);
        EngineLoop.step(10);
        Assert.True(p2.hasTheGoat);
        Assert.False(p1.hasTheGoat);
        Assert.True(p1.stunned);
        Assert.Equal(pts, p1.points);

        // The 120 frames let the scattered coins appear; "Coin(Clone)" is the name Unity gives an
        // instantiated copy.
        EngineLoop.step(120);
        GameObject coin = GameObject.Find("Coin(Clone)");
        Assert.NotNull(coin);
        p1.transform.position = coin.transform.position;
        EngineLoop.step(3);
        Assert.True(p1.points > pts, "a coin picked up");

        // a coin thrown with no slowing (speed 0) flies on
        PointsOrb c = Pooled.instantiate("Coin").GetComponent<PointsOrb>();
        c.transform.position = new Vector3(300, -400, 140);
        c.spawn(120, 0, 0, 0, null);
        EngineLoop.step(10);
        // From x 300, the coin must cover more than 15 units in 10 frames.
        Assert.True(c.transform.position.x > 315, "flies on: " + c.transform.position.x);
        Assert.Empty(EngineLoop.errors);
    }
}

public class RankingTests
{
    [Fact]
    public void reachingTheTargetFinishesTheGameWithBothScores()
    {
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, 1, 2);
        MainChar p1 = goats[0], p2 = goats[1];
        FPI.sessionStats.numPointsToGet = 600;
        GameRanker.instance.start();
        List<string> said = new List<string>();
        GameMaster.caller.Listen("GameNearEnd", () => said.Add("GameNearEnd"));
        GameMaster.caller.Listen("finishGame", () => said.Add("finishGame"));
        GoatTests.grabTheGoat(p1, "P1");
        Assert.Equal(0, p1.currentRanking);
        // Runs at most 100 steps of 10 frames and stops as soon as finishGame has been heard.
        for (int f = 0; f < 1000 && !said.Contains("finishGame"); f += 10)
        {
            EngineLoop.step(10);
        }
        // Both events are required, each once and in this order.
        Assert.Equal(new string[] { "GameNearEnd", "finishGame" }, said);
        EngineLoop.step(10);
        // The match score equals the 600 target exactly, while the lifetime total may be higher.
        Assert.Equal(600, FPI.points[p1]);
        Assert.Equal(0, FPI.points[p2]);
        Assert.True(p1.myStats.pointsTotal >= 600);
        Assert.Empty(EngineLoop.errors);
    }
}

public class TeamGoatTests
{
    [Fact]
    public void theTeammateFollowsWithATeamGoatAndTheTeamScoresTheSumOfItsMembers()
    {
        // startMatch pairs odd players against even ones, so p1 and p3 share a side, as do p2 and
        // p4.
        List<MainChar> goats = MatchTests.startMatch("Team Goat", 1, 1, 2, 3, 4);
        MainChar p1 = goats[0], p2 = goats[1], p3 = goats[2], p4 = goats[3];
        Assert.Equal(p1.allegiance, p3.allegiance);
        Assert.Equal(p2.allegiance, p4.allegiance);
        Assert.NotEqual(p1.allegiance, p2.allegiance);
        GoatTests.grabTheGoat(p1, "P1");
        EngineLoop.step(40);
        Assert.True(p3.myGoat.team);
        MatchTests.dashInto(p2, "P2", p1.transform);
        EngineLoop.step(10);
        Assert.True(p2.hasTheGoat);
        Assert.Equal(p4, FollowingGoatTeam.inst.myMaster);
        // After the steal, the team goat moves to the thief's teammate, and the victim's teammate
        // loses his.
        Assert.Null(p3.myGoat);

        EngineLoop.step(120);
        p3.transform.position = GameObject.Find("Coin(Clone)").transform.position;
        EngineLoop.step(3);
        Assert.True(p1.points > 0 && p3.points > 0);
        Assert.Same(GameRanker.teamInstance, GameRanker.instance);
        EngineLoop.step(1);
        // Each member's allegianceScore is the sum of both members' points.
        Assert.Equal(p1.points + p3.points, p1.allegianceScore);
        Assert.Equal(p1.points + p3.points, p3.allegianceScore);
        Assert.Empty(EngineLoop.errors);
    }
}
