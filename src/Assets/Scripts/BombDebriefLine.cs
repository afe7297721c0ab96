/*
 * A debrief row shows bomb-mode wins as up to ten stars on a band. Awake caches the band and the
 * star objects. unroll slides the band up and opens its clip to a height set by the number of wins
 * needed; checkMedals runs on each tween update and reveals stars as they pass above the row's
 * origin. addMedal fills the next star and plays effects.
 */
using UnityEngine;
using Holoville.HOTween;
using tk2dRuntime.TileMap;
using Timer = EZTimer;

public class BombDebriefLine : MonoBehaviour
{
    tk2dClippedSprite band;

    /// <summary>
    /// Index 0 to 9 maps to children star1 to star10.
    /// </summary>
    GameObject[] myMedals = new GameObject[10];


    public int myScore;

#region VARIABLES

    /// <summary>
    /// Band y for each required win count; index = wins needed - 1, so 1 to 10 wins are supported.
    /// </summary>
    float[] heights = new float[] { -39.5f, -20, -1, 18, 37.5f, 56, 75, 94.5f, 114, 133 };
    

    #endregion

    void Awake()
    {
        band = transform.FindChild("band").GetComponent<tk2dClippedSprite>();
        
        int i = 10;
        // Counts i down from 9 to 0.
        while (i-- > 0)
        {
            myMedals[i] = band.transform.FindChild("star" + (i + 1)).gameObject;
        }

        Master.caller.Listen("reset", reset);
    }

    public void reset()
    {
        myScore = 0;
    }

    internal void hideAll()
    {
        renderer.enabled = false;
        transform.FindChild("dead").renderer.enabled = false;
        band.renderer.enabled = false;


        int i = 10;
        while (i-- > 0)
        {
            myMedals[i].renderer.enabled = false;
        }
    }

    public void unroll()
    {
        gameObject.SetActive(true);

        Vector3 resetTo = band.transform.localPosition;

        Vector3 goTo = resetTo;

        if (FPI.sessionStats.headHunter)
            goTo.y = heights[FPI.sessionStats.numMatchesToWinBombHeadHunt - 1];
        else
            goTo.y = heights[FPI.sessionStats.numMatchesToWinBomb - 1];

        // Fraction of the band's 206-unit length revealed from the -73 start. Needing 3 wins gives
        // y -1 and (72)/206 ≈ 0.35, so the clip ends at 0.65.
        float top = (goTo.y + 73) / 206;

        resetTo.y = -73;

        band.transform.localPosition = resetTo;

        // Starts fully clipped, then opens as the band rises.
        band.clipBottomLeft = new Vector2(0, 1);

        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(band.transform, .25f, new TweenParms().Prop("localPosition", goTo).Ease(EaseType.EaseOutQuad).OnUpdate(checkMedals), "unroll1" + name);

        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(band, .25f, new TweenParms().Prop("clipBottomLeft", new Vector2(0, 1 - top)).Ease(EaseType.EaseOutQuad), "unroll2" + name);

        renderer.enabled = true;
        band.renderer.enabled = true;
    }


    /// <summary>
    /// Stars fill from index 10 - needed upward, so the first score + (10 - needed) stars are
    /// candidates. Needing 3 with score 1 checks indices 7 down to 0. A hidden star shows only once
    /// it is above the row's local origin.
    /// </summary>
    void checkMedals()
    {
        int j = myScore;
        if (FPI.sessionStats.headHunter)
        {
            j += 10 - FPI.sessionStats.numMatchesToWinBombHeadHunt;
        }
        else
        {
            j += 10 - FPI.sessionStats.numMatchesToWinBomb;
        }

        while (j-- > 0)
        {
            GameObject temp = myMedals[j];

            if (!temp.renderer.enabled)
            {
                if (transform.InverseTransformPoint(temp.transform.position).y > 0)
                {
                    temp.renderer.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// The next star is at the same offset: needing 3 with score 0 uses index 7, so the third win
    /// lands on index 9. The sprite name comes from level, and both effects spawn slightly in front
    /// of the star.
    /// </summary>
    public void addMedal(string level)
    {
        int j = myScore;
        if (FPI.sessionStats.headHunter)
        {
            j += 10 - FPI.sessionStats.numMatchesToWinBombHeadHunt;
        }
        else
        {
            j += 10 - FPI.sessionStats.numMatchesToWinBomb;
        }

        var star = myMedals[j];
        myScore++;
        star.GetComponent<tk2dSprite>().SetSprite("tokenFol_" + level);
        star.renderer.enabled = true;
        Pooled.instantiate("particles/fireworkExpl2").GetComponent<FireworkExplosion>().explode(star.transform.position + new Vector3(0, 0, -20));
        Pooled.instantiate("ticercle", star.transform.position + new Vector3(0, 0, .0001f));
    }

}
