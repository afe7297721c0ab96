using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelPiecesTests
{
    // The level started as the level select does; level_10_teleport, not in the list, is put in the selection
    // before the level select's transition reaches it.
    static List<MainChar> start(string level, string mode = "Goat Chase")
    {
        // FindIndex gives -1 when the level is not in the list.
        int i = System.Array.FindIndex(FPI.levels, l => l.systemName == level);
        if (i >= 0)
        {
            return MatchTests.startMatch(mode, i, 1, 2);
        }
        MatchTests.startMatch("Goat Chase", 1, new int[0], 3, 0, 1, 2);
        // Replaced before the 400 frames below let the transition load it.
        FPI.currentInfo = Caroussel2.currentlySelectedLevel = new LevelInfo(level, level, new int[4], new int[4], true);
        EngineLoop.step(400);
        Assert.Equal(level, Application.loadedLevelName);
        return MatchTests.goats();
    }

    static T field<T>(object o, string name)
    {
        // Reads public or private fields. A missing name makes GetField return null, and this line
        // then throws.
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    static void dash(string pad, float x, float y, int frames)
    {
        Input.SetAxis(pad + " LX", x);
        Input.SetAxis(pad + " LY", y);
        Input.SetButton(pad + " U", true);
        // The dash button is held three frames with the stick, then both are released.
        EngineLoop.step(3);
        Input.SetButton(pad + " U", false);
        Input.SetAxis(pad + " LX", 0);
        Input.SetAxis(pad + " LY", 0);
        EngineLoop.step(frames);
    }

    static GameObject find(string name)
    {
        GameObject g = GameObject.Find(name);
        // Fails here with the name missing, rather than later on a null.
        Assert.NotNull(g);
        return g;
    }

    [Fact]
    public void eachLevelsPiecesActOnTheGoats()
    {
        // volcano: the rising lava burns and knocks up the goats on the floor; the geyser launches one up
        List<MainChar> goats = start("level_06_volcano");
        MainChar p1 = goats[0], p2 = goats[1];
        // Places player 2 on the geyser.
        p2.transform.position = new Vector3(1180, -660, 0);
        EngineLoop.step(3);
        Assert.True(field<bool>(p2, "dashingGeyser"));
        EngineLoop.step(15);
        Assert.True(p2.transform.position.y > -400, "launched up");
        int n = 0;
        // Waits up to about 700 frames for the rising lava to reach player 1.
        while (!field<bool>(p1, "burned") && n++ < 700)
        {
            EngineLoop.step(1);
        }
        Assert.True(field<bool>(p1, "burned"));
        EngineLoop.step(2);
        Assert.True(p1.vY > 0 && p1.stunned);
        Assert.Empty(EngineLoop.errors);

        // jungle: a dash into the bouncer comes back
        p1 = start("level_04_jungle")[0];
        p1.transform.position = new Vector3(1150, -400, 0);
        dash("P1", 1, 0, 8);
        Assert.True(p1.dashing && field<float>(p1, "dashVX") < 0, "reflected");

        // mine: the block breaks after its hits (the strongest takes at least three)
        p1 = start("level_03_mine")[0];
        GameObject block = find("block");
        for (n = 0; n < 8 && block.activeSelf; n++)
        {
            // The position is reset before each dash, so every dash hits the block the same way.
            p1.transform.position = new Vector3(130, -500, 0);
            dash("P1", -1, 0, 40);
        }
        Assert.False(block.activeSelf);
        // `n` counts the dashes the block took, and it must be at least three.
        Assert.InRange(n, 3, 8);

        // underwater: the bubble traps the carrier, who steers it with the stick; a dash into it steals the goat
        goats = start("level_05_underwater");
        p1 = goats[0];
        GoatTests.grabTheGoat(p1, "P1");
        GameObject bubble = find("trappingBubble");
        Assert.Equal(bubble, p1.myBubble.gameObject);
        EngineLoop.step(30);
        float x = bubble.transform.position.x;
        Input.SetAxis("P1 LX", -1);
        EngineLoop.step(40);
        Input.SetAxis("P1 LX", 0);
        Assert.True(bubble.transform.position.x < x - 20, "steered left");
        // The carrier stays on the bubble, to the nearest unit.
        Assert.Equal(bubble.transform.position.x, p1.transform.position.x, 0);
        MatchTests.dashInto(goats[1], "P2", p1.transform);
        EngineLoop.step(10);
        Assert.True(goats[1].hasTheGoat);
        Assert.Empty(EngineLoop.errors);
        // in Collector each goat lands in an electric bubble of its own
        start("level_05_underwater", "Collector");
        Assert.NotNull(GameObject.Find("MainChar(Clone)").GetComponent<MainChar>().myBubble);

        // breeding nest: the carrier walks to the gem, which gives coins; when the goat changes hands it hatches
        // and a new one comes; the egg orb's timer runs down as the carrier scores
        goats = start("level_13_BreedingNest");
        p1 = goats[0];
        GoatTests.grabTheGoat(p1, "P1");
        EngineLoop.step(90);
        EggDispenser dispenser = find("eggDispenser").GetComponent<EggDispenser>();
        Assert.NotNull(dispenser.myEgg);
        int pts = p1.points;
        Input.SetAxis("P1 LX", 1);
        for (n = 0; n < 300 && dispenser.myEgg != null; n++)
        {
            EngineLoop.step(1);
        }
        Input.SetAxis("P1 LX", 0);
        EngineLoop.step(150);
        Assert.Null(dispenser.myEgg);
        Assert.True(p1.points > pts, "coins");
        Assert.True(OrbEgg.inst.timer < 1200);
        MatchTests.dashInto(goats[1], "P2", p1.transform);
        EngineLoop.step(10);
        EngineLoop.step(30);
        Assert.NotNull(find("eggDispenser").GetComponent<EggDispenser>().myEgg);
        // the egg bursts into points for its carrier when its timer runs out, and grows back
        EngineLoop.step(60);
        pts = goats[1].points;
        // Brings the egg's timer near its end, so it runs out within the next frames.
        OrbEgg.inst.timer = 20;
        EngineLoop.step(60);
        Assert.False(goats[1].hasTheGoat);
        EngineLoop.step(200);
        // The burst must be worth at least 500 points.
        Assert.True(goats[1].points >= pts + 500, "the burst's points");
        Assert.True(OrbEgg.inst.gameObject.activeSelf && OrbEgg.inst.collider.enabled, "grown back");
        Assert.Empty(EngineLoop.errors);

        // teleport: the gate closes behind the carrier who enters its area
        p1 = start("level_10_teleport")[0];
        GoatTests.grabTheGoat(p1, "P1");
        Collider gate = find("gate").collider;
        Assert.False(gate.enabled);
        // Puts the carrier inside the gate's area.
        p1.transform.position = new Vector3(80, -660, 0);
        EngineLoop.step(3);
        Assert.True(gate.enabled);
        Assert.Empty(EngineLoop.errors);
    }
}
