/*
 * Drives a computer-controlled MainChar. On each AIupdate tick it periodically scores every
 * registered AIidentifier to pick a goal and a path node, builds a node path to it and trims that
 * path with line-of-sight shortcuts into an immediate destination. It then steers by blending that
 * heading with a pull toward, or push away from, the best nearby point of interest. Dash choices
 * go through aiDashControl and getLToTarget, which use ray and sphere casts to find an
 * axis-aligned dash leg that reaches the target. Static lists of AIs and targets are shared by
 * every instance and must be cleared with reset. UI copies instead drift around in wanderAround.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Velocity (vX, vY), dash flags, difficulty and the collision callbacks come from MainChar; this
/// class sets the steering direction and decides when to dash, and overrides base hooks to keep its
/// own update and path state in step.
/// </summary>
public class MainCharAI : MainChar {
    
    /// <summary>
    /// ultimateTarget is the goal chosen by findNewTarget. currentTarget is the step being
    /// approached toward it, either a path node or the goal itself; findShortcut clears it once the
    /// goal is in direct sight.
    /// </summary>
    private AIidentifier currentTarget, nextNode, ultimateTarget;
    /// <summary>
    /// Path node linked to the goal. findPathFromPath stops when it reaches either this node or
    /// ultimateTarget, and AIupdate falls back to it whenever ultimateTarget is null.
    /// </summary>
    private AIPathNode ultimateTargetNode;
    private Vector3 myPos;
    /// <summary>
    /// curEvaluateTargetInterval counts down once per AIupdate; at zero a full re-plan runs and it
    /// is reset to 19 - 4 * difficulty, e.g. 11 at difficulty 2. Setting it to 0 forces a re-plan
    /// on the next tick.
    /// </summary>
    private int curEvaluateTargetInterval = 0, evaluateTargetInterval = 10;
    /// <summary>
    /// Scaled in Start by (1 + 3 - difficulty): 10 becomes 40 at difficulty 0 and stays 10 at
    /// difficulty 3.
    /// </summary>
    public int totDashCooldown = 10;
    /// <summary>
    /// Point steered toward this tick. findShortcut writes it, and AIupdate may replace it with a
    /// lead point near a character.
    /// </summary>
    private Vector3 immediateDestination;
    /// <summary>
    /// Filled by findNewTarget with targets that are close and in sight, both wanted and unwanted.
    /// findImmediateObjectives sorts it to derive secondaryDirection and secondaryStrength.
    /// </summary>
    private List<AIidentifier> nearbyPOIs = new List<AIidentifier>();
    /// <summary>
    /// Path currently followed; null means nothing to follow, and AIupdate then sets a zero re-plan
    /// interval.
    /// </summary>
    private AIPathInCalc myPath;
    /// <summary>
    /// Goals given up by doNotGoToUltimate. findNewTarget skips them until clearTheDontGos empties
    /// the set.
    /// </summary>
    private HashSet<AIidentifier> doNotGo = new HashSet<AIidentifier>();
    /// <summary>
    /// Set by findNewTarget when the new pick equals the previous goal or node. findPathToTarget
    /// then lets the previous path compete with the new candidates.
    /// </summary>
    private bool sameUltimateGoal = false;
    private bool sameUltimateNode = false;
    /// <summary>
    /// Becomes true once removeSquareCol has swapped the main collider for the child sphere's
    /// collider; until then interruptDashOnHit keeps retrying the swap.
    /// </summary>
    private bool readyForAI;
    /// <summary>
    /// totalSpd and dashSpeedAI are multiplied in Start by 0.75 + difficulty / 12, so totalSpd 0.42
    /// becomes 0.315 at difficulty 0 and stays 0.42 at difficulty 3. secondaryStrength (0 to 1) is
    /// the weight of secondaryDirection in the steering blend.
    /// </summary>
    private float totalSpd = 0.42f, secondaryStrength, dashSpeedAI = 21f;
    private Vector2 secondaryDirection;
    /// <summary>
    /// Shared by every instance; filled through addIdentifier and emptied by reset or
    /// removeIdentifier.
    /// </summary>
    private static List<AIidentifier> targets = new List<AIidentifier>();
    /// <summary>
    /// Holds every non-UI AI created in Awake, so removeIdentifier can tell each one that a target
    /// has gone.
    /// </summary>
    private static List<MainCharAI> ais = new List<MainCharAI>();
    /// <summary>
    /// Redrawn as an int in 200..299 on each re-plan. A knocking character farther than 0.4 of it
    /// (80 to 119 units) makes this AI flee.
    /// </summary>
    private int distToDash;
    private int evalImmediateInterval = 0;
    /// <summary>
    /// curTimeNearUltimateTarget counts consecutive ticks within 80 units of a node goal; past 6
    /// the goal is abandoned. bubbleDashCooldown paces the kicks in updateBubble.
    /// </summary>
    private int curTimeNearUltimateTarget = 0, bubbleDashCooldown = 0;
    [SerializeField]
    private Material[] dashMaterials;
    /// <summary>
    /// Allows a facing change at most once every 10 ticks, and only while the wanted facing differs
    /// from the current one.
    /// </summary>
    private int changeFaceCooldown;
    /// <summary>
    /// Set in findNewTarget when a knocking character is out of sight or far away, and cleared when
    /// theKnockingOne is null. While it is set, steering points straight away from theKnockingOne.
    /// </summary>
    private bool fleeing;
    /// <summary>
    /// Phases of the sine drift in wanderAround; xAim is the x position a UI copy is pulled back
    /// toward.
    /// </summary>
    private float sinPhaseX, sinPhaseY, xAim;
    /// <summary>
    /// Point picked by getLToTarget. aiDashControl turns it into a dash direction and also uses it
    /// as the stop point of a dash.
    /// </summary>
    private Vector2 targetDash;

    /// <summary>
    /// Replanning in AIupdate is skipped while this is null.
    /// </summary>
    private AIPathNode nearestNode
    {
        get { return ider.myNode; }
    }

    /// <summary>
    /// The lists are static, so they outlive instances and keep stale entries until this is called.
    /// </summary>
    public static void reset()
    {
        ais.Clear();
        targets.Clear();
    }
	// Use this for initialization
	protected override void Awake () {
        isAI = true;
        base.Awake();
        if (!isUI) {
            ais.Add(this);
        }
    }

    /// <summary>
    /// Non-UI characters take the session difficulty; UI characters keep whatever difficulty they
    /// already have.
    /// </summary>
    protected override void Start()
    {
        if (!isUI) {
            difficulty = FPI.sessionStats.aiDifficulty;
        }
        // A difficulty of -1 stands for realEasy and is treated as 0 in every formula below.
        if (difficulty == -1) {
            difficulty = 0;
            realEasy = true;
        }


        // Factor 0.75 + difficulty / 3 * 0.25 goes from 0.75 at difficulty 0 to 1.0 at difficulty
        // 3, e.g. dashSpeedAI 21 becomes 15.75 at difficulty 0.
        dashSpeedAI *= 0.75f + difficulty / 3f * 0.25f;
        totalSpd *= 0.75f + difficulty / 3f * 0.25f;
        // For example, difficulty 1 gives 10 * (1 + 2) = 30.
        totDashCooldown = totDashCooldown * (1 + (3 - difficulty));
        // A "reconfigurePath" event drops the path and goals so every listening AI replans.
        pup.Listen("reconfigurePath", onReconfigurePath);
        base.Start();
    }

    /// <summary>
    /// Clears path, goals and the interval, so the next AIupdate replans straight away as long as
    /// nearestNode is set.
    /// </summary>
    private void onReconfigurePath()
    {
        myPath = null;
        currentTarget = null;
        ultimateTarget = null;
        ultimateTargetNode = null;
        curEvaluateTargetInterval = 0;
    }

    /// <summary>
    /// Staggers the AI start. Random.Range(0, 60 - 20 * difficulty) gives 0..59 at difficulty 0 and
    /// 0..19 at difficulty 2. At difficulty 3 the range would collapse to (0, 0), so 0..4 is used
    /// instead.
    /// </summary>
    protected override void onGo()
    {
        base.onGo();
        int startDelay = Random.Range(0, 60 - difficulty * 20);
        if (difficulty == 3) {
            startDelay = Random.Range(0, 5);
        }
        // After the delay, the start dash is ended quietly (no sound, no wall or block flags) and
        // the square collider is exchanged for the sphere.
        pup.WaitToDo(() => {
            interruptDashOnHit(false, false, false);
            removeSquareCol();
        }, startDelay);

    }

    /// <summary>
    /// Acts only when a child named "Sphere" exists. It turns off this object's collider, turns on
    /// the sphere's collider and registers AIupdate under "aiUpdate". Without the child nothing
    /// changes and readyForAI stays false.
    /// </summary>
    private void removeSquareCol()
    {
        if (transform.FindChild("Sphere")) {
            readyForAI = true;
            base.collider.enabled = false;
            pup.SetUpdate(AIupdate, "aiUpdate", false);
            transform.FindChild("Sphere").collider.enabled = true;
        }
    }

    public override void interruptDashOnHit(bool onWall = false, bool playSound = true, bool onBlock = false)
    {
        // Cooldown before the next AI dash: 60 at difficulty 0, 9 at difficulty 3. It is set
        // before base.interruptDashOnHit runs.
        dashCooldown = 60 - difficulty * 17;
        base.interruptDashOnHit(onWall, playSound, onBlock);
        // The collider swap may not have happened in onGo, so any later interruption retries it.
        if (!readyForAI && !beginning) {
            removeSquareCol();
        }
        // Once the start phase is over, AIupdate is registered again, except during a geyser dash
        // where unstun clears dashingGeyser first. During the start phase only the sphere collider
        // is enabled.
        if (!beginning) {
            if (!dashingGeyser) {
                pup.SetUpdate(AIupdate, "aiUpdate", false);
            }
        } else {
            sphereCol.enabled = true;
        }
        // Hitting a block gives a short int cooldown of 4 - difficulty to 6 - difficulty, e.g.
        // 4..6 at difficulty 0 and 1..3 at difficulty 3. It also resets the randomised aim timer
        // and stops following the goal.
        if (onBlock) {
            dashCooldown = UnityEngine.Random.Range(4 - difficulty, 7 - difficulty);
            dashCooldownEval = 0;
            followingUltimate = false;
        }
    }

    /// <summary>
    /// Turns a UI copy into a wandering idle figure. It takes random sine phases, puts wanderAround
    /// in the "aiUpdate" slot instead of AIupdate, anchors xAim at the current x and turns off
    /// physics.
    /// </summary>
    protected override void onActivateTotosUI()
    {
        base.onActivateTotosUI();
        sinPhaseX = UnityEngine.Random.Range(0f, 3f);
        sinPhaseY = UnityEngine.Random.Range(0f, 3f);

        pup.SetUpdate(wanderAround, "aiUpdate", true);
        xAim = transform.localPosition.x;

        physicsAffected = false;
    }

    /// <summary>
    /// Vertical motion is a damped sine push. Horizontally the figure drifts on a sine while within
    /// 45 units of xAim and is pushed back by 0.2 per tick when outside that band.
    /// </summary>
    private void wanderAround()
    {
        vY += Mathf.Sin(sinPhaseY) * 0.07f;
        sinPhaseX += 0.023f;
        sinPhaseY += 0.025f;

        vY *= 0.94f;
        vX *= 0.98f;
        float myX = myTrans.localPosition.x;
        if (xAim - 45f > myX)
            vX += 0.2f;
        else if (xAim + 45f < myX)
            vX -= 0.2f;
        else
            vX += Mathf.Sin(sinPhaseX) * 0.05f;

        // Any other UI character closer than 70 units on x moves xAim 70 units to the far side and
        // turns the figure to face that way. The aim is then clamped to a range that depends on
        // whether the parent screen is "sc_modeSelect".
        int i = activeUIChars.Count;
        while (i-- > 0) {
            Transform other = activeUIChars[i];
            if (other != myTrans) {
                float r = other.localPosition.x - myX;
                if (Mathf.Abs(r) < 70f) {
                    if (r > 0f) {
                        xAim = myX - 70f;
                        looksStraight = false;
                    } else {
                        xAim = myX + 70f;
                        looksStraight = true;
                    }
                    if (UI.getParent(gameObject).name == "sc_modeSelect")
                        xAim = Mathf.Clamp(xAim, -170f, 450f);
                    else
                        xAim = Mathf.Clamp(xAim, -130f, 380f);
                }
            }

        }
    }

    /// <summary>
    /// Per-tick AI. The order is: guards, timers, a periodic full re-plan, nearby objectives every
    /// fourth tick, path validity, steering, thrust, then dash control. Steps later in the order
    /// read state that earlier steps wrote on this tick.
    /// </summary>
    private void AIupdate()
    {
        if (!canControl) {
            return;
        }
        // Clones and final-dash characters stop running AI for good: the update slot is cleared
        // and physics turned off.
        if (isCloneOf != null || finalDash) {
            pup.SetUpdate(null, "aiUpdate", true);
            physicsAffected = false;
            return;
        }
        myPos = myTrans.position;
        // The AI never stays grounded; it is always put back into the airborne state.
        if (onGround) {
            forceUnground();
        }

        // These three counters count down once per tick and may go negative. Readers test them
        // with <= 0 or < 0.
        dashCooldownEval--;
        dashOverheat--;
        feintDashCooldown--;

        // Outside a dash, the aim timer is zeroed so the next getLToTarget draws a fresh random
        // offset, and goal-following ends.
        if (!dashing) {
            dashCooldownEval = 0;
            followingUltimate = false;
        }

        if (isGhost && currentAnim != "ghost") {
            currentAnim = "ghost";
            anim.Play("ghost");
        }
        // The post-decrement tests the old value, so a reset value of 11 gives a re-plan on every
        // twelfth tick. A path that does not reach its end, with neither the goal nor its node in
        // sight, makes the AI blacklist that goal. With a path, findShortcut is queued with a
        // delay of 1; without one, the next tick tries again.
        if (curEvaluateTargetInterval-- <= 0 && nearestNode != null) {
            try {
                curEvaluateTargetInterval = 19 - difficulty * 4;
                findNewTarget();
                distToDash = UnityEngine.Random.Range(200, 300);

                if (ultimateTargetNode != null) {
                    findPathToTarget();
                    if (!myPath.finishesRight && !checkIfSeesItem(ultimateTarget.trans) && !checkIfSeesItem(ultimateTargetNode.trans)) {
                        doNotGoToUltimate();
                    }
                }
                if (myPath != null) {
                    pup.WaitToDo(findShortcut, 1, "findShortcut");                      
                } else {
                    curEvaluateTargetInterval = 0;
                }
            } catch (Exception e) {
                onReconfigurePath();
                Debug.LogWarning("THERES A PROBLEM UP " + e);
            }

            // While dashing, the AI replans every tick and queues findShortcut with a delay of 0.
            if (dashing) {
                curEvaluateTargetInterval = 0;
                pup.WaitToDo(findShortcut, 0, "findShortcut");
            }
        }

        try {
            // Reset to 3 and tested before decrementing, so findImmediateObjectives runs once
            // every four ticks.
            if (evalImmediateInterval-- <= 0) {
                evalImmediateInterval = 3;
                findImmediateObjectives();
            }
            // Walks every link of the path. A link that is no longer available, or a node that
            // stopsTheGoat while this character holds the goat, throws the whole plan away. The
            // blue lines only draw the path for debugging.
            if (myPath != null) {
                int wit = -1;
                while (++wit < myPath.path.Count - 1) {                   
                    if (!myPath.path[wit].link.available || (myPath.path[wit].link.node.stopsTheGoat && MainChar.theOneWithTheGoat == this)) {
                        onReconfigurePath();
                        break;
                    }
                    Debug.DrawLine(myPath.path[wit].link.node.trans.position + new Vector3(0, 0, 0), myPath.path[wit + 1].link.node.trans.position + new Vector3(0, 0, 0), Color.blue);
                }
            }

            Debug.DrawLine(immediateDestination, myTrans.position, Color.cyan);

            if (!stunned) {
                // Base heading toward the immediate destination; blending and overrides below may
                // change it.
                Vector2 chosenDir = (immediateDestination - myTrans.position).normalized;
                // A goal that is missing but has a node falls back to that node, so the branch
                // below has something to aim at.
                if (ultimateTarget == null && ultimateTargetNode != null) {
                    ultimateTarget = ultimateTargetNode;
                }
                if (ultimateTarget != null) {

                    // In Explosive Goat mode, while holding the goat with a visible character as
                    // the goal, the AI aims at a point short of that character along the line
                    // between them. With Powerup.range 0.5 the point is 50 + 50 = 100 units short.
                    if (hasTheGoat && FPI.sessionStats.currentMode == "Explosive Goat" && ultimateTarget.type == "character" && checkIfSeesItem(ultimateTarget.trans)) {                               
                        immediateDestination = ultimateTarget.trans.position;
                        Vector2 dirToOtherGoat = (immediateDestination - myTrans.position).normalized;
                        immediateDestination = (Vector2)immediateDestination - dirToOtherGoat * (50f + Powerup.range * 100f);    
                        chosenDir = (immediateDestination - myTrans.position).normalized;              
                    }

                    Debug.DrawLine(ultimateTarget.trans.position, myTrans.position, Color.yellow);

                    // A powerup goal becomes the block target when none is set.
                    if (ultimateTarget.type == "powerup" && destructibleBlockTarget == null) {
                        destructibleBlockTarget = ultimateTarget.transform;
                        
                    }
                    // Weighted blend of the two headings: with secondaryStrength 0.3 it is 70%
                    // path heading and 30% secondary heading, normalized again.
                    chosenDir = ((chosenDir * (1f - secondaryStrength)) + secondaryDirection * secondaryStrength).normalized;
                } else {
                    chosenDir = secondaryDirection;
                    immediateDestination = transform.position;
                    onReconfigurePath();
                }
                // When the destination is exactly a character goal's position, it is moved ahead
                // by six ticks of that character's velocity. The heading above has already been
                // computed, so the lead changes the dash checks and the next ticks rather than
                // this tick's thrust.
                immediateDestinationIsChar = ultimateTarget != null && immediateDestination == ultimateTarget.trans.position && ultimateTarget.type == "character";
                if (immediateDestinationIsChar) {
                    MainChar ch = ultimateTarget.GetComponent<MainChar>();
                    immediateDestination += new Vector3(ch.vX * 6, ch.vY * 6);
                }
                // The facing turns only when not dashing and after the cooldown has run out. The
                // cooldown counts down only while the wanted and actual facing differ.
                if (chosenDir.x > 0 != looksStraight) {
                    if (changeFaceCooldown-- <= 0 && !dashing) {
                        looksStraight = chosenDir.x > 0;
                        changeFaceCooldown = 10;
                    }
                }
                // The carried goat and powerup are mirrored to match the facing. In Explosive Goat
                // mode the goat is a Powerup and is mirrored through goScale; UI copies and
                // characters showing a multiplier are not mirrored.
                if (myGoat != null && myMultiplierShower == null) {
                    if (!isUI) {
                        if (FPI.sessionStats.currentMode != "Explosive Goat") {
                            if (looksStraight) {
                                myGoat.transform.localScale = new Vector3(-1, 1, 1);
                            } else {
                                myGoat.transform.localScale = new Vector3(1, 1, 1);
                            }
                        } else {
                            if (looksStraight) {
                                ((Powerup)myGoat).goScale(new Vector3(-1, 1, 1));
                            } else {
                                ((Powerup)myGoat).goScale(new Vector3(1, 1, 1));
                            }

                        }
                    }
                }


                if (myPowerup != null) {
                    if (looksStraight) {
                        myPowerup.goScale(new Vector3(-1, 1, 1));
                    } else {
                        myPowerup.goScale(new Vector3(1, 1, 1));
                    }
                }

                // Fleeing overrides every heading computed above with a direction straight away
                // from the knocking character.
                if (fleeing) {
                    chosenDir = (myTrans.position - theKnockingOne.transform.position).normalized;
                }
                //mov
                if (!dashing) {
                    // Thrust is heading * totalSpd * cSpeed. Ghosts get 10% of it with 0.97
                    // damping on both axes.
                    Vector2 m = chosenDir * totalSpd * cSpeed;
                    if (isGhost) {
                        m.x *= 0.1f;
                        m.y *= 0.1f;
                        vX *= 0.97f;
                        vY *= 0.97f;
                        vX += m.x;
                        vY += m.y;
                    } else {
                        // A mostly sideways heading that slopes down gets a small 0.02 upward
                        // nudge.
                        if (chosenDir.y < 0 && Mathf.Abs(chosenDir.x) > 0.6f) {
                            m.y += 0.02f;
                        }
                        vX += m.x;
                        // Upward thrust is scaled by 1.05 * (0.6 + 4 / cSpeed) (e.g. 1.05 at
                        // cSpeed 10) and vY is damped by 0.8. Downward thrust is cut to 10% with
                        // softer 0.94 damping. vX is damped by 0.76 after the thrust is added.
                        if (m.y > 0) {
                            m.y *= 1.05f;
                            m.y *= 0.6f + 4f / cSpeed;
                            vY *= 0.8f;
                        } else {
                            m.y *= 0.1f;
                            vY *= 0.94f;
                        }
                        vY += m.y;
                        vX *= 0.76f;
                    }
                    // Bleeding adds damping of 0.85 + 0.025 * bleedingAdvantage on both axes.
                    if (bleeding) {
                        vX *= (0.85f + bleedingAdvantage * 0.025f);
                        vY *= (0.85f + bleedingAdvantage * 0.025f);
                    }
                }
                // More than six consecutive ticks near a node goal counts as stuck, and that goal
                // is blacklisted.
                if (curTimeNearUltimateTarget > 6) {
                    doNotGoToUltimate();
                }

                // Clones that are not stunned copy this character's velocity, so they move as one
                // group.
                if (myClonesAI != null) {
                    int i = myClonesAI.Count;
                    while (i-- > 0) {
                        MainCharAI cai = myClonesAI[i];
                        if (!cai.stunned) {
                            cai.vX = vX;
                            cai.vY = vY;
                        }
                    }
                }
                // The stuck counter grows only for node goals within 80 units (6400 squared). For
                // a node, getCharDiff measures to 5 units below its position. Any other case
                // resets the counter.
                if (ultimateTarget != null) {
                    if (ultimateTarget.isNode) {
                        if (getCharDiff().sqrMagnitude < 6400) {
                            curTimeNearUltimateTarget++;
                        } else {
                            curTimeNearUltimateTarget = 0;
                        }
                    } else {
                        curTimeNearUltimateTarget = 0;
                    }
                } else {
                    curTimeNearUltimateTarget = 0;
                }
                // No AI dash while carrying a goat, while the cooldown is still positive, or as a
                // ghost. Because of short-circuiting, dashCooldown counts down here only when no
                // goat is carried.
                if (myGoat != null || (dashCooldown-- > 0 || isGhost)) {

                    return;
                }
                
                // After an overheat, dashing stays locked until dashOverheat has counted down to
                // 0.
                if (overheatOnDash) {
                    if (dashOverheat <= 0) {
                        overheatOnDash = false;
                    } else {
                        return;
                    }
                }


                aiDashControl();
            }
        } catch (Exception e) {
            onReconfigurePath();
            curEvaluateTargetInterval = 0;
            Debug.Log(e);
        }
    }

    /// <summary>
    /// immediateDestinationIsChar records whether this tick's destination was a character goal's
    /// exact position.
    /// </summary>
    private bool immediateDestinationIsChar;
    /// <summary>
    /// Set when a dash toward a character, powerup or altar goal is chosen, and cleared 10 later
    /// through the "followUltimate" key or when not dashing. While it is set, the
    /// immediate-destination check and the stop-near-target branch are skipped.
    /// </summary>
    private bool followingUltimate;
    /// <summary>
    /// dashCooldownEval times the random aim offset and gates throughTheSky in getLToTarget.
    /// dashOverheat rises with each dash and falls by 1 per tick.
    /// </summary>
    private int dashCooldownEval, dashOverheat;
    private bool overheatOnDash;
    /// <summary>
    /// While feintDash is set no dash is started. feintDashCooldown (120 after a feint) spaces out
    /// feints.
    /// </summary>
    private bool feintDash;
    private int feintDashCooldown;
    /// <summary>
    /// Random offset added to a character goal's aim point; redrawn only when dashCooldownEval has
    /// run out.
    /// </summary>
    private Vector3 randModif;

    /// <summary>
    /// Checks a dash toward the goal first, then toward the immediate destination, and starts a
    /// dash toward targetDash when one of them succeeds.
    /// </summary>
    private void aiDashControl()
    {
        if (feintDash || overheatOnDash || ultimateTarget == null) {
            return;
        }

        bool DASH = getLToTarget(ultimateTarget.trans.position, true);
        
        if (!DASH && !followingUltimate) {           
            DASH = getLToTarget(immediateDestination, false);
        } else if ((ultimateTarget.type == "character" || ultimateTarget.type == "powerup" || ultimateTarget.type == "altar")) {
            followingUltimate = true;
            pup.WaitToDo(() => {
                followingUltimate = false;
            }, 10, "followUltimate");
        }


        if (DASH && !feintDash) {
            // The dash direction is rounded per axis to -1, 0 or 1: (0.8, 0.6) becomes (1, 1) and
            // (0.9, 0.44) becomes (1, 0). A dash already heading that way is left alone.
            Vector2 tempMD = (targetDash - (Vector2)transform.position).normalized;
            tempMD.x = Mathf.Round(tempMD.x);
            tempMD.y = Mathf.Round(tempMD.y);
            if (tempMD == dashDirTo && dashing) {
                return;
            }
            if (beginning || (dashing2 && dashing)) {
                return;
            }
            // No dash is started from inside a bubble; updateBubble moves the bubble instead.
            if (!myBubble) {
                if (dashing) {
                    interruptDash();
                }
                dashDirTo = tempMD;

                // Random int window before the aim offset is redrawn: 60..99 at difficulty 0, down
                // to -9..18 at difficulty 3.
                dashCooldownEval = Random.Range(60 - difficulty * 23, 100 - difficulty * 27);
                if (dashOverheat < 0) {
                    dashOverheat = 0;
                }
                // Each dash adds 20 - 3 * difficulty. At difficulty 0 the limit is 30, so a second
                // dash while more than 10 is left goes over it. dashOverheat is then reset to 20 +
                // 10..37 at difficulty 0 and dashing locks until it counts down.
                dashOverheat += (20 - difficulty * 3);
                if (dashOverheat > 30 + 10 * difficulty) {
                    dashOverheat = (20 - difficulty * 6) + Random.Range(10 - difficulty * 3, 38 - difficulty * 10);
                    overheatOnDash = true;
                }
                dashBegin();          

            }
                
        } else if (!followingUltimate) {
            if ((targetDash - (Vector2)(transform.position)).sqrMagnitude < 30 * 30) {
                if (dashing) {
                    vY = 6;
                    vX = 0;
                    dashCooldown = 80 - difficulty * 20;
                    cancelDash();
                } else {
                    dashDirTo = Vector2.zero;
                }
            }
        }
              
    }

    /// <summary>
    /// Returns whether an axis-aligned dash toward dest is worth taking and writes the chosen dash
    /// point to targetDash. ultimate marks dest as the goal itself, which turns on lead, random
    /// offset and hittable-target rules.
    /// </summary>
    private bool getLToTarget(Vector3 dest, bool ultimate)
    {
        Vector2 difference = dest - transform.position;

        float dist = difference.magnitude;

        // Random margin: 100, 70, 40 or 10 for difficulty 0 to 3.
        float addedMargin = 100 - difficulty * 30;
        // A character goal is led by its velocity times min(dist, 200) * 0.04, at most 8 ticks
        // ahead, plus randModif. When randModif is redrawn, the timer is set to an int in 20 -
        // 6d..32 - 10d. dist is measured before this shift.
        if (ultimate && ultimateTarget.type == "character") {
            float interp = Mathf.Min(dist, 200f) * 0.04f; 
            dest += new Vector3(ultimateTarget.myChar.vX * interp, ultimateTarget.myChar.vY * interp, 0);

            if (dashCooldownEval <= 0) {
                randModif = new Vector3(Random.Range(-addedMargin, addedMargin), Random.Range(-addedMargin, addedMargin));
                dashCooldownEval = Random.Range(20 - difficulty * 6, 33 - difficulty * 10);
            }
            dest += randModif;

                       
        }


        difference = dest - transform.position;

        float difX = Mathf.Abs(difference.x);
        float difY = Mathf.Abs(difference.y);

        // False only while the aim timer runs and the target is more than 35 units away on both
        // axes. When false, a running dash keeps its axis and no second axis leg is tried.
        bool throughTheSky = !(dashCooldownEval > 0 && difX > 35 && difY > 35);

        RaycastHit hit;

        bool thougTheBox = false;
        // A straight ray toward dest whose first ground-mask hit is a power box, geyser or
        // supporting figure is cast again along that surface's negative normal. If the same object
        // is hit, the AI dashes straight at the hit point. A strong destructible block only sets
        // thougTheBox.
        if (!isPowerGhost) {
            if (Physics.Raycast(new Ray(transform.position, difference.normalized), out hit, dist + 10f, AIPathNode.groundMask)) {
                string hitName = hit.transform.name;
                if (hitName == "PowerBox(Clone)" || hitName == "PowerBoxBomb(Clone)" || hitName == "supportingToto" || hitName == "geyserCenter" || hitName == "geyser") {
                    if (Physics.Raycast(new Ray(transform.position, -hit.normal), out hit, dist + 10f, AIPathNode.groundMask) && hit.transform.name == hitName) {                    
                        targetDash = (Vector2)hit.point;
                        return true;
                    }
                } else if (hitName == "Destructible_strong") {
                    thougTheBox = true;
                }
            }
        }

        // Goals of type character, powerup or altar can be hit at the end of a dash; the second
        // flag marks a goal dash to any other type.
        bool hitsHittableTargetAtEnd = ultimateTarget.type == "character" || ultimateTarget.type == "powerup" || ultimateTarget.type == "altar";
        bool throughTheSkyOnlyWithTargetThatIsntNotHitButIsNode = ultimate && !hitsHittableTargetAtEnd;
        // Inside 250 - 50 * difficulty units (250 down to 100) of a non-hittable destination, a
        // dash is refused when not dashing. It is also refused when the target is diagonal by more
        // than 35 units and on the other side of the current dash on either axis. Goal-following
        // ends in both cases.
        if (dist < 250 - difficulty * 50) {
            if (!ultimate || !hitsHittableTargetAtEnd) {
                if (!thougTheBox) {
                    if (difX > 35 && difY > 35 && (((difference.x > 0) != (dashDirTo.x > 0)) || ((difference.y > 0) != (dashDirTo.y > 0))) || !dashing) {
                        pup.CancelWaitToDo("followUltimate");
                        followingUltimate = false;
                        return false;
                    }
                }
            }
        }

        // Under 43 units and close to a perfect diagonal (axis gaps within 23 of each other), no
        // dash unless a strong block is in the way.
        if (dist < 43 && Mathf.Abs(difX - difY) < 23 && !thougTheBox) {
            return false;
        }

        // dashXelsewhere chooses a horizontal first leg when true and a vertical one when false.
        bool dashXelsewhere = false;
        if (dashing) {
            // During a dash with throughTheSky, a horizontal dash goes on while more than 30 units
            // remain on x in the same direction, and a vertical dash turns horizontal once y is
            // almost reached or overshot. Without throughTheSky the current axis is kept, and a
            // target behind on that axis means no dash.
            bool dashDirToIsHorizontal = Mathf.Abs(dashDirTo.x) > Mathf.Abs(dashDirTo.y);
            if (throughTheSky) {
                if (dashDirToIsHorizontal) {
                    if (difX < 30 || ((dashDirTo.x > 0) != (difference.x > 0))) {
                        dashXelsewhere = false;
                    } else {
                        dashXelsewhere = true;
                    }
                } else {
                    if (difY < 30 || ((dashDirTo.y > 0) != (difference.y > 0))) {
                        dashXelsewhere = true;
                    } else {
                        dashXelsewhere = false;
                    }
                }
            } else {
                dashXelsewhere = dashDirToIsHorizontal;
                if (dashXelsewhere) {
                    if ((dashDirTo.x > 0) != (difference.x > 0)) {
                        return false;
                    }
                } else {
                    if ((dashDirTo.y > 0) != (difference.y > 0)) {
                        return false;
                    }
                }
            }
        } else {
            // When starting fresh, the wider gap decides the axis, except that goal dashes to
            // non-hittable targets prefer vertical. A y gap of at most 35 always means horizontal.
            if ((difX > difY && !throughTheSkyOnlyWithTargetThatIsntNotHitButIsNode) || difY <= 35) {
                dashXelsewhere = true;
            } else {
                dashXelsewhere = false;
            }
        }


        // For non-goal or non-hittable targets, a gap under 35 on the chosen axis with the target
        // opposite the current dash direction means no dash.
        if (!hitsHittableTargetAtEnd || !ultimate) {
            if (dashXelsewhere) {
                if (difX < 35 && ((dashDirTo.x > 0) != (difference.x > 0))) {
                    return false;
                }
            } else {
                if (difY < 35 && ((dashDirTo.y > 0) != (difference.y > 0))) {
                    return false;
                }
            }
        }

        // ignoreDist marks a character goal within 180 units; such dashes overshoot their end
        // point below.
        bool ignoreDist = ultimate && ultimateTarget.type == "character" && dist < 180f;
        // Feints happen only above difficulty 1, during a dash, with the cooldown spent and the
        // character 100 to 180 units away. The per-call chance is 1 - (1.01 - 0.048 * difficulty):
        // about 8.6% at difficulty 2 and 13.4% at 3, and 4 points lower in Explosive Goat.
        if (difficulty > 1 && dashing && feintDashCooldown < 0 && ignoreDist && dist > 100) {
            if (Random.value > 1.01f - difficulty * 0.048f + (FPI.sessionStats.currentMode == "Explosive Goat" ? 0.04f : 0)) {
                feintDash = true;
                feintDashCooldown = 120;
                // The feint cancels the dash, blocks new dashes for an int of 2..15, and stops
                // further feints for 120 ticks.
                pup.WaitToDo(() => {
                    feintDash = false;
                }, UnityEngine.Random.Range(2, 16));
                pup.CancelWaitToDo("followUltimate");
                followingUltimate = false;
                cancelDash();
                return false;
            }
        }

        bool hitsHittable = false;

 
        
        // Tests an L-shaped route with sphere casts from the collider centre: first along the
        // chosen axis, then the corner-to-target leg. A first leg that meets a hittable object is
        // accepted without the second cast. targetDash becomes the end of the first leg.
        Vector3 sphereCenter = sphereCol.bounds.center;
        if (dashXelsewhere) {
            if (checkIfSeesCoord(sphereCenter + new Vector3(difference.x, 0), sphereCenter, out hitsHittable)) {
                if (hitsHittable || checkIfSeesCoord(sphereCenter + (Vector3)difference, sphereCenter + new Vector3(difference.x, 0), out hitsHittable)) {
                    targetDash = new Vector2(dest.x, transform.position.y);
                    // Dashes at a nearby character overshoot along the dash by between addedMargin
                    // and ten times it, e.g. 70 to 700 at difficulty 1.
                    if (ignoreDist) {
                        Vector2 diff = (targetDash - (Vector2)transform.position).normalized;
                        targetDash += diff * UnityEngine.Random.Range(addedMargin, addedMargin * 10); 
                    }
                    return true;
                }
            }

            // The other axis is tried only with throughTheSky, and only when the perpendicular gap
            // is at least 100 units or the target is a hittable goal.
            if (Mathf.Abs(difference.y) < 100 && (!ultimate || !hitsHittableTargetAtEnd) || !throughTheSky) {
                return false;
            }

            if (checkIfSeesCoord(sphereCenter + new Vector3(0, difference.y), sphereCenter, out hitsHittable)) {
                if (hitsHittable || checkIfSeesCoord(sphereCenter + (Vector3)difference, sphereCenter + new Vector3(0, difference.y), out hitsHittable)) {
                    targetDash = new Vector2(transform.position.x, dest.y);
                    if (ignoreDist) {
                        Vector2 diff = (targetDash - (Vector2)transform.position).normalized;
                        targetDash += diff * UnityEngine.Random.Range(addedMargin, addedMargin * 10);
                    }
                    return true;
                }
            }
        } else {            
            // The vertical-first mirror of the branch above, with the same first-leg, second-leg
            // and overshoot rules.
            if (checkIfSeesCoord(sphereCenter + new Vector3(0, difference.y), sphereCenter, out hitsHittable)) {
                if (hitsHittable || checkIfSeesCoord(sphereCenter + (Vector3)difference, sphereCenter + new Vector3(0, difference.y), out hitsHittable)) {
                    targetDash = new Vector2(transform.position.x, dest.y);
                    if (ignoreDist) {
                        Vector2 diff = (targetDash - (Vector2)transform.position).normalized;
                        targetDash += diff * UnityEngine.Random.Range(addedMargin, addedMargin * 10);
                    }
                    return true;
                }
            }

            if (Mathf.Abs(difference.x) < 100 && (!ultimate || !hitsHittableTargetAtEnd) || !throughTheSky) {
                return false;
            }

            if (checkIfSeesCoord(sphereCenter + new Vector3(difference.x, 0), sphereCenter, out hitsHittable)) {
                if (hitsHittable || checkIfSeesCoord(sphereCenter + (Vector3)difference, sphereCenter + new Vector3(difference.x, 0), out hitsHittable)) {
                    targetDash = new Vector2(dest.x, transform.position.y);
                    if (ignoreDist) {
                        Vector2 diff = (targetDash - (Vector2)transform.position).normalized;
                        targetDash += diff * UnityEngine.Random.Range(addedMargin, addedMargin * 10);
                    }
                    return true;
                }
            }       
        }
        return false;
    }

    /// <summary>
    /// Blacklists both the goal and its node so findNewTarget cannot pick them again at once.
    /// Clearing is queued with a count of 30 under the "clearDontGos" key.
    /// </summary>
    private void doNotGoToUltimate()
    {
        myPath = null;
        doNotGo.Add(ultimateTarget);
        doNotGo.Add(ultimateTargetNode);
        pup.WaitToDo(clearTheDontGos, 30, "clearDontGos");
        ultimateTarget = ultimateTargetNode = null;
    }

    /// <summary>
    /// Lifts every blacklist entry at once and replans.
    /// </summary>
    private void clearTheDontGos()
    {
        doNotGo.Clear();
        onReconfigurePath();
    }

    /// <summary>
    /// Vector from this character to the goal. If no goal exists it tries a re-pick and returns (1,
    /// 0) when there is still none.
    /// </summary>
    private Vector2 getCharDiff()
    {
        if (ultimateTarget == null) {
            findNewTarget();
            if (ultimateTarget == null) {
                return new Vector2(1, 0);
            }
        }
        MainChar mc = ultimateTarget.GetComponent<MainChar>();
        Vector2 myToTargetDiff;
        if (mc) {
            // A character goal is led by its velocity times an int from Random.Range(7 -
            // difficulty, 1 + difficulty); at difficulty 3 both bounds are 4, so the factor is
            // always 4. Other goals are measured to 5 units below their position.
            myToTargetDiff = (ultimateTarget.trans.position + new Vector3(mc.vX * Random.Range(7 - difficulty, 1 + difficulty), mc.vY * Random.Range(7 - difficulty, 1 + difficulty), 0)) - myTrans.position;
        } else {
            myToTargetDiff = (ultimateTarget.trans.position + new Vector3(0, -5, 0)) - myTrans.position;
        }
        return myToTargetDiff;
    }

    /// <summary>
    /// Starts a dash flagged both dashing and dashing2 with the dash line hidden; outside a front
    /// dash the vector is scaled by 1.5. For geyser or non-front dashes the AI goes without
    /// colliders, collisions and AI updates and jumps 20 * vec at once. Five later everything is
    /// restored and unstun registers AIupdate again.
    /// </summary>
    protected virtual void dashBeginJeyser(Vector3 vec)
    {
        Debug.Log(mpmyPlayer + " MoveColliderBack");
        onGround = false;
        myDashLine.renderer.enabled = false;
        dashing2 = true;
        dashing = true;
        if (!dashingThroughFront) {
            vec *= 1.5f;
        }
        dashBeginEffective(vec);
        if (!dashingThroughFront || dashingGeyser) {
            pup.CancelWaitToDo("dashing");
            sphereCol.enabled = false;
            collider.enabled = false;
            canCol = false;
            pup.SetUpdate(null, "aiUpdate", true);
            myTrans.position += vec * 20f;
            pup.WaitToDo(() => {
                sphereCol.enabled = true;
                collider.enabled = true;
                unstun();                              
                canCol = true;
            }, 5, "dashThroughStepOne");
        }

    }

    /// <summary>
    /// A zero vector is replaced by dashDirTo, so a dash started without a direction follows the
    /// one chosen in aiDashControl.
    /// </summary>
    protected override void dashBeginEffective(Vector3 vec)
    {
        if (vec == Vector3.zero) {
            vec = (Vector3)dashDirTo;
        }
        base.dashBeginEffective(vec);
    }

    public override void DashUp(float target = -1000)
    {
        // Keeps dashDirTo in step with an upward dash, so the same-direction check and axis logic
        // in getLToTarget see it as vertical.
        dashDirTo = new Vector3(0, 1, 0);
        base.DashUp(target);
    }

    /// <summary>
    /// Holding the goat restores collisions and ends a power-ghost pass-through state.
    /// </summary>
    internal override void AcquireGoat(FollowingGoat goat)
    {

        base.AcquireGoat(goat);
        canCol = true;
        if (isPowerGhost) {
            unDashThrough();
        }      
    }

    /// <summary>
    /// Ending a pass-through drops the path. Ghosts also get update registered under "mainUpdate"
    /// with physics turned off.
    /// </summary>
    protected override void unDashThrough()
    {
        base.unDashThrough();
        onReconfigurePath();
        if (isGhost) {
            pup.SetUpdate(update, "mainUpdate", false);  
            physicsAffected = false;
        }
    }

    private void updateDash()
    {
        if (myPowerup != null && vY < 0) {
            Vector3 v = myPowerup.transform.position;
            v -= (((v - transform.position)) * 0.25f);
            myPowerup.transform.position = v;
        }
    }
 
    /// <summary>
    /// Turns nearbyPOIs into a side heading and a weight, and may trigger circularSlash. Both
    /// outputs are zeroed first, so an empty list leaves steering on the path heading alone.
    /// </summary>
    private void findImmediateObjectives()
    {
        secondaryStrength = 0;
        secondaryDirection = Vector3.zero;
        myPos = myTrans.position;
        if (nearbyPOIs.Count == 0) {
            return;
        }
        // The current target leaves the list so the secondary pull is not the thing already
        // pursued, as do allied characters and allied masks.
        if (currentTarget != null) {
            if (nearbyPOIs.Contains(currentTarget) || (currentTarget.type == "character" && currentTarget.myChar.allegiance == allegiance) || (currentTarget.type == "mask" && currentTarget.GetComponent<Seeker>().myMaster.allegiance == allegiance)) {
                nearbyPOIs.Remove(currentTarget);
            }
        }
        if (nearbyPOIs.Count == 0) {
            return;
        }
        // Sorted by findInterest from highest to lowest; the first entry decides the pull.
        nearbyPOIs.Sort(compareNearestMostUseful);

        AIidentifier tempIdent = nearbyPOIs[0];
        tempIdent.interest = findInterest(tempIdent);       

        // If the interest value for the current goat state is negative, the positive score is
        // flipped to -0.5 times itself, so the entry pushes the AI away instead of pulling it.
        if ((hasTheGoat && tempIdent.interestWithGoat < 0) || !hasTheGoat && tempIdent.interestWithoutGoat < 0)
            tempIdent.interest *= -0.5f;
        if (tempIdent.interest > 0) {
            secondaryDirection = (tempIdent.trans.position - myPos).normalized;
        } else {
            secondaryDirection = -(tempIdent.trans.position - myPos).normalized;
        }

        
        // Slash range in squared units runs from (10 + 20d)^2 to (220 - 20d)^2: 10 to 220 units at
        // difficulty 0 and 70 to 160 at difficulty 3. The Random.value > 1.2 - 0.3d chance is 0 at
        // difficulty 0, 10% at 1, 40% at 2 and 70% at 3.
        float minDist = 10 + 20 * difficulty, maxDist = 220 - 20 * difficulty;
        float randDist = Random.Range(minDist * minDist, maxDist * maxDist);
        if (myGoat != null) {
            if (nearbyPOIs[0].type == "character" || nearbyPOIs[0].type == "mask") {
                if ((tempIdent.trans.position - myPos).sqrMagnitude < randDist && Random.value > 1.2f - (difficulty * 0.3f)) {

                    circularSlash(false);
                }
            }

            // With a goat, a geyser as the top entry always triggers the slash. Ghosts slash only
            // at characters.
            if (nearbyPOIs[0].type == "geyser") {
                circularSlash(false);
            }
        } else if (isGhost) {
            if (nearbyPOIs[0].type == "character") {
                if ((tempIdent.trans.position - myPos).sqrMagnitude < randDist && Random.value > 1.2f - (difficulty * 0.3f)) {

                    circularSlash(false);
                }
            }
        }
        // The weight is |interest| / 80, capped at 0.9 for characters, or / 50 capped at 1
        // otherwise. For example interestWithoutGoat 40 at 200 units gives 0.2 * 40 + 0.8 * 0.75 =
        // 8.6, so 8.6 / 50 ≈ 0.17.
        if (nearbyPOIs[0].type == "character") {
            secondaryStrength = Mathf.Clamp(Mathf.Abs(nearbyPOIs[0].interest) / 80f, 0, 0.9f);
        } else {
            secondaryStrength = Mathf.Clamp(Mathf.Abs(nearbyPOIs[0].interest) / 50f, 0, 1f);
        }
    }

    /// <summary>
    /// Score is 20% of the size of the interest for the current goat state plus 80% of a nearness
    /// term that is 1 at zero distance, 0 at 400 units and negative beyond. A knocking character
    /// scores about -20000, so it sorts last.
    /// </summary>
    private float findInterest(AIidentifier x)
    {
        float h = Mathf.Abs(hasTheGoat ? x.interestWithGoat : x.interestWithoutGoat);
        float dist = 1 - (x.trans.position - myPos).sqrMagnitude / 160000f;

        if (x.type == "character" && x.myChar.isTheOneKnocking) {
            h = -100000f;
        }

        return h * 0.2f + dist * 0.8f;
    }

    /// <summary>
    /// Swapped arguments make List.Sort put the highest scores first; both scores are recomputed on
    /// every comparison.
    /// </summary>
    private int compareNearestMostUseful(AIidentifier x, AIidentifier y)
    {
        return findInterest(y).CompareTo(findInterest(x));
    }

    /// <summary>
    /// Collisions are ignored while canCol is off. A stunned AI slides with 0.85 friction.
    /// Otherwise it is made airborne again and cannot keep downward speed. A dashing2 pass bounces
    /// up at 5.
    /// </summary>
    protected override void onLand(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol) {
            return;
        }
        base.onLand(collisionInfo, normal);
       
            if (stunned) {
                vX *= 0.85f;
            } else {
                forceUnground();
                vY = Mathf.Max(0f, vY);
            }
        
        if (dashing2) {
            vY = 5;
        }
        
    }

    protected override void onCeiling(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol) {
            return;
        }
        base.onCeiling(collisionInfo, normal);
        // Hitting a ceiling removes upward speed; a dashing2 pass bounces down at 5.
        vY = Mathf.Min(0f, vY);
        if (dashing2) {
            vY = -5;
        }
    }

    protected override void onWall(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol) {
            return;
        }
        base.onWall(collisionInfo, normal);
        // A wall whose normal points right blocks leftward speed and the other side blocks
        // rightward speed; dashing2 passes bounce off at 5.
        if (normal.x > 0) {
            vX = Mathf.Max(0f, vX);
            if (dashing2) {
                vX = 5;
            }
        } else {
            vX = Mathf.Min(0f, vX);
            if (dashing2) {
                vX = -5;
            }
        }
        
    }
    
    /// <summary>
    /// Chooses the immediate destination. A visible goal is headed to directly, and the path length
    /// becomes the straight distance. Otherwise it finds the farthest path node in sight and moves
    /// partway toward the next one, then shortens the re-plan countdown when the destination is
    /// close.
    /// </summary>
    private void findShortcut() {
        destructibleBlockTarget = null;
        int w = 1;
        float dist = 0;
        Vector3 tempDest = Vector3.zero;
        if (ultimateTarget != null && checkIfSeesItem(ultimateTarget.trans)) {
            tempDest = ultimateTarget.trans.position;                       
            dist = (myTrans.position - tempDest).magnitude;
            if (myPath != null) {
                myPath.length = dist;
            }
            currentTarget = null;
        } else {
            if (myPath == null) {
                curEvaluateTargetInterval = 0;
                return;
            }
            if (myPath.path.Count > 2) {
                // Starting at index 2, w advances while each node is in sphere-cast sight. It
                // stops at the first hidden node or at the last index.
                while (++w < myPath.path.Count - 1) {
                    Vector3 thirdPos = (myPath.path[w].link.node).transform.position;

                    if (!checkIfSeesCoord(thirdPos)) {
                        break;
                    }
                }
            } else {
                immediateDestination = (myPath.path[myPath.path.Count - 1].link.node).transform.position;
                return;
            }

            Vector3 firstPos = (myPath.path[w - 1].link.node).transform.position;
            Vector3 secondPos = (myPath.path[w].link.node).transform.position;
            // A teleport link sends the AI to the link's start node, marked as the block target,
            // and drops the nodes already passed before recompiling.
            if (myPath.path[w].link.teleportLink) {
                tempDest = myPath.path[w].link.startNode.trans.position;
                destructibleBlockTarget = myPath.path[w].link.startNode.trans;
                removeFirstStep(myPath, w - 1);
                myPath.compile(MainChar.theOneWithTheGoat == this);
            } else {
                // w - 1 is passed, so removeFirstStep drops w - 2 entries after index 0; with w =
                // 4, two entries go.
                removeFirstStep(myPath, w - 1);
                myPath.compile(MainChar.theOneWithTheGoat == this);

                                
                // Bisection along the first-to-second segment with steps of 0.25, 0.167 and 0.125.
                // If every point is in sight, 0.5, 0.75 and 0.917 are tested and the destination
                // ends at 0.917 of the way. Breakable blocks count as in sight here.
                w = 1;
                float interp = 0.5f;
                tempDest = firstPos;
                while (++w < 5) {
                    Vector3 thirdPos = Vector3.Lerp(firstPos, secondPos, interp);
                    if (checkIfSeesCoord(thirdPos, true)) {
                        interp += 0.5f / w;
                        tempDest = thirdPos;
                    } else {
                        interp -= 0.5f / w;
                    }
                }
            }               

            dist = ((Vector2)(myTrans.position - tempDest)).magnitude;

            // The length loses twice the part already covered and gains a quarter of the remaining
            // straight distance, so later comparisons favour the trimmed path.
            myPath.length -= (firstPos - tempDest).magnitude * 2f;
            myPath.length += dist * 0.25f;
        }


        // The threshold is 30 * totalSpd * cSpeed, e.g. 126 with totalSpd 0.42 and cSpeed 10. A
        // destination 100 units away cuts the countdown by 26 * 4.2 ≈ 109, and the floor of 2
        // applies.
        if (dist < 30 * totalSpd * cSpeed) {
            curEvaluateTargetInterval -= (int)(((30 * totalSpd * cSpeed) - dist) * totalSpd * cSpeed);
        }
        curEvaluateTargetInterval = Mathf.Max(curEvaluateTargetInterval, 2);
        immediateDestination = tempDest;
    }

    /// <summary>
    /// Builds a greedy path from this character's node to the goal, then when the path has more
    /// than two entries branches off up to three alternatives. Each candidate gets a length score
    /// and an interest score normalised to 0..1, and the highest 0.75 * length + 0.25 * interest
    /// wins.
    /// </summary>
    private void findPathToTarget()
    {
        AIPathNode.beginPathfinding();
        List<AIPathInCalc> ok = new List<AIPathInCalc>();
        AIPathInCalc allTheWayFinalPath = new AIPathInCalc();
        NodeLink tempLink = new NodeLink();
        // The search is seeded with the starting node as a zero-distance link so path[0] is always
        // this character's position.
        ider.beginPathfindingSession();
        ider.findNodes(myGoat != null || hasTheGoat, true, MainChar.theOneWithTheGoat == this);
        tempLink.node = ider;
        tempLink.distance = 0;
        allTheWayFinalPath.path.Add(new AIPathNodeInfoInCalc(tempLink, 1));
        findPathFromPath(allTheWayFinalPath);
        try {
            int wit = 0;
            // currentTarget becomes the first step after the start only when the path has length.
            if (allTheWayFinalPath.length > 1f) {
                currentTarget = allTheWayFinalPath.path[1].link.node;
            }
            AIPathInCalc evaluatedPath = allTheWayFinalPath;
            if (allTheWayFinalPath.path.Count > 2) {
                // Each call to findBestBranchForPath removes the branch it returns, so two calls
                // on the same path give two different branches. The third alternative branches
                // from the first one.
                AIPathInCalc derivateOne = findAlternative(allTheWayFinalPath);
                AIPathInCalc derivateTwo = findAlternative(allTheWayFinalPath);
                AIPathInCalc derivateThree = derivateOne != null ? findAlternative(derivateOne) : null;
                ok.Add(allTheWayFinalPath);
                ok.Add(derivateOne);
                ok.Add(derivateTwo);
                ok.Add(derivateThree);
                // The previous path joins the contest when the goal or node is unchanged, it has
                // more than three entries and its second node is still in sight. If only the goal
                // is the same, its last entry is dropped and the path is extended to the new node.
                if (sameUltimateNode || sameUltimateGoal) {
                    if (myPath != null && myPath.path.Count > 3 && checkIfSeesCoord(myPath.path[1].link.node.trans.position, false)) {
                        if (!sameUltimateNode) {
                            myPath.removeLast();
                            findPathFromPath(myPath);
                            myPath.compile(MainChar.theOneWithTheGoat == this);
                        }
                        ok.Add(myPath);
                    }
                }
                Vector2 lengthLimits = new Vector2(100000, 0);
                Vector2 interestLimits = new Vector2(100000, 0);
                bool finishesRight = false;
                
                wit = ok.Count;
                while (wit-- > 0) {
                    AIPathInCalc path = ok[wit];
                    if (path != null) {
                        if (path != myPath) {
                            path.compile(MainChar.theOneWithTheGoat == this);
                        } else {
                            // The previous path is not recompiled, and its length is multiplied by
                            // 0.2 as a strong preference.
                            path.length *= 0.2f;
                        }
                        lengthLimits.x = Mathf.Min(lengthLimits.x, path.length);
                        lengthLimits.y = Mathf.Max(lengthLimits.y, path.length);
                        interestLimits.x = Mathf.Min(interestLimits.x, path.interest);
                        interestLimits.y = Mathf.Max(interestLimits.y, path.interest);

                        if (path.finishesRight) {
                            finishesRight = true;
                        }
                    }
                }
                // Each limit's second value becomes max - min + 0.1, a range that is never zero.
                lengthLimits.y -= lengthLimits.x - 0.1f;
                interestLimits.y -= interestLimits.x - 0.1f;
                wit = ok.Count;
                while (wit-- > 0) {
                    AIPathInCalc path = ok[wit];
                    // Only candidates whose finishesRight matches the best available are scored,
                    // so paths that reach the goal beat any path that does not. The shortest
                    // scores 1; for lengths 400 and 600 the longer scores about 0.0005.
                    if (path != null && path.finishesRight == finishesRight) {
                        path.length = 1 - (path.length - lengthLimits.x) / lengthLimits.y;
                        path.interest = (path.interest - interestLimits.x) / interestLimits.y;
                    }
                }

                
                
                wit = ok.Count;
                while (wit-- > 0) {
                    AIPathInCalc path = ok[wit];
                    if (path != null && path.finishesRight == finishesRight) {
                        if (evaluatedPath == null) {
                            evaluatedPath = path;
                        } else if (path.length * 0.75f + path.interest * 0.25f > evaluatedPath.length * 0.75f + evaluatedPath.interest * 0.25f) {
                            evaluatedPath = path;
                        }                       
                    }
                }
            }
            myPath = evaluatedPath;
        } catch (Exception e) {
            // If scoring fails, the previous path stays unless it is missing or has three entries
            // or fewer, in which case the direct path is used.
            if (myPath == null || myPath.path.Count <= 3) {
                myPath = allTheWayFinalPath;
            }
        }
    }

    private int firstStep(AIPathInCalc basicPath, AIPathInCalc myPath)
    {
        int wit = 0;
        while (++wit > myPath.length) {
            if (myPath.path[wit].link.node == basicPath.path[1].link.node) {
                return wit - 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Keeps index 0 (the start) and removes index - 1 entries after it, taking each link's
    /// distance off the length.
    /// </summary>
    private void removeFirstStep(AIPathInCalc myPath, int index)
    {
        while (index-- > 1) {
            myPath.length -= myPath.path[1].link.distance;
            myPath.path.RemoveAt(1);
        }
    }

    /// <summary>
    /// Returns null when no unused branch remains; otherwise clones basicPath with
    /// Clone(branchOne), adds the branch and extends it to the goal.
    /// </summary>
    private AIPathInCalc findAlternative(AIPathInCalc basicPath)
    {
        AIPathNodeInfoInCalc branchOne = findBestBranchForPath(basicPath);
        if (branchOne == null) {
            return null;
        }
        AIPathInCalc derivateOne = basicPath.Clone(branchOne);
        
        derivateOne.Add(branchOne);
        findPathFromPath(derivateOne);
        return derivateOne;
    }

    /// <summary>
    /// Extends the path greedily from its last node for up to 25 steps until it reaches the goal or
    /// its node. A dead end sets finishesRight to false.
    /// </summary>
    private void findPathFromPath(AIPathInCalc evaluatedPath)
    {
        AIidentifier start = evaluatedPath.path[evaluatedPath.path.Count - 1].link.node;
        int stepsLeft = 25;
        AIPathNodeInfoInCalc bestBranch = null;
        while (start != ultimateTargetNode && start != ultimateTarget && stepsLeft-- > 0) {
            bestBranch = start.getBestNode(ultimateTargetNode, evaluatedPath, ultimateTarget, myGoat != null, isTheOneKnocking, MainChar.theOneWithTheGoat == this);
            if (bestBranch == null) {
                evaluatedPath.finishesRight = false;
                break;
            }
            start = bestBranch.link.node;
            evaluatedPath.Add(bestBranch);
        }

        // If the last branch added did not land on the goal, a final link from the last node to
        // the goal is appended. No link is appended when no step was taken.
        if (bestBranch != null && bestBranch.link.node != ultimateTarget && ultimateTarget != null) {
            evaluatedPath.path.Add(((AIPathNode)evaluatedPath.path[evaluatedPath.path.Count - 1].link.node).finalizePath(ultimateTarget, evaluatedPath.path.Count, 0));

        }
    }
   
    /// <summary>
    /// Picks the link info with the highest dot whose node is not already in the path. The starting
    /// bar of -2 lets a value of -1 win.
    /// </summary>
    private AIPathNodeInfoInCalc findBestBranchForPath(AIPathInCalc basicPath) {
        float bestValue = -2;
        int o = basicPath.allLinkInfos.Count;
        AIPathNodeInfoInCalc chosenOne = null;
        while (o-- > 0) {
            AIPathNodeInfoInCalc n = basicPath.allLinkInfos[o];                       
            if (n.dot > bestValue && !n.link.node.inPath) {
                chosenOne = n;
                bestValue = n.dot;
            }
        }
        // Taking the chosen entry out of the list means repeated calls on the same path return
        // different branches.
        basicPath.allLinkInfos.Remove(chosenOne);
        return chosenOne;
    }
    

    

    private bool seesTarget(AIidentifier currentTarget)
    {
        if (isPowerGhost && !hasTheGoat) {
            return true;
        }
        if (currentTarget == null) {
            return false;
        }
        return checkIfSeesItem(currentTarget.trans);
    }

    /// <summary>
    /// A power ghost without the goat sees everything. Otherwise a ray is cast in the x-y plane up
    /// to the item's distance, and the goat holder is also blocked by goatBlockMask. The item
    /// counts as seen when nothing was hit, leaving the default zero normal, or when the first hit
    /// is the item itself.
    /// </summary>
    private bool checkIfSeesItem(Transform trans)
    {
        if (isPowerGhost && !hasTheGoat) {
            return true;
        }
        ray.origin = myTrans.position;
        Vector2 difference = ((Vector2)trans.position - ((Vector2)myTrans.position));
        ray.direction = (Vector3)difference.normalized;
        RaycastHit hit = new RaycastHit();
        
        if (MainChar.theOneWithTheGoat == this) {
            Physics.Raycast(ray, out hit, difference.magnitude, AIPathNode.goatBlockMask + AIPathNode.groundMask);
        } else {
            Physics.Raycast(ray, out hit, difference.magnitude, AIPathNode.groundMask);

        }
        return hit.normal == Vector3.zero || hit.transform == trans;
    }

    /// <summary>
    /// Sphere cast with the character's scaled radius, started 8 units behind this character and
    /// stopped half a radius short of pos. A clear cast means visible.
    /// </summary>
    private bool checkIfSeesCoord(Vector3 pos, bool forShortcut = false)
    {
        if (isPowerGhost && !hasTheGoat) {
            return true;
        }
        ray.origin = myTrans.position;
        Vector2 difference = (Vector2)pos - ((Vector2)myTrans.position);
        ray.direction = (Vector3)difference.normalized;
        ray.origin -= ray.direction * 8;
        RaycastHit hit = new RaycastHit();
        bool been;
        float radius = sphereCol.radius * curSize;
        if (MainChar.theOneWithTheGoat == this) {
            been = Physics.SphereCast(ray, radius, out hit, difference.magnitude - radius * 0.50f, AIPathNode.goatBlockMask + AIPathNode.groundMask);
        } else {
            been = Physics.SphereCast(ray, radius, out hit, difference.magnitude - radius * 0.50f, AIPathNode.groundMask);

        }
        if (!been) {
            return true;
        }
        // Breakable or interactive objects count as no obstacle only for shortcut checks when no
        // goat is carried, and then become the block target.
        if (hit.transform.name == "Destructible_strong" || hit.transform.name == "PowerBoxBomb(Clone)" || hit.transform.name == "PowerBox(Clone)" || hit.transform.name == "Goat" || hit.transform.name == "supportingToto") {
            if (forShortcut && myGoat == null) {
                destructibleBlockTarget = hit.transform;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same check from startPos with 0.8 of the radius and a 4-unit back-off. Any listed hittable
    /// object, geysers included, makes the route count as clear, sets hitsHittable and becomes the
    /// block target. The coloured rays are only debug output.
    /// </summary>
    private bool checkIfSeesCoord(Vector3 pos, Vector3 startPos, out bool hitsHittable)
    {
        hitsHittable = false;
        if (isPowerGhost && !hasTheGoat) {
            return true;
        }
        ray.origin = startPos;
        Vector2 difference = (Vector2)pos - ((Vector2)startPos);
        ray.direction = (Vector3)difference.normalized;
        ray.origin -= ray.direction * 4;
        RaycastHit hit = new RaycastHit();
        bool been;
        float radius = sphereCol.radius * curSize * 0.8f;
        if (MainChar.theOneWithTheGoat == this) {
            been = Physics.SphereCast(ray, radius, out hit, difference.magnitude - radius * 0.50f, AIPathNode.goatBlockMask + AIPathNode.groundMask);
        } else {
            been = Physics.SphereCast(ray, radius, out hit, difference.magnitude - radius * 0.50f, AIPathNode.groundMask);

        }
        if (!been) {
            Debug.DrawRay(ray.origin, ray.direction * (difference.magnitude - radius * 0.50f), Color.green, 0.1f);
        }
        if (!been) {
            return true;
        }
        if (hit.transform.name == "Destructible_strong" || hit.transform.name == "PowerBox(Clone)" || hit.transform.name == "PowerBoxBomb(Clone)" ||
            hit.transform.name == "Goat" || hit.transform.name == "supportingToto" || hit.transform.name == "geyserCenter" || hit.transform.name == "geyser") {
            hitsHittable = true;
            Debug.DrawRay(ray.origin, ray.direction * (difference.magnitude - radius * 0.50f), Color.magenta, 0.1f);
            destructibleBlockTarget = hit.transform;
            return true;
        }
        Debug.DrawRay(ray.origin, ray.direction * (difference.magnitude - radius * 0.50f), Color.red, 0.1f);
        return false;
    }

    /// <summary>
    /// Turns collisions back on. Ending a geyser dash only clears dashingGeyser and skips the rest,
    /// base.unstun included. Otherwise AIupdate is registered again before base.unstun, and ghosts
    /// go back to ignoring physics.
    /// </summary>
    public override void unstun()
    {
        canCol = true;
        if (dashingGeyser) {
            dashingGeyser = false;
            return;
        }
        pup.SetUpdate(AIupdate, "aiUpdate", false);
        if (!isGhost) {
            anim.Play("idle");
        }
        base.unstun();
        if (isGhost) {
            physicsAffected = false;
        }
    }

    /// <summary>
    /// AI updates stop while stunned; unstun brings them back. dashing is cleared after
    /// base.stunFor, and a power-ghost pass-through ends.
    /// </summary>
    public override void stunFor(int time, bool loseGoat = true)
    {
        canCol = true;
        pup.SetUpdate(null, "aiUpdate", true);
        base.stunFor(time, loseGoat);
        dashing = false;
        if (isPowerGhost) {
            unDashThrough();
        }
    }

    /// <summary>
    /// Scores every target and picks the goal and its node; only scores above 0 can win. Path nodes
    /// are scored by node and propagated interest, and items by their own interest blended with
    /// their node's. It also refills nearbyPOIs and sets fleeing.
    /// </summary>
    private void findNewTarget() {
        if (theKnockingOne == null) {
            fleeing = false;
        }
        nearbyPOIs.Clear();
        int p = targets.Count;
        float bestVal = 0;
        float bestVal_2 = 0;
        AIidentifier bestTarget = null, bestUltimateTargetNode_f = null;
        AIidentifier bestUltimateTargetNode = null;
        while (p-- > 0) {
            AIidentifier o = targets[p];
            bool isAlly = false;
            float myInterest = 0;
            if (o.type == "character" && o.GetComponent<MainChar>().allegiance == allegiance) {
                isAlly = true;
            }
            // Skipped targets are this character itself, blacklisted goals, targets teleporting
            // out, allied characters and ghosts.
            if (o.gameObject != gameObject && !doNotGo.Contains(o) && !o.teleportOut && !isAlly && o.type != "ghost") {
                if (o.isNode && o.type != "powerup") {
                    AIPathNode node = (AIPathNode) o;
                    // Node interest depends on goat state; a node with a block loses 1000 while a
                    // goat is held or carried. A knocking AI ignores negative nodes.
                    if (hasTheGoat) {
                        node.interest = (node.interestWithGoat + node.propagatedInterestWithGoat) + (node.myblock ? -1000 : 0);
                    } else if (myGoat != null) {
                        node.interest = (node.interestWithoutGoat + node.propagatedInterestWithoutGoat) + (node.myblock ? -1000 : 0);
                    } else {
                        node.interest = (node.interestWithoutGoat + node.propagatedInterestWithoutGoat);
                    }
                    if (isTheOneKnocking && node.interest < 0) {
                        node.interest = 0;
                    }
                    // The current node gets +20, +60 more while dashing and +100 more while
                    // fleeing, so the goal does not flip back and forth.
                    if (node == ultimateTargetNode) {
                        node.interest += 20;
                        if (dashing) {
                            node.interest += 60;
                        }
                        if (fleeing) {
                            node.interest += 100;
                        }
                    }
                    node.interest *= 0.75f;

                    Vector2 diff = o.trans.position - myPos;
                    float dist = diff.magnitude;
                    // 30% of the score fades with distance past 250 units, and (1000 - dist) *
                    // 0.0075 adds a nearness bonus. Node interest 40 at 500 units: 30 after the
                    // 0.75 factor, then 25.5, then 29.25. Beyond 350 units it is multiplied by
                    // 0.63, giving about 18.4.
                    node.interest = node.interest * 0.7f + node.interest * 0.3f * Mathf.Min(1, 250f / dist);
                    node.interest += (1000f - dist) * 0.0075f;
                    if (dist < 350) {
                        // Geysers within 100 units are also nearby points of interest. Within 350
                        // units, a blocked line of sight cuts the score by a quarter.
                        if (o.type == "geyser" && dist < 100) {
                            nearbyPOIs.Add(o);
                        }
                        ray.origin = o.trans.position;
                        ray.direction = (Vector3)(-diff.normalized);
                        bool blocked;
                        if (MainChar.theOneWithTheGoat == this) {
                            blocked = Physics.Raycast(ray, dist, AIPathNode.goatBlockMask + AIPathNode.groundMask);
                        } else {
                            blocked = Physics.Raycast(ray, dist, AIPathNode.groundMask);
                        }
                        if (blocked) {
                            node.interest *= 0.75f;
                        }
                    } else {
                        node.interest *= 350f / dist * 0.9f;
                    }
                    if (node.interest > bestVal_2) {
                        bestUltimateTargetNode = o;
                        bestVal_2 = node.interest;
                    }
                } else {
                    // Items that have not appeared yet are skipped. The first one seen is removed
                    // from targets after the loop, so at most one is removed per call.
                    if (!o.appeared) {
                        if (bestUltimateTargetNode_f == null) {
                            bestUltimateTargetNode_f = o;
                        }
                        continue;
                    }
                    if (hasTheGoat) {
                        myInterest = o.interestWithGoat;
                    } else {
                        myInterest = o.interestWithoutGoat;
                    }
                    // The current goal gets +10, and +50 more while dashing. A gem goal is
                    // strongly kept by the goat holder and dropped by anyone else.
                    if (o == ultimateTarget) {
                        myInterest += 10;
                        if (dashing) {
                            myInterest += 50;
                        }
                        if (o.type == "gem") {
                            if (MainChar.theOneWithTheGoat == this) {
                                myInterest += 100;
                            } else {
                                myInterest = -1;
                            }
                        }
                    }
                    // Coins and gems are scaled by 1 + 0.3d minus 0.5d, so a coin worth 10 at
                    // difficulty 2 becomes 15. A ReverseMagnet powerup instead lowers coin
                    // interest with difficulty.
                    if (o.type == "coin") {
                        if (myPowerup != null && myPowerup.type == "ReverseMagnet") {
                            myInterest *= 1f - difficulty * 0.2f;
                        } else {
                            myInterest *= 1f + difficulty * 0.3f;
                            myInterest -= difficulty * 0.5f;
                        }
                    } else if (o.type == "gem") {
                        myInterest *= 1f + difficulty * 0.3f;
                        myInterest -= difficulty * 0.5f;
                    }
                    if (isTheOneKnocking) {
                        if (o.interest < 0) {
                            myInterest = o.interest = 0;
                        }
                    } else if (o.type == "character") {
                        // Another character that is knocking makes this AI flee when it is out of
                        // sight or beyond 0.4 of distToDash; the score becomes -100000.
                        if (o.myChar.isTheOneKnocking) {
                            if (!checkIfSeesItem(o.trans) || (o.trans.position - myTrans.position).magnitude > distToDash * 0.4f) {
                                o.interest = myInterest = -100000;
                                fleeing = true;
                            }
                        }
                    }
                    // A knocking AI values any character above everything else; ghosts want only
                    // characters; powerups are refused while carrying a goat.
                    if (isTheOneKnocking && o.type == "character") {
                        myInterest = o.interest += 10000000;
                    }
                    if (isGhost) {
                        if (o.type == "character") {
                            myInterest = 100;
                        } else {
                            myInterest = -1;
                        }
                    } else if (o.type == "powerup") {
                        if (myGoat != null) {
                            myInterest = o.interest = -1;
                        } else {
                            myInterest *= 1f + difficulty * 0.3f;
                        }
                    }
                    if (isAlly) {
                        myInterest = -1000;
                    }
                    if (myInterest >= 0) {
                        bool noObstacle = false;

                        Vector2 diff2 = (o.trans.position - myPos);
                        float dist = 1;
                        dist = diff2.magnitude;

                            
                        // Items within interest * 5 units (e.g. 100 units at interest 20) with a
                        // clear line are boosted by interest / dist * 10, gain 10 more inside 150
                        // units and become nearby points of interest. Blocked or farther items are
                        // cut to 40% or 30%, minus 0.01 per unit of distance.
                        if (dist < myInterest * 5) {
                            ray.origin = o.trans.position;
                            ray.direction = (Vector3)(-diff2.normalized);
                            bool hit3;
                            if (MainChar.theOneWithTheGoat == this) {
                                hit3 = Physics.Raycast(ray, diff2.magnitude, AIPathNode.goatBlockMask + AIPathNode.groundMask);
                            }else {
                                hit3 = Physics.Raycast(ray, diff2.magnitude, AIPathNode.groundMask);
                            }
                            if (!hit3) {
                                noObstacle = true;
                                myInterest = myInterest * 0.8f + myInterest / dist * 10;
                                nearbyPOIs.Add(o);
                                
                                if (dist < 150) {
                                    myInterest += 10;
                                }
                            } else {
                                myInterest = myInterest * 0.4f - dist * 0.01f;
                            }
                        } else {
                            myInterest = myInterest * 0.3f - dist * 0.01f;
                        }

                        float interpBetwn = 1;
                        // interpBetwn is the weight of the item's own score against its node's.
                        // Coins under 80 get 0.765 or 0.6375; other items get 0.9 or 0.75 times
                        // min(1, 300 / (0.2 * dist + 250)), which drops below 1 past 250 units. At
                        // 500 units in sight that is about 0.77.
                        if (o.type == "coin" && myInterest < 80) {
                            interpBetwn = 0.85f * (noObstacle ? 0.9f : 0.75f);
                        } else {
                            interpBetwn = 1.0f * (noObstacle ? 0.9f : 0.75f) * Mathf.Min(1, (300f / (dist * 0.2f + 250)));
                        }

                        if (isGhost) {
                            interpBetwn = 1;
                        }

                        // The rest of the weight goes to the item's node interest, with -10000 for
                        // a blocked node while a goat is held or carried. A knocking AI counts
                        // node interest as 0.
                        if (hasTheGoat) {
                            if (o.myNode != null) {
                                myInterest = myInterest * interpBetwn + ((isTheOneKnocking ? 0 : (o.myNode.interestWithGoat + o.myNode.propagatedInterestWithGoat)) + (o.myNode.myblock ? -10000 : 0)) * (1f - interpBetwn);
                            }
                        } else {
                            if (o.myNode != null) {
                                if (myGoat != null) {
                                    myInterest = myInterest * interpBetwn + ((isTheOneKnocking ? 0 : (o.myNode.interestWithoutGoat + o.myNode.propagatedInterestWithoutGoat)) + (o.myNode.myblock ? -10000 : 0)) * (1f - interpBetwn);
                                } else {
                                    myInterest = myInterest * interpBetwn + (isTheOneKnocking ? 0 : (o.myNode.interestWithoutGoat + o.myNode.propagatedInterestWithoutGoat)) * (1f - interpBetwn);
                                }
                            }
                        }



                        if (myInterest > bestVal) {
                            bestVal = myInterest;
                            bestTarget = o;
                        }
                    } else {
                        // Unwanted items within 400 units that are in sight, or within 1 unit,
                        // become nearby points of interest so they can push the AI away.
                        Vector2 diff2 = (o.trans.position - myPos);
                        float dist = 1;
                        dist = diff2.magnitude;
                        if (dist < 400 && !isAlly) {
                            if (dist <= 1) {
                                nearbyPOIs.Add(o);
                            } else {
                                ray.origin = o.trans.position;
                                ray.direction = (Vector3)(-diff2.normalized);
                                bool hit;
                                if (MainChar.theOneWithTheGoat == this) {
                                    hit = Physics.Raycast(ray, dist, AIPathNode.goatBlockMask + AIPathNode.groundMask);
                                } else {
                                    hit = Physics.Raycast(ray, dist, AIPathNode.groundMask);
                                }
                                if (!hit) {
                                    nearbyPOIs.Add(o);
                                }
                            }
                        }
                    }
                }
                
            }            
        }
        if (bestUltimateTargetNode_f != null) {
            targets.Remove(bestUltimateTargetNode_f);
        }
        // A better node score takes that node. If the best item sits on that node the item is the
        // goal; otherwise the node names its own best target, or is the goal itself. An item that
        // wins (or ties) is the goal together with its node. The flags record whether goal and
        // node are unchanged.
        if (bestTarget || bestUltimateTargetNode) {
            if (bestVal_2 > bestVal) {
                if (bestTarget != null && bestTarget.myNode == bestUltimateTargetNode) {
                    sameUltimateGoal = ultimateTarget == bestTarget;
                    sameUltimateNode = ultimateTargetNode == (AIPathNode)bestUltimateTargetNode;
                    ultimateTarget = bestTarget;
                    currentTarget = bestTarget;
                    ultimateTargetNode = (AIPathNode)bestUltimateTargetNode;
                } else {
                    sameUltimateGoal = false;
                    sameUltimateNode = ultimateTargetNode == (AIPathNode)bestUltimateTargetNode;
                    ultimateTargetNode = (AIPathNode)bestUltimateTargetNode;
                    ultimateTarget = ultimateTargetNode.bestTarget(this);
                    if (ultimateTarget == null) {
                        ultimateTarget = ultimateTargetNode;
                    }
                    currentTarget = bestUltimateTargetNode;
                }
            } else {
                sameUltimateGoal = ultimateTarget == bestTarget;
                sameUltimateNode = ultimateTargetNode == bestTarget.myNode;
                ultimateTarget = bestTarget;
                currentTarget = bestTarget;
                ultimateTargetNode = bestTarget.myNode;
            }
        } else {
            onReconfigurePath();
        }
        if (ultimateTarget != null) {
            // An allied character is never kept as the goal; the node takes its place.
            if (ultimateTarget.type == "character" && ultimateTarget.GetComponent<MainChar>().allegiance == allegiance) {
                ultimateTarget = null;
            }
        }
        if (ultimateTarget == null) {
            ultimateTarget = ultimateTargetNode;
        }
        if (ultimateTarget != null) {
            // A goal sitting on a block marks that block as the block target.
            if (ultimateTarget.myblock) {
                destructibleBlockTarget = ultimateTarget.trans;
            }
        }
    }

    private float getDistanceFromPath(Transform thing) {
        return ((Vector2)(thing.position - myTrans.position)).sqrMagnitude;
    }

    private Vector2 closestPointOnLine(Vector2 vA, Vector2 vB, Vector2 vPoint) {
        var vVector1 = vPoint - vA;
        var lineDirection = (vB - vA).normalized;

        var d = Vector2.Distance(vA, vB);
        var t = Vector2.Dot(lineDirection, vVector1);

        // Check to see if it’s beyond the beginning of the line
        if (t <= 0)
            return vA;

        // Check to see if it’s beyond the end of the line
        if (t >= d)
            return vB;

        // Get the point along the line segment
        var vVector2 = lineDirection * t;
        return vA + vVector2;
    }

    /// <summary>
    /// Inside a bubble the AI logic still runs first, then the bubble is steered by the velocity
    /// direction. The bubble's z rotation is zeroed and the facing follows velocity. The goat and
    /// the powerup are mirrored only while a goat is carried.
    /// </summary>
    protected override void updateBubble()
    {
        AIupdate();
        Vector3 angles;
        Vector2 direction;
        float xN, yN;
        angles = myTrans.rotation.eulerAngles;
        angles.z = 0f;
        myTrans.rotation = Quaternion.Euler(angles);
        if (!stunned && canControl) {
            direction = new Vector2(vX, vY);
            xN = direction.normalized.x;
            yN = direction.normalized.y;

            if (xN != 0) {
                if (xN > 0) {
                    looksStraight = true;
                } else {
                    looksStraight = false;
                }
            }
            if (myGoat != null) {
                if (xN != 0) {
                    if (myGoat != null && myMultiplierShower == null) {
                        if (!isUI) {
                            if (FPI.sessionStats.currentMode != "Explosive Goat") {
                                if (xN > 0) {
                                    myGoat.transform.localScale = new Vector3(-1, 1, 1);
                                } else {
                                    myGoat.transform.localScale = new Vector3(1, 1, 1);
                                }
                            } else {
                                if (xN > 0) {
                                    ((Powerup)myGoat).goScale(new Vector3(-1, 1, 1));
                                } else {
                                    ((Powerup)myGoat).goScale(new Vector3(1, 1, 1));
                                }

                            }
                        }
                    }


                    if (myPowerup != null) {
                        if (xN > 0) {
                            myPowerup.goScale(new Vector3(-1, 1, 1));
                        } else {
                            myPowerup.goScale(new Vector3(1, 1, 1));
                        }
                    }
                }


            }
            // Bleeding scales the steering by 0.5 + 0.05 * bleedingAdvantage.
            if (bleeding) {
                xN *= (0.5f + bleedingAdvantage * 0.05f);
                yN *= (0.5f + bleedingAdvantage * 0.05f);
            }
            // About every 13..19 - 2 * difficulty ticks the bubble is kicked from inside with a
            // 10% cSpeed blend, and undashInBubble is queued with a count of 10. Between kicks,
            // unless a bubble dash is running, it gets a softer push with a slight 0.1 downward
            // bias.
            if (bubbleDashCooldown-- < 0) {
                bubbleDashCooldown = UnityEngine.Random.Range(13, 20) - difficulty * 2;
                pup.WaitToDo(undashInBubble, 10);
                xN = ((cSpeed * xN * 0.1f) + xN * 0.9f) * 0.65f;
                yN = ((cSpeed * yN * 0.1f) + yN * 0.9f) * 0.65f;
                myBubble.getKickedFromInside(xN, yN);
            } else if (!dashingInBubble) {
                
                xN = ((cSpeed * xN * 0.05f) + xN * 0.95f) * 0.65f;
                yN = ((cSpeed * yN * 0.05f) + yN * 0.95f) * 0.65f;
                yN -= 0.1f;
                myBubble.getPushed(xN, yN);
            }
        }
    }

    /// <summary>
    /// Duplicates are ignored, so each identifier is scored once per findNewTarget pass.
    /// </summary>
    internal static void addIdentifier(AIidentifier aIidentifier)
    {
        if (!targets.Contains(aIidentifier))
            targets.Add(aIidentifier);
    }

    /// <summary>
    /// Removing a target also tells every registered AI so none keeps working toward it.
    /// </summary>
    internal static void removeIdentifier(AIidentifier aIidentifier)
    {
        targets.Remove(aIidentifier);
        int i = ais.Count;
        while (i-- > 0) {
            ais[i].checkIfmyGoalIsVanished(aIidentifier);
        }
    }

    /// <summary>
    /// Only an AI whose goal vanished reacts: its step target is cleared, it replans on the next
    /// tick and any queued findShortcut is cancelled.
    /// </summary>
    private void checkIfmyGoalIsVanished(AIidentifier aIidentifier)
    {
        if (aIidentifier == ultimateTarget) {
            currentTarget = null;
            curEvaluateTargetInterval = 0;
            pup.CancelWaitToDo("findShortcut");
        }
    }
}
