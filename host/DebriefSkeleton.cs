// Scene data of the UI scene for the pause, quit and debrief pages: blank placeholders with the names FPI,
// UIToto and DebriefColumn look up, the page commands FPI's methods imply (by FPI method name), the four debrief
// goats (UI goats with their UIToto and column) and the rewardStar pool prefab.
using System.Collections.Generic;
using UnityEngine;

public static class DebriefSkeleton
{
    public static void build(Dictionary<string, Page> byName)
    {
        // pop_go hides itself and lets the match be paused (FPI.hideGoAfterTime takes the page)
        foreach (string p in new string[] { "pop_go", "pop_go_collector", "pop_blow" })
        {
            byName[p].onShowFunction = "hideGoAfterTime";
        }
        Skeleton.bind(byName["sc_pause"], InputType.Cancel, "pressBOnPause", InputType.Confirm, "resume");
        Skeleton.bind(byName["sc_debrief"], InputType.Start, "endDebrief");
        Skeleton.bind(byName["sc_noPageForBomb"], InputType.Start, "finishBombDebrief");
        // the finish and winner pop-ups close at the end of their timelines
        byName["pop_finish"].gameObject.AddComponent<FinishInterpreter>();
        byName["pop_Winner"].gameObject.AddComponent<FinishInterpreter>();
        GameObject finish = Skeleton.node("finish", byName["pop_Winner"].transform);
        finish.AddComponent<tk2dSprite>();
        finish.AddComponent<TranslatorImage>();

        // Explosive Goat's debrief lines: the bomb ranker's avatars unroll a band of stars
        Transform bombRanker = byName["hud"].transform.Find("GameRankerBomb");
        for (int i = 1; bombRanker != null && i <= 4; i++)
        {
            Transform avatar = bombRanker.Find("ingameRanking" + i);
            avatar.gameObject.AddComponent<MeshRenderer>();
            GameObject band = Skeleton.node("band", avatar);
            band.AddComponent<tk2dClippedSprite>();
            band.AddComponent<MeshRenderer>();
            for (int s = 1; s <= 10; s++)
            {
                Skeleton.node("star" + s, band.transform).AddComponent<tk2dSprite>().gameObject.AddComponent<MeshRenderer>();
            }
            avatar.gameObject.AddComponent<BombDebriefLine>();
        }

        // the goats that come down on the columns, placed when the debrief shows (after its columns are reset)
        Transform wall = byName["sc_debrief"].transform;
        for (int i = 0; i < 4; i++)
        {
            GameObject g = (GameObject)Object.Instantiate(Resources.Load("MainChars/MainChar"));
            g.name = "debriefToto" + (i + 1);
            g.transform.parent = wall;
            g.transform.localPosition = new Vector3(640, -600, 0);
            g.GetComponent<Puppet>().activeState = ActiveState.Interface;
            g.GetComponent<MultiPlayerInterface>().myPlayer = i + 1;
            g.AddComponent<UIToto>().column = column(i, wall.parent);
            // a computer player's debrief goat takes the art library after the four players' (setAIDebrief)
            MainChar m = g.GetComponent<MainChar>();
            m.anims = new tk2dSpriteAnimation[] { m.anims[0], m.anims[1], m.anims[2], m.anims[3], m.anims[0], m.anims[1], m.anims[2], m.anims[3] };
        }
        // the debrief goats stand for the rooms' colours (a CPU on a free pad shows as its room's goat)
        ReactionActivateTotos react = wall.gameObject.AddComponent<ReactionActivateTotos>();
        react.distributeSpan = 220;
        react.showTrueColor = true;

        GameObject star = EffectPrefabs.pooled("rewardStar", ActiveState.Generic);
        star.AddComponent<RewardStar>();
        Skeleton.node("spinner", star.transform).AddComponent<SpinnerEmitter>().particle = "sparkle";
    }

    // ColumnContainer holds the medals page (two medals), the writings (points and one row of star slots per
    // number of matches to win) and the shadow.
    static DebriefColumn column(int i, Transform root)
    {
        GameObject c = Skeleton.node("DebriefColumn" + (i + 1), root);
        c.AddComponent<Puppet>().activeState = ActiveState.Generic;
        Transform container = Skeleton.node("ColumnContainer", c.transform).transform;
        container.gameObject.AddComponent<ShakerPuppet>();
        Page medals = Skeleton.node("MedalDisplay", container).AddComponent<Page>();
        for (int m = 1; m <= 2; m++)
        {
            GameObject d = Skeleton.node("medal" + m, medals.transform);
            Skeleton.node("image", d.transform).AddComponent<tk2dSprite>();
            GameObject text = Skeleton.node("text", d.transform);
            text.AddComponent<tk2dSprite>();
            text.AddComponent<TranslatorImage>();
            d.AddComponent<MedalDisplay>();
        }
        Transform writings = Skeleton.node("writings", container).transform;
        Skeleton.node("points", writings).AddComponent<tk2dTextMesh>().gameObject.AddComponent<MeshRenderer>();
        for (int n = 1; n <= 5; n++)
        {
            Transform sockets = Skeleton.node("starSockets" + n, writings).transform;
            for (int s = 1; s <= n; s++)
            {
                GameObject slot = Skeleton.node("star" + s, sockets);
                slot.AddComponent<tk2dSprite>();
                slot.AddComponent<MeshRenderer>();
            }
        }
        Skeleton.node("shadow", container).AddComponent<SpriteRenderer>().enabled = false;
        return c.AddComponent<DebriefColumn>();
    }
}
