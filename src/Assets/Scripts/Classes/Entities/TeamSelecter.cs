using System.Collections.Generic;
using UnityEngine;

// The token that follows a goat of the mode select while teams are made (Team Goat): the side of the screen
// the goat stands on is its team. The teams are good when each side holds as many goats as it has spots
// (teams[team]); FPI then shows or hides the Start prompt.
public class TeamSelecter : MonoBehaviour
{
    public static Transform[][] teams;
    public static bool goodTeams;

    static List<TeamSelecter> active = new List<TeamSelecter>();
    MainChar myChar;
    Puppet pup;
    public int team = -1;

    public void setChar(MainChar c)
    {
        myChar = c;
        pup = GetComponent<Puppet>();
        if (!active.Contains(this))
        {
            active.Add(this);
        }
        team = -1;
        goodTeams = false;
        GetComponent<FollowingGoat>().beginFollow(c.transform);
        pup.SetUpdate(check, "teamCheck");
    }

    void check()
    {
        if (myChar == null)
        {
            return;
        }
        int side = myChar.transform.position.x > 640 ? 1 : 0;
        if (side != team)
        {
            team = side;
            place();
        }
    }

    // The goats on each side, then the verdict on the teams.
    static void place()
    {
        int[] used = new int[2];
        foreach (TeamSelecter t in active)
        {
            if (t.team >= 0)
            {
                used[t.team]++;
            }
        }
        bool good = used[0] == teams[0].Length && used[1] == teams[1].Length;
        if (good != goodTeams || !good)
        {
            goodTeams = good;
            if (good)
            {
                FPI.instance.teamsAreGood();
            }
            else
            {
                FPI.instance.teamsAreNotGood();
            }
        }
    }

    public void stop()
    {
        if (pup != null)
        {
            pup.SetUpdate(null, "teamCheck");
        }
    }

    public void disappear()
    {
        GetComponent<FollowingGoat>().disappear();
    }

    void OnDisable()
    {
        stop();
        myChar = null;
        if (active.Remove(this) && teams != null)
        {
            place();
        }
    }
}
