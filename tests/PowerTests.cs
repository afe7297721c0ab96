using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerTests
{
    static GameObject until(Func<GameObject> f, int frames)
    {
        for (int i = 0; i < frames && f() == null; i++)
        {
            EngineLoop.step(1);
        }
        return f();
    }

    static GameObject box()
    {
        GameObject b = GameObject.Find("PowerBox(Clone)");
        return b != null && b.activeSelf && b.collider.enabled ? b : null;
    }

    [Fact]
    public void probe()
    {
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, 1, 2, 3);
        MainChar p1 = goats[0], p2 = goats[1], p3 = goats[2];
        FPI.sessionStats.powerupFrequency = 1;
        Master.stats.progressionStats.unlockedGame = true;
        GoatTests.grabTheGoat(p1, "P1");
        GameObject b = until(box, 1600);
        Assert.NotNull(b);
        Console.WriteLine("box at " + b.transform.position);
        p2.transform.position = b.transform.position + new Vector3(-70, 0, 0);
        EngineLoop.step(2);
        Input.SetAxis("P2 LX", 1);
        Input.SetButton("P2 U", true);
        EngineLoop.step(3);
        Input.SetButton("P2 U", false);
        Input.SetAxis("P2 LX", 0);
        for (int i = 0; i < 60; i++) { EngineLoop.step(1); if (p2.myPowerup != null) break; }
        Console.WriteLine("p2 power " + (p2.myPowerup == null ? "none" : p2.myPowerup.type) + " last " + p2.lastPower);
        foreach (Exception e in EngineLoop.errors) Console.WriteLine(e);
        EngineLoop.step(700);
        Console.WriteLine("after: p2 power " + (p2.myPowerup == null ? "none" : p2.myPowerup.type));
        foreach (Exception e in EngineLoop.errors) Console.WriteLine(e);
        Assert.Empty(EngineLoop.errors);
    }
}
