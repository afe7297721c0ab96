/*
 * A pooled balloon carries a goat, or another cameo sprite picked by game mode, onto the current
 * menu screen and keeps it drifting there until the balloon is popped. init caches the child
 * transforms and animators once; similiInit, which also runs on reuse, subscribes the four event
 * listeners, picks the sprite library and chooses an entry side. On "transitBeginExit" the balloon
 * either drops in from above or slides over to the new screen, and each arrival chains into an
 * endless wander loop under the tween id "floatingWhole". Popping cancels the listeners and plays
 * the pop animation; finishPop then lets the goat fall each update until poolMe returns everything
 * to the pool.
 */
using UnityEngine;
using System;
using System.Linq;
using Holoville.HOTween;
using tk2dRuntime.TileMap;
using Timer = EZTimer;

public class BallonGoat : MonoBehaviour, IPoolable
{
#region from IPoolable

    /// <summary>
    /// Set true by popMaybe when it pops the balloon for a sprite change, and reset to false by
    /// similiInit.
    /// </summary>
    public bool inTransition
    {
        get;
        set;
    }

#endregion
#region VARIABLES
    Puppet pup;
    Pooled pool;
    Transform packTrans;
    Transform balloon;
    tk2dSpriteAnimator balloonSprAnim;
    Transform goat;
    tk2dSprite goatSpr;
    tk2dSpriteAnimator goatSprAnim;

    /// <summary>
    /// Searched by asset name in changeSpriteMaybe, using the names "Goat", "GoatBomb" or "Target"
    /// chosen in doINeedToChangeSprite.
    /// </summary>
    [SerializeField]
    tk2dSpriteAnimation[] cameoAnimationLibraries;

    /// <summary>
    /// True until the first appear; it decides between appear and moveInTheScreen, and whether the
    /// entry side is random or follows the current position.
    /// </summary>
    bool needToAppear;

    /// <summary>
    /// Written by evaluatePositionToGo and read by wanderTo to pick which horizontal band the
    /// wander targets fall in.
    /// </summary>
    bool wanderLeftSide;
    /// <summary>
    /// Target in local units; the x base is the screen index times 2000.
    /// </summary>
    int goingToX;
    int goingToY;
    int wanderSpanX;

    /// <summary>
    /// Vertical speed of the falling goat per update, reset to 7 in finishPop.
    /// </summary>
    float myFallSpd;

    GameObject balloonParticles;

    /// <summary>
    /// Cleared in popBalloon so that move callbacks still queued do nothing once the balloon is
    /// gone.
    /// </summary>
    bool stillThere;

    #endregion

    /// <summary>
    /// Captured in init and restored in setMyPositionMeInThisStrangeWorld, so a reused instance
    /// does not start from where its goat last fell.
    /// </summary>
    Vector3 goatInitialPos;
    
void Awake()
    {
        
    }

    /// <summary>
    /// Must run before similiInit, which uses packTrans and goatSprAnim.
    /// </summary>
    public void init()
    {
        packTrans = transform.FindChild("pack");
                
        balloon = packTrans.FindChild("balloon");
        balloonSprAnim = packTrans.FindChild("balloon").GetComponent<tk2dSpriteAnimator>();
        
        goat = packTrans.FindChild("goat");
        goatSpr = goat.GetComponent<tk2dSprite>();
        goatSprAnim = goat.GetComponent<tk2dSpriteAnimator>();

        pup = GetComponent<Puppet>();
        pool = GetComponent<Pooled>();

        goatInitialPos = goat.localPosition;

        similiInit();
    }

    /// <summary>
    /// Entry point on reuse from the pool; it resubscribes the same four listeners that popBalloon
    /// and poolMe cancel.
    /// </summary>
    public void similiInit()
    {
        changeSpriteMaybe();

        stillThere = true;
        Master.caller.Listen("transitBeginExit", timeToMoveIn);
        GameMaster.caller.Listen("beginGameplay", poolMe);
        Master.caller.Listen("flashMyAwesomeSelectedThumb", popBalloon);
        Master.caller.Listen("changeBalloon", popMaybe);

        inTransition = false;
        needToAppear = true;

        // With needToAppear just set, evaluatePositionToGo picks the side by coin flip; the pack
        // is reset because floatUp and floatDown leave it offset by up to 18.
        evaluatePositionToGo();
        packTrans.localPosition = new Vector3(0,0,0);
    }

