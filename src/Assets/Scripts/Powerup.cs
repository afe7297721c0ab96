using UnityEngine;

// A power-up (BonusBlock.popHat): a hat that follows its goat (FollowingGoat). When it lands it starts its goat's
// effect (MainChar.startEffect) and ends it (stopEffect) when its time is up; a Bomb or a StealingCross explodes at
// the end of its fuse (MegaBoom / StealingMegaBoom at the goat); a PiggyBank breaks into coins for its goat. The
// Seeker's mask (fromMask) lasts as long as the Seeker says. In Explosive Goat the bomb is the goat every goat
// fights over: its fuse burns on across carriers, its reach (range) grows with the carrier's eggs, and after it
// went off the next bomb box comes.
public class Powerup : FollowingGoat
{
    public static float range = 1;

    public string type;
    public bool teleporting;

    int timeLeft;

    public override void Awake()
    {
        base.Awake();
        isPowerup = true;
    }

    public void init2()
    {
        fake = false;
        teleporting = false;
        effectStarted = false;
        onLand = null;
        timeLeft = -1;
        transform.localScale = Vector3.one;
        if (type == "Bomb")
        {
            updateArea();
        }
    }

    // the hat is on its goat: its time starts
    public void initForGood()
    {
        if (type == "Bomb" || type == "StealingCross")
        {
            timeLeft = FPI.sessionStats.currentMode == "Explosive Goat" ? 420 : 150;
        }
        else
        {
            timeLeft = 600;
        }
        if (type == "PiggyBank")
        {
            // not given to its goat (BonusBlock.popHat2), so no goat moves it: it moves itself
            pup.SetUpdate(() => upd(), "piggyBankFollow");
        }
    }

    public void stopMeInitFlashAndStuff()
    {
        BlinkingFlashInvisible blink = GetComponent<BlinkingFlashInvisible>();
        if (blink != null)
        {
            blink.stop();
        }
    }

    public void fromMask(int m)
    {
        type = "Mask";
        fake = false;
        timeLeft = -1;
    }

    public void goScale(Vector3 s)
    {
        transform.localScale = s;
    }

    public void updateArea()
    {
        range = 1 + (myMaster != null ? myMaster.numEggs * 0.25f : 0);
    }

    public void unteleport()
    {
        teleporting = false;
        if (toFollow != null)
        {
            transform.position = toFollow.position + new Vector3(0, diff + diff2, 0);
        }
    }

    public void getRemoved()
    {
        onLand = null;
        timeLeft = -1;
        disappear();
    }

    protected override void startEffect()
    {
        if (type == "PiggyBank")
        {
            distributeOverTime(250, 0, 40, myMaster);
            pup.WaitToDo(getRemoved, 45);
        }
        else if (FPI.sessionStats.currentMode != "Explosive Goat" && type != "Mask")
        {
            myMaster.startEffect(type);
        }
    }

    protected override void update()
    {
        if (toFollow == null)
        {
            return;
        }
        base.update();
        if (effectStarted && timeLeft > 0 && --timeLeft == 0)
        {
            timeUp();
        }
    }

    void timeUp()
    {
        MainChar m = myMaster;
        if (type != "Bomb" && type != "StealingCross")
        {
            m.stopEffect(type);
            return;
        }
        if (type == "StealingCross")
        {
            m.stopAndComeInFront();
        }
        GameObject go = Pooled.instantiate(type == "Bomb" ? "megaBoom" : "stealingMegaBoom");
        Vector3 pos = m.transform.position;
        pos.z -= 20;
        go.transform.position = pos;
        go.transform.localScale = type == "Bomb" ? new Vector3(range, range, 1) : Vector3.one;
        go.GetComponent<MegaBoom>().myMaster = m;
        GameMaster.caller.Call("BombExploded");
        if (FPI.sessionStats.currentMode != "Explosive Goat")
        {
            m.stopEffect(type);
            return;
        }
        instance = null;
        m.loseTheGoat0();
        getRemoved();
        PuppetMaster.WaitToDo(() => {
            if (!GameRanker.gameFinished)
            {
                GameMaster.helper.spawnBonus();
            }
        }, 120, "nextBomb", ActiveState.Play, 0, true);
    }
}
