/*
 * Drives the character puppets on the post-match debrief screen, one slot per player index 0 to 3,
 * through static arrays that all instances share. show resets each character and, if its slot is
 * selected, places it in a row: grouped by team, beside the collector column, or evenly spaced. It
 * also parks the character's column below the screen, and realShowForDebrief later reveals the
 * character and slides the column up. Win records the match in the static points lists, waits,
 * sends the star to the column, and onTarget updates the column once the star arrives. On a level
 * switch the characters jump, shrink back and dash up off screen. In Team Goat mode associateTeams
 * must run before show, since show reads the team lists it builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIToto : MonoBehaviour
{
    public int myIndex;
    /// <summary>
    /// Per-slot selection flags indexed by myIndex; show reads them to decide whether a slot
    /// appears.
    /// </summary>
    public static bool[] selectedTotos = new bool[4];
    /// <summary>
    /// Live instance per slot; show hides the previous occupant before taking the slot, and hide
    /// clears it.
    /// </summary>
    public static UIToto[] totos = new UIToto[4];
    private Puppet pup;
    public Vector3 startPos;

    /// <summary>
    /// Names of matches won, one list per bound player position; Win appends to them and the column
    /// reads the list length.
    /// </summary>
    public static List<string>[] points = new List<string>[]{new List<string>(), new List<string>(), new List<string>(), new List<string>()};
    /// <summary>
    /// shownChars counts the characters or team groups already placed in the row, so each new one
    /// goes one spacing further right.
    /// </summary>
    public static int numSelected, numPointsToWin = 2, shownChars;
    private float dashUpTreshold;
    public MainChar mainChar;
    public DebriefColumn column;
    private bool jumped, shown;
    /// <summary>
    /// Two lists of character indices grouped by team, built by associateTeams; teamPos holds each
    /// team's row centre, and zero means not yet placed.
    /// </summary>
    private static List<int>[] teams;
    private static float[] teamPos;
    public bool hasColumn;

    void Start()
    {
        startPos = transform.localPosition;
        pup = GetComponent<Puppet>();
        mainChar = GetComponent<MainChar>();
        // Player numbers start at 1, so player 1 maps to slot 0.
        myIndex = GetComponent<MultiPlayerInterface>().myPlayer-1;
        totos[myIndex] = this;
        // The puppet is pooled after a wait, so the character stays hidden until show activates
        // it.
        pup.WaitToDo(()=>
        {
            pup.Pool ();
        });
    }

    void jumpOnSwitch()
    {
        jumped = false;
        // Random.Range with ints excludes the maximum, so each character waits 3 to 11 before
        // reacting, which staggers the jumps.
        pup.WaitToDo(jumpOnSwitch2, Random.Range(3, 12), "juju");
    }

    void jumpOnSwitch2()
    {
        // Only characters not already far below the screen react.
        if (transform.position.y > -400)
        {
            if (mainChar.onGround || transform.position.y < -240)
            {
                if (!mainChar.dashing)
                    mainChar.JumpUI(startPos.x);
            }
            pup.WaitToDo(jumpOnSwitch3, 1, "juju");
            // checkIfUnderScreen runs each update, and dashUpTreshold picks a random depth from
            // -660 to -499 at which this character dashes away.
            pup.SetUpdate(checkIfUnderScreen, "underScreen");
            dashUpTreshold = Random.Range(-660, -500);
        }
    }

    void checkIfUnderScreen()
    {
        // While airborne above -240, or once below -500, z and scale ease halfway toward
        // startPos.z and unit scale each frame.
        if ((!mainChar.onGround && transform.position.y > -240) || transform.position.y <= -500)
        {
            Vector3 v = transform.localPosition;
            v.z = (v.z + startPos.z) * 0.5f;
            transform.localPosition = v;
            transform.localScale = (transform.localScale + Vector3.one) * 0.5f;
        }
        if (mainChar.onGround)
        {
            if (transform.position.z > -20)
            {
                mainChar.JumpUI(startPos.x);
            }
        }

        // Below the random threshold the character dashes up and snaps to unit scale; otherwise it
        // gets one extra jump below -240, guarded by jumped, which jumpOnSwitch resets.
        if (transform.position.y < dashUpTreshold)
        {
            if (!mainChar.dashing)
            {
                dashUp();
                jumpOnSwitch3();
            }
        }
        else if (transform.position.y < -240 && !mainChar.onGround && !jumped)
        {
            jumped = true;
            mainChar.JumpUI(startPos.x);
        }
    }

    void jumpOnSwitch3()
    {
        if (!mainChar.onGround)
        {
            Vector3 v = transform.localPosition;
            // Moves z one fifth of the way toward startPos.z: z 10 with a start of 0 gives 8.
            v.z = (v.z * 4 + startPos.z) * 0.2f;
            transform.localPosition = v;
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// With trueColor, the selection flag of the position this slot's player is bound to is checked
    /// instead of the slot's own flag; showAll shows the slot regardless.
    /// </summary>
    public void show(bool showAll = false, float distribute = 0, bool trueColor = false)
    {
        shown = false;
        transform.localPosition = startPos;
        mainChar.jumpTarget = startPos.x;
        if (totos[myIndex] != null) totos[myIndex].hide();
        float midPos = 0f;

        // Position in playerBind that holds this slot's player number, or -1 if unbound.
        int servPlayerIndex = System.Array.IndexOf<int>(FPI.sessionStats.playerBind, myIndex+1);
        if(selectedTotos[myIndex] && !trueColor || (servPlayerIndex != -1 && selectedTotos[servPlayerIndex] && trueColor) || showAll)
        {
            Master.caller.Listen("switchLevel", jumpOnSwitch);
            gameObject.SetActive(true);
            totos[myIndex] = this;
            pup.similiInit();
            pup.SetUpdate(mainChar.update, "mainUpdate");
            mainChar.setAIDebrief(myIndex, servPlayerIndex);
            if (!showAll && distribute > 0)
            {
                Vector3 posV = transform.position;
                float d = distribute;
                // The row is centred on UI.midX: spacing 100 with 3 selected gives width 300 and
                // beg 100, so characters land at midX-100, midX and midX+100 as shownChars goes 0,
                // 1, 2.
                float width = d * numSelected;
                float beg = (width - d) * 0.5f;
                if (FPI.sessionStats.currentMode == "Team Goat")
                {
                    int team = -1;

                    // Membership is tested with the bound position plus one, the numbering
                    // associateTeams stores, and allegiance is the team's first member.
                    if (teams[0].Contains(System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer) + 1))
                    {
                        team = 0;
                        mainChar.allegiance = teams[0][0];
                    }
                    else
                    {
                        team = 1;
                        mainChar.allegiance = teams[1][0];
                    }

                    List<int> curTeam = teams[team];




                    int tPos = curTeam.IndexOf(System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer) + 1);
                    bool newT = false;

                    float step = 97;
                    // The first member of a team to be shown fixes the team's centre and takes one
                    // row slot, and later members reuse that centre.
                    if (teamPos[team] == 0)
                    {
                        teamPos[team] = UI.midX - beg + d * shownChars;
                        newT = true;
                    }
                    midPos = teamPos[team];
                    posV.x = midPos;
                    // Members sit 97 apart around the centre: with 3 members, positions 0, 1, 2
                    // get -97, 0 and 97, and z shifts by hundredths.
                    posV.x += (tPos - ((curTeam.Count - 1) * 0.5f)) * step;
                    posV.z += (tPos - ((curTeam.Count - 1) * 0.5f)) * 0.01f;

                    mainChar.jumpTarget = posV.x;
                    transform.position = posV;
                    startPos = transform.localPosition;
                    if (newT)
                        shownChars++;
                }
                else if (FPI.sessionStats.currentMode == "Collector")
                {
                    mainChar.allegiance = FPI.sessionStats.playerBind[mainChar.mp.myPlayer - 1];
                    float debClPos = DebriefColumnCollector.instance.transform.position.x;
                    // A single player sits on the collector column; otherwise players are placed
                    // 97 apart, starting half a spacing to its left.
                    if (FPI.players.Count == 1)
                    {
                        posV.x = debClPos;
                    }
                    else
                    {
                        posV.x = debClPos + (shownChars - 0.5f) * 97;
                    }
                    posV.z += (FPI.players.IndexOf(mainChar.allegiance) - 0.5f) * 0.01f;
                    mainChar.jumpTarget = posV.x;
                    transform.position = posV;
                    startPos = transform.localPosition;
                    shownChars++;
                }
                else
                {
                    mainChar.allegiance = System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer) + 1;
                    midPos = posV.x = UI.midX - beg + d * shownChars;
                    mainChar.jumpTarget = posV.x;
                    transform.position = posV;
                    startPos = transform.localPosition;
                    shownChars++;
                }
            }
            mainChar.resetUI(!selectedTotos[myIndex]);
        }
        else
            gameObject.SetActive(false);
        // Characters with a column stay deactivated here, and the column waits below the screen at
        // midPos until realShowForDebrief.
        if (column ||hasColumn)
        {
            if (column != null)
            {
                Vector3 v = column.transform.position;
                v.x = midPos;
                v.y = -1021;
                column.transform.position = v;
                if(System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer) > -1)
                    column.setNumMatchsWon(points[System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer)], false);
            }
            gameObject.SetActive(false);
        }
    }

    public void realShowForDebrief()
    {
        // Repeat calls do nothing until show clears shown.
        if (shown) return;
        shown = true;
        gameObject.SetActive(true);
        if(column)
        {
            Vector3 p = column.transform.position;
            column.transform.position = p;
            p.y = -971f +181f;
            // Outside Collector mode, the column rises a further 46 when more than three wins are
            // needed.
            if (FPI.sessionStats.numMatchesToWin > 3 && FPI.sessionStats.currentMode != "Collector") p.y += 46f;
            pup.Tween(column.transform, 0.88f, new Holoville.HOTween.TweenParms().Prop("position", p).Ease(Holoville.HOTween.EaseType.EaseOutCubic), "column");
        }
        mainChar.DashDown (-1000);
    }

    public void hide()
    {
        mainChar.onGround = false;
        mainChar.hideDashLine();
        // Frees the slot and stops reacting to level switches.
        totos[myIndex] = null;
        pup.Pool();
        Master.caller.CancelListen("switchLevel", jumpOnSwitch);
    }

    public void select(bool instant = false)
    {

    }
    public void unselect(bool instant = false)
    {

    }

    public static void selectionFinished()
    {
        numSelected = 0;
    }

    public void dashUp()
    {
        mainChar.DashUp(-1000);
    }

    internal void Win()
    {
        // Collector mode records no points here; in Team Goat, each charTeams index holding this
        // allegiance credits the points list at that index minus one.
        if (FPI.sessionStats.currentMode != "Collector")
        {
            
            if (FPI.sessionStats.currentMode == "Team Goat")
            {
                int i = FPI.charTeams.Length;
                while (i-- > 0 )
                {
                    if (FPI.charTeams[i] == mainChar.allegiance)
                        points[i-1].Add(FPI.currentInfo.systemName);
                }
            }else
                points[System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer)].Add(FPI.currentInfo.systemName);
        }
        Master.caller.Listen("starOnTarget", onTarget);
        // The star is sent after a wait of 90, and onTarget runs when starOnTarget fires.
        pup.WaitToDo(Win2, 90);
    }

    void onTarget()
    {
        // Unsubscribing first keeps the update to one per win; the column animates the new count,
        // and after the last match the big winner is announced.
        Master.caller.CancelListen("starOnTarget", onTarget);
        column.setNumMatchsWon(points[System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer)], true);
        if (FPI.last)
            FPI.OnBigWinner(myIndex);
    }

    void Win2()
    {
        FPI.star.gotoTarget(column.getTarget(points[System.Array.IndexOf<int>(FPI.sessionStats.playerBind, mainChar.mp.myPlayer)].Count), mainChar.color);
    }

    internal static void associateTeams()
    {
        List<int>[] aT = new List<int>[2];
        int c0 = 0, c;
        // The condition increments before testing, so indices 1 to Length-1 are visited; zero
        // entries are skipped, the first nonzero value defines team 0, and any other value defines
        // team 1.
        for(c=0; (c+=1) < FPI.charTeams.Length;)
        {
            if (FPI.charTeams[c] != 0)
            {
                if (c0 == 0) c0 = FPI.charTeams[c];
                int ind = c0 == FPI.charTeams[c] ? 0 : 1;
                if (aT[ind] == null)
                    aT[ind] = new List<int>();
                aT[ind].Add(c);
            }
        }
        teams = aT;
        // numSelected becomes 2, the team count, which show uses as the number of row slots.
        numSelected = teams.Length;
        teamPos = new float[teams.Length];
    }
}