    /// <summary>
    /// Places the balloon 300 units above its target at z -30, restores the goat, shows the balloon
    /// and starts the bobbing loop.
    /// </summary>
    void setMyPositionMeInThisStrangeWorld()
    {
        Vector3 v = new Vector3(goingToX, goingToY + 300, -30);
        goat.localPosition = goatInitialPos;
        transform.localPosition = v;
        balloon.renderer.enabled = true;
        balloonSprAnim.Play("idle");
        goatSprAnim.Play("suspended");
        // floatUp and floatDown chain into each other under the id "floatingPack" until finishPop
        // kills it.
        floatUp();
    }

    /// <summary>
    /// Runs on "changeBalloon" and pops only when the current mode needs a different library; FPI
    /// is then asked for a new floating goat.
    /// </summary>
    void popMaybe()
    {
        if (doINeedToChangeSprite())
        {
            inTransition = true;
            popBalloon();
            FPI.instance.createAFloatingGoatUI();
        }
    }

    void changeSpriteMaybe()
    {
        if (doINeedToChangeSprite())
        {
            // Array.Find returns null when no library has the target name.
            goatSprAnim.Library = System.Array.Find(cameoAnimationLibraries, matchName);

        }
    }

    /// <summary>
    /// Predicate for Array.Find; targetLibName must already be set by doINeedToChangeSprite.
    /// </summary>
    bool matchName(tk2dSpriteAnimation obj)
    {
        return obj.name == targetLibName;
    }
    
    string targetLibName;

