using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests
{
    // A CPU goat (player 2) on the floor's right end and a human goat on the left ledge, made as interesting as
    // AcquireGoat makes a carrier; the other points of interest (the orb) are taken away. Returns how
    // much nearer the CPU goat is 60 frames after go, and the frame it reaches the human (-1: not within frames).
    static int chase(int difficulty, int frames, out float progress)
    {
        MainChar human, cpu;
        begin(difficulty, out human, out cpu);
        foreach (AIidentifier o in AIidentifier.shown.ToArray())
        {
            // Characters stay. Of the rest, only points with an interest go, so the human goat is
            // the CPU's one goal.
            if (o.type != "character" && (o.interestWithGoat != 0 || o.interestWithoutGoat != 0))
            {
                o.disappear();
            }
        }
        human.ider.interestWithoutGoat = 120;
        human.transform.position = new Vector3(300, -305, 0);
        cpu.transform.position = new Vector3(1180, -675, 0);
        // Start distance: dx 880, dy 370, about 954.6.
        float start = (cpu.transform.position - human.transform.position).magnitude;
        progress = 0;
        for (int f = 1; f <= frames; f++)
        {
            EngineLoop.step(1);
            Vector3 d = cpu.transform.position - human.transform.position;
            // If the human is reached before frame 60, progress stays 0.
            if (f == 60)
            {
                progress = start - d.magnitude;
            }
            // Within 40 counts as reached. It must happen on the ledge (y -305), not on the floor
            // (y -675).
            if (d.magnitude < 40)
            {
                Assert.True(cpu.transform.position.y > -330 && Mathf.Abs(cpu.transform.position.x - 300) < 120, "on the ledge");
                Assert.Empty(EngineLoop.errors);
                return f;
            }
        }
        return -1;
    }

    // a match of a human goat (player 1) and a CPU goat (player 2), at go
    static void begin(int difficulty, out MainChar human, out MainChar cpu)
    {
        List<MainChar> goats = MatchTests.startMatch("Goat Chase", 1, new int[] { 2 }, difficulty, 100, 1, 2);
        human = goats[0];
        cpu = goats[1];
        Assert.IsType<MainCharAI>(cpu);
        bool go = false;
        // Listen before stepping so "go" is not missed. The loop does not end if "go" never comes.
        GameMaster.caller.Listen("go", () => go = true);
        while (!go)
        {
            EngineLoop.step(1);
        }
    }

    // the points of interest but the goats are taken away
    static void noGoals()
    {
        foreach (AIidentifier o in AIidentifier.shown.ToArray())
        {
            if (o.type != "character")
            {
                o.disappear();
            }
        }
    }

    static float apart(MainChar a, MainChar b)
    {
        return (a.transform.position - b.transform.position).magnitude;
    }

    [Fact]
    public void aCpuGoatTakesTheGoatFromTheOrbAndFromItsCarrierFollowsThePathGraphAndIsSlowerAtDifficultyZero()
    {
        // the goat on its orb and the human idle far away: the CPU goat takes the goat, then flees
        MainChar human, cpu;
        begin(3, out human, out cpu);
        // Put the human far from the orb, where the CPU goat starts in chase.
        human.transform.position = new Vector3(1180, -675, 0);
        for (int f = 0; f < 200 && !cpu.hasTheGoat; f++)
        {
            EngineLoop.step(1);
        }
        Assert.Same(cpu, MainChar.theOneWithTheGoat);
        float d = apart(cpu, human);
        EngineLoop.step(60);
        // In 60 frames the gap must grow by more than 100.
        Assert.True(apart(cpu, human) > d + 100, "flees from " + d + " to " + apart(cpu, human));
        Assert.Empty(EngineLoop.errors);

        // the human carries the goat: the CPU goat comes at it and dashes into it
        begin(3, out human, out cpu);
        // On the orb, two frames are enough to pick the goat up.
        human.transform.position = GameObject.Find("Orb").transform.position;
        EngineLoop.step(2);
        Assert.True(human.hasTheGoat);
        bool dashedNear = false;
        for (int f = 0; f < 300 && !cpu.hasTheGoat; f++)
        {
            EngineLoop.step(1);
            // Counted if it happens in any frame, not only the last one.
            dashedNear |= cpu.dashing && apart(cpu, human) < 100;
        }
        Assert.True(dashedNear && cpu.hasTheGoat && !human.hasTheGoat);
        Assert.Empty(EngineLoop.errors);

        float fast, slow;
        int reached = chase(3, 400, out fast);
        Assert.InRange(reached, 1, 400);
        // Only progress is used here, so 60 frames are enough.
        chase(0, 60, out slow);
        // Difficulty 3 must gain more than 30 units over difficulty 0 in the same 60 frames.
        Assert.True(fast > slow + 30, "difficulty 3 came " + fast + " nearer in 60 frames, difficulty 0 " + slow);
    }

    // a CPU goat with nowhere to go moves away from a goat beside it that it sees, and only from one it sees, and
    // goes for a power box that appears; a path node gone is out of the path graph
    [Fact]
    public void aCpuGoatWithNoGoalShunsOnlyGoatsItSeesAndTakesANewBoxAndAGoneNodeIsOutOfTheGraph()
    {
        MainChar human, cpu;
        begin(3, out human, out cpu);
        noGoals();
        human.transform.position = new Vector3(300, -675, 0);
        // 200 apart on the floor. After 60 frames the CPU must be past 560, more than 60 further
        // away.
        cpu.transform.position = new Vector3(500, -675, 0);
        EngineLoop.step(60);
        Assert.True(cpu.transform.position.x > 560, "at " + cpu.transform.position);

        // the goat on the ledge above it is out of its sight: it stays
        human.transform.position = new Vector3(300, -305, 0);
        cpu.transform.position = new Vector3(400, -675, 0);
        EngineLoop.step(60);
        // Less than 10 moved.
        Assert.True(cpu.transform.position.x < 410, "at " + cpu.transform.position);
        Assert.Empty(EngineLoop.errors);

        // a power box appears in its sight as it begins: it goes for it
        begin(3, out human, out cpu);
        noGoals();
        human.transform.position = new Vector3(100, -675, 0);
        cpu.transform.position = new Vector3(500, -675, 0);
        EngineLoop.step(30);
        // Appears 300 to the right of the CPU's start, after 30 frames.
        Pooled.instantiate("PowerBox").transform.position = new Vector3(800, -640, 0);
        EngineLoop.step(30);
        Assert.True(cpu.transform.position.x > 700, "at " + cpu.transform.position);
        Assert.Empty(EngineLoop.errors);

        // the last path node goes (as a broken block's does): no way leads to it any more
        AIPathNode first = GameObject.Find("pathNode0").GetComponent<AIPathNode>(), last = GameObject.Find("orbNode").GetComponent<AIPathNode>();
        last.destroyMe();
        Assert.Equal(float.PositiveInfinity, AIPathNode.distance(first, last));
    }
}
