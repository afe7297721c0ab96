using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

// Explosive Goat's ranker: the players are ranked by the rounds they won (UIToto.points), with no timeline. The
// round's points (the last goat alive's, or in Head-Hunter one per kill for the bomber) are gathered in
// pointsToDistribute; distributePoints hands them out at the end of the round, and the debrief (zoomIn) shows
// them landing as medals on each player's band; comeBack puts the ranker back in the hud.
public class BombModeRanker : GameRanker
{
    public List<int> pointsToDistribute;

    List<int> toShow = new List<int>();

    // GameRanker's Awake leaves the Explosive Goat ranker out of instance and inst: it is bombInstance.
    void OnEnable()
    {
        bombInstance = this;
    }

    public override void update(bool instant)
    {
        foreach (MainChar[] team in mainChars.Values)
        {
            foreach (MainChar m in team)
            {
                m.points = UIToto.points[m.mp.myPlayer - 1].Count;
            }
        }
        System.Array.Sort(ranks, sortRank);
        for (int i = 0; i < ranks.Length; i++)
        {
            foreach (MainChar m in mainChars[ranks[i]])
            {
                m.currentRanking = i;
            }
            displace(avatars[mainChars[ranks[i]][0]], i, instant);
        }
    }

    // In Head-Hunter the kills are the rounds won; otherwise GameHelper.finishGame gives the winner its round.
    public void distributePoints()
    {
        foreach (int p in pointsToDistribute)
        {
            if (FPI.sessionStats.headHunter)
            {
                UIToto.points[p - 1].Add(FPI.currentInfo.systemName);
            }
            toShow.Add(p);
        }
        pointsToDistribute.Clear();
    }

    public void zoomIn()
    {
        update(false);
        pup.Tween(transform, .4f, new TweenParms().Prop("localScale", new Vector3(2, 2, 1)).Ease(EaseType.EaseOutQuad), "zoom");
        foreach (GameObject avatar in avatars.Values)
        {
            avatar.GetComponent<BombDebriefLine>().unroll();
        }
        string level = FPI.currentInfo.systemName;
        int delay = 30;
        foreach (int p in toShow)
        {
            foreach (KeyValuePair<MainChar, GameObject> a in avatars)
            {
                if (a.Key.mp.myPlayer == p)
                {
                    BombDebriefLine line = a.Value.GetComponent<BombDebriefLine>();
                    PuppetMaster.WaitToDo(() => line.addMedal(level), delay, ActiveState.Generic, 0, true);
                    delay += 20;
                }
            }
        }
        toShow.Clear();
    }

    public void comeBack()
    {
        toShow.Clear();
        pup.Tween(transform, .3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad), "zoom");
    }
}