    /// <summary>
    /// Maps the session mode to a library name as a side effect: "Explosive Goat" gives "GoatBomb",
    /// "Collector" gives "Target", and any other mode or a null mode gives "Goat". It returns true
    /// when the goat's current library has a different name.
    /// </summary>
    bool doINeedToChangeSprite()
    {
        targetLibName = string.Empty;

        if(FPI.sessionStats.currentMode != null)
        {
            switch (FPI.sessionStats.currentMode)
            {
                case "Goat Chase":
                    targetLibName = "Goat";
                    break;
                case "Team Goat":
                    targetLibName = "Goat";
                    break;
                case "Explosive Goat":
                    targetLibName = "GoatBomb";
                    break;
                case "Collector":
                    targetLibName = "Target";
                    break;
                default:
                    targetLibName = "Goat";
                    break;
            }
        }
        else
        {
            targetLibName = "Goat";
        }

        if (goatSprAnim.Library.name != targetLibName)
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// Picks a random target inside the current screen's region. Example: on screen 1 on the left
    /// side, x = 2000 + Range(70, 1240), so 2070 to 3239, and y falls between -40 and -160. Screens
    /// 2 and 3 use a narrow 250-wide span, and there the right band starts 1000 in.
    /// </summary>
    public void wanderTo()
    {
        int offset;
        int offset2;
        int lowestY;

        switch (FPI.screenGoingTo)
        {
            case 0:
                offset = 70;
                offset2 = 70;
                wanderSpanX = 1170;
                lowestY = -290;
                break;
            case 1:
                offset = 70;
                offset2 = 70;
                wanderSpanX = 1170;
                lowestY = -160;
                break;
            case 2:
                offset = 70;
                offset2 = 1000;
                wanderSpanX = 250;
                lowestY = -290;
                break;
            case 3:
                offset = 70;
                offset2 = 1000;
                wanderSpanX = 250;
                lowestY = -290;
                break;
            default:
                offset = 70;
                offset2 = 1170;
                wanderSpanX = 1170;
                lowestY = -290;
                break;
        }

        goingToX = FPI.screenGoingTo * 2000;
        
        if (wanderLeftSide)
        {
            goingToX += UnityEngine.Random.Range(offset, wanderSpanX + offset);
            

        }
        else
        {
            goingToX += UnityEngine.Random.Range(offset2, wanderSpanX + offset2);
            
        }

        goingToY = UnityEngine.Random.Range(-40, lowestY);
        
        
    }

    void callAnotherBalloon()
    {

    }

    /// <summary>
    /// Sets the fixed entry target and facing. The left side gets base + offset and a mirrored pack
    /// (x scale -1), the right side gets base + offset2. After the first appearance, the side
    /// follows where the balloon is: on screen 1 (base 2000), a balloon at x 1500 enters on the
    /// left and aims at (2085, -140).
    /// </summary>
    void evaluatePositionToGo()
    {
        int offset;
        int offset2;


        switch (FPI.screenGoingTo)
        {
            case 0:
                offset = 175;
                offset2 = 1110;
                goingToY = -160;
                break;
            case 1:
                offset = 85;
                offset2 = 1200;
                goingToY = -140;
                break;
            case 2:
                offset = 175;
                offset2 = 1110;
                goingToY = -160;
                break;
            case 3:
                offset = 175;
                offset2 = 1110;
                goingToY = -160;
                break;
            default:
                offset = 175;
                offset2 = 1110;
                goingToY = -160;
                break;
        }

        goingToX = FPI.screenGoingTo * 2000;
        
        if ((needToAppear && UnityEngine.Random.value <= 0.5f) || (!needToAppear && transform.localPosition.x < goingToX))
        {
            packTrans.localScale = new Vector3(-1, 1, 1);
            
            wanderLeftSide = true;
            goingToX += offset;
        }
        else
        {
            packTrans.localScale = new Vector3(1, 1, 1);

            wanderLeftSide = false;
            goingToX += offset2;
        }

    }

    /// <summary>
    /// Delays the move by 60, or by 50 for a first appearance; the "timeToMoveIn" tag lets poolMe
    /// cancel it.
    /// </summary>
    public void timeToMoveIn()
    {
        if (!stillThere)
            return;
        if (!needToAppear)
        {
            pup.WaitToDo(moveForReal, 60, "timeToMoveIn");
        }
        else
        {
            pup.WaitToDo(moveForReal, 50, "timeToMoveIn");
        }
    }

    void moveForReal()
    {
        if (!stillThere)
            return;


        // Kills the running wander tween so that two tweens do not drive localPosition at once.
        if (pup.GetTween("floatingWhole") != null)
        {
            pup.GetTween("floatingWhole").Kill();
        }

        if (!needToAppear)
        {
            evaluatePositionToGo();
            moveInTheScreen(goingToX, goingToY);
        }
        else
        {
            evaluatePositionToGo();
            appear(goingToX, goingToY);
        }
    }

    /// <summary>
    /// Drops from 300 above the target over 1.75 s, then starts wandering.
    /// </summary>
    void appear(float posX, float posY)
    {
        setMyPositionMeInThisStrangeWorld();
        needToAppear = false;
        

        pup.Tween(transform, 1.75f, new TweenParms().Prop("localPosition", new Vector3(posX,posY, transform.localPosition.z)).Ease(EaseType.EaseOutQuad).OnComplete(wanderAround), "floatingWhole");
    }

    public void moveInTheScreen(float posX, float posY)
    {
        if (!stillThere)
            return;
        // EaseOutBack with 0.4 overshoots the target slightly before settling.
        pup.Tween(transform, 2.85f, new TweenParms().Prop("localPosition", new Vector3(posX, posY, transform.localPosition.z)).Ease(EaseType.EaseOutBack, .4f).OnComplete(wanderAround), "floatingWhole");

    }

    /// <summary>
    /// Redraws targets until one is more than 100 units away, so each leg is a visible move.
    /// Duration is distance × 0.1, so 400 units takes 40 s. The start delay is 0.1 plus
    /// Range(0,200)×0.01, which gives 0.1 to 2.09 s. Every leg calls wanderAround again on
    /// completion.
    /// </summary>
    public void wanderAround()
    {
        float dist = 0;

        while (dist <= 100)
        {
            wanderTo();
            dist = Vector3.Distance(transform.localPosition, new Vector3(goingToX, goingToY, transform.localPosition.z));
        }

        float timeToGo = dist * 0.1f;

        float waitTillNext = 0.1f + UnityEngine.Random.Range(0, 200) * 0.01f;

        pup.Tween(transform, timeToGo, new TweenParms().Prop("localPosition", new Vector3(goingToX, goingToY, transform.localPosition.z)).Ease(EaseType.EaseInOutSine, .4f).Delay(waitTillNext).OnComplete(wanderAround), "floatingWhole");
    }

    /// <summary>
    /// Moves relative to the current pack position, so up and down by 18 alternate around the start
    /// point.
    /// </summary>
    void floatUp()
    {
        pup.Tween(packTrans, 1.75f, new TweenParms().Prop("localPosition", new Vector3(packTrans.localPosition.x, packTrans.localPosition.y + 18, packTrans.localPosition.z)).Ease(EaseType.EaseInOutQuad).OnComplete(floatDown), "floatingPack");
    }

    void floatDown()
    {
        pup.Tween(packTrans, 1.75f, new TweenParms().Prop("localPosition", new Vector3(packTrans.localPosition.x, packTrans.localPosition.y - 18, packTrans.localPosition.z)).Ease(EaseType.EaseInOutQuad).OnComplete(floatUp), "floatingPack");
    }

    /// <summary>
    /// Cancels all four listeners first so a second event cannot pop the balloon again. finishPop
    /// is hooked to the end of the pop animation, and the smack effect is placed on layer 5, 20
    /// units up and 50 toward the camera.
    /// </summary>
    void popBalloon()
    {
        Master.caller.CancelListen("transitBeginExit", timeToMoveIn);
        GameMaster.caller.CancelListen("beginGameplay", poolMe);
        Master.caller.CancelListen("flashMyAwesomeSelectedThumb", popBalloon);
        Master.caller.CancelListen("changeBalloon", popMaybe);

        FPI.isThereAFloatingGoat = false;
        stillThere = false;

        balloonSprAnim.Play("pop");
        balloonSprAnim.AnimationCompleted = finishPop;

        GameObject smackifly = Pooled.instantiate("smack");
        smackifly.transform.position = balloon.position + new Vector3(0, 20, -50);
        smackifly.transform.localScale = new Vector3(2,2,1);
        smackifly.layer = 5;
    }

    /// <summary>
    /// Stops both tween loops, bursts particles where the balloon was, hides the balloon and starts
    /// the per-update fall under the id "fallingGoat".
    /// </summary>
    void finishPop(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animation)
    {
        if (pup.GetTween("floatingPack") != null)
        {
            pup.GetTween("floatingPack").Kill();
        }

        if (pup.GetTween("floatingWhole") != null)
        {
            pup.GetTween("floatingWhole").Kill();
        }

        BaseParticle.particleCam = UI.Cam;
        balloonParticles = Pooled.instantiate("particles/balloon/balloonParticle");
        balloonParticles.GetComponent<NormalParticleExplosion>().explode(transform, Vector3.zero);
        balloon.renderer.enabled = false;
        
        
        pup.SetUpdate(goatFreeFall, "fallingGoat");
        myFallSpd = 7;

        goatSprAnim.Play("fall");
        pup.WaitToDo(callAnotherBalloon, 5);
    }

    /// <summary>
    /// Each step subtracts 0.65 and then damps by 0.975: 7 becomes 6.19, so the goat first rises
    /// briefly, then falls. The speed approaches -25.35, where (v - 0.65) × 0.975 = v.
    /// </summary>
    void goatFreeFall()
    {
        Vector3 temp = goat.localPosition;

        myFallSpd -= .65f;
        myFallSpd *= .975f;

        temp.y += myFallSpd;

        goat.localPosition = temp;

        // The threshold is in the goat's local space below the pack.
        if (temp.y <= -1000)
        {
            poolMe();
        }
    }
    
    /// <summary>
    /// Reached both at the end of a fall and on "beginGameplay". It cancels the fall, the wander
    /// tween, the pending move and the listeners, and returns any particle object before pooling
    /// itself.
    /// </summary>
    public void poolMe()
    {
        pup.CancelUpdate("fallingGoat");
        if (pup.GetTween("floatingWhole") != null)
        {
            pup.GetTween("floatingWhole").Kill();
        }
        pup.CancelWaitToDo("timeToMoveIn");

        Master.caller.CancelListen("transitBeginExit", timeToMoveIn);
        GameMaster.caller.CancelListen("beginGameplay", poolMe);
        Master.caller.CancelListen("flashMyAwesomeSelectedThumb", popBalloon);
        Master.caller.CancelListen("changeBalloon", popMaybe);

        if (balloonParticles != null)
        {
            balloonParticles.GetComponent<Pooled>().pool();
            balloonParticles = null;
        }
        pool.pool();
    }

}
