/*
 * Drives one player character, whether human, AI, clone or menu figure, through menu screens, the
 * drop-in start, live play and the end-of-game exit. Event callbacks are registered with
 * GameMaster.caller, Master.caller or pup.Listen. Per-frame work runs as routines swapped in and
 * out of named pup.SetUpdate slots, chiefly "mainUpdate", so the active slot routine (update,
 * dashUpdate, updateBubble or ghostUpdate) decides how input and physics are handled. Delayed
 * steps go through keyed pup.WaitToDo calls that other methods cancel by key. Static fields hold
 * match-wide state shared by every instance: the goat and magnet holders, combo multiplier and
 * timer, start stagger and entry count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
    
public class MainChar : PlatformingEntity
{
    /// <summary>
    /// When true, update doubles vX and vY every frame before base.update runs, so the character
    /// moves at twice its computed speed.
    /// </summary>
    public bool onForeground = false;
    [NonSerialized]
    public float jumpTarget = -1000;
	/// <summary>
	/// Shared count of characters that finished the exit dash; isHiEnough raises "allEntered" once
	/// it reaches the GameRanker character count, and onFinishGame1 resets it.
	/// </summary>
	static public int numEntered = 0;
	/// <summary>
	/// Counts update frames; canPressNow jumps only if it is below 5.
	/// </summary>
	int lastPressedTime;
	bool canPress = true;
	public bool canControl = true;
	/// <summary>
	/// Used in AcquireGoat for AI goat carriers: adds difficulty * 0.7 to cSpeed and lengthens the
	/// slow-down tween by difficulty * 4 seconds.
	/// </summary>
	protected int difficulty = 3;

	/// <summary>
	/// Dash velocity per axis: dashBeginEffective multiplies each rounded axis component (-1, 0 or
	/// 1) by this, giving 19 or -19 on the dashing axis.
	/// </summary>
	float dashSpeed = 19;
	bool canDash = true;

	protected string currentAnim = "idle";
	bool invulnerable;
	bool touchingEnemy;
	public bool isDead;
	public bool  isInvincible;

	BlinkingFlashInvisible blink;
	public MultiPlayerInterface mp;

	/// <summary>
	/// Velocity applied during a dash. dashBeginUpdate sets it to 0.1 of the axis during wind-up,
	/// and dashBeginEffective sets the full dash value that dashUpdate copies into vX/vY each
	/// frame.
	/// </summary>
	float dashVX, dashVY;
	
	Vector3 startingPosition;


	/// <summary>
	/// Half the dash line sprite's world width, read once in start; dashLineUpdate divides the
	/// trail length by it to scale the line.
	/// </summary>
	float dashLineLenght;

	/// <summary>
	/// Static stagger for the drop-in: each onSet waits startDelay * 10 before dashing down, then
	/// increments it. The first character waits 0, the third 20.
	/// </summary>
	static public int startDelay = 0;

	/// <summary>
	/// dashUpdate skips its whole body while this equals 10, which dashBegin and dashBeginJeyser
	/// set and dashBeginEffective resets to 0 outside bubbles. interruptDash sets 20.
	/// </summary>
	protected int dashCooldown = 0;

	/// <summary>
	/// Set by onLand. While canDash is false it lets update re-enable dashing even in the air.
	/// </summary>
	bool lastDashFromGround = false;
	public bool stunned;
	int timeStun;
	
    bool _knock = false;
    /// <summary>
    /// The setter mirrors the flag into the static theKnockingOne. Setting false clears the static
    /// no matter which instance it currently names.
    /// </summary>
    public bool isTheOneKnocking
    {
        get
        {
            return _knock;
        }
        set
        {
            _knock = value;
            if (!value)
            {
                theKnockingOne = null;
            }
            else
            {
                theKnockingOne = this;
            }
        }

    }

	
	/// <summary>
	/// The fields below are per-instance state. Fields marked static are shared across all
	/// characters and reset in Awake.
	/// </summary>
	public bool alreadyFinishedPoints;



	bool canPlaceHere = false;

	/// <summary>
	/// Animation libraries indexed by colour minus one. Index 4 is the brown/sleeping look, and
	/// setAIDebrief offsets by 4 for AI players.
	/// </summary>
	public tk2dSpriteAnimation[] anims;
	public Color[] colors;
	
	public Color color;
	/// <summary>
	/// Assigned in start from the attached tk2dSpriteAnimator. Methods that play clips must not run
	/// before start.
	/// </summary>
	protected tk2dSpriteAnimator anim;
	protected Transform destructibleBlockTarget;
	bool inited = false;
	public int points;

    public int trapCurrency;

    bool hasLife = false;

    MainChar hitter;

    public int currentRanking;

	/// <summary>
	/// True only for the real goat carrier. myGoat can also hold a team goat, a token, a Powerup or
	/// the combo display.
	/// </summary>
	public bool hasTheGoat;
	public FollowingGoat followingGoat;
	
	/// <summary>
	/// Counts dashes toward the limit of 2 checked in dashControl and updateJoystick. It is reset
	/// on landing, on beginJump and in interruptDashOnHit.
	/// </summary>
	protected int numDashes;
	/// <summary>
	/// dashing covers the whole dash. dashing2 marks the wind-up between dashBegin and
	/// dashBeginEffective, during which wall and ceiling contacts only nudge the character instead
	/// of ending the dash.
	/// </summary>
	public bool dashing;
    protected bool realEasy = false;
	public bool dashing2;
	float vYWhenDashingStart;
	float vXWhenDashingStart;

    /// <summary>
    /// The static magnet holder, set by startEffect("Magnet") and cleared by stopEffect. GetCoin
    /// uses it for stats and skill weighting.
    /// </summary>
    public static MainChar theOneWithTheMagnet;
    /// <summary>
    /// Static flag set when a character holding the goat is bombed. finishBomb re-acquires the
    /// goat, and the curSize setter treats a bubbled carrier as unbubbled while it is set.
    /// </summary>
    static bool goatLost = false;

    public Transform myAura;
    
	/// <summary>
	/// Points awarded on picking up the goat, computed in AcquireGoat from ranking.
	/// </summary>
	int goatPoints = 0;
	/// <summary>
	/// goatUpdate ticks down from 30 and awards goat points when the post-decremented check reaches
	/// 0, which is once every 31 calls.
	/// </summary>
	int goatCountDown = 0;

	public FollowingGoat myGoat;
	public FollowingGoat myGoat2;
	public Powerup myPowerup;
	
	/// <summary>
	/// Bonus added to each goat tick while the carrier is ranked first; it grows by 0.5 per tick
	/// and is reset whenever the ranking level is not 1.
	/// </summary>
	float incrementPtsOverTime = 0;

    public tk2dFontData[] fonts;
    public tk2dFontData myFont;

	public float goatSpeed;
	protected float normalSpeed;
	Vector3 origSize;

	/// <summary>
	/// Running total of goat points earned during the current carry. loseTheGoat throws half of it
	/// out as coins, then clears it.
	/// </summary>
	int goatPoints2 = 0;

	/// <summary>
	/// Redash window. dashUpdate sets it to 8 when X is freshly pressed without changing direction,
	/// updateJoystick counts it down, and interruptDashOnHit redashes if it is still above 1.
	/// </summary>
	int joystickCheck = 0;
    public tk2dFontData whiteFont;

    public tk2dSprite myDashLine;
	public tk2dSprite[] dashLines;

    /// <summary>
    /// Countdown for the decorative bubble particles in the underwater level; it restarts at a
    /// random 60–149.
    /// </summary>
    int spawnBubbleTimer = 120;
   

	/// <summary>
	/// Full value of the combo timer; receiveTarget refills timer to it, and comboUpdate caps and
	/// displays timer as a fraction of it.
	/// </summary>
	public int maxTimer = 100;

    bool thieving;

    bool magnetized;
    float rotSpeed = 0;
    bool inAura;
    bool x2;
    bool inBomb;
    
    protected bool isUI;

    /// <summary>
    /// Team id. start sets it to mpmyPlayer, except in "Team Goat" where FPI.charTeams decides.
    /// Attacks, bombs and shields are ignored between equal allegiances.
    /// </summary>
    public int allegiance = 1;

    /// <summary>
    /// Colour and bound player index, looked up from FPI.sessionStats.playerBind. It can differ
    /// from mp.myPlayer and selects colours, fonts and UIToto entries.
    /// </summary>
    public int mpmyPlayer = 1;

    /// <summary>
    /// Last strong (magnitude above 0.75) dash direction that getDashAxis falls back to when the
    /// stick is only slightly tilted.
    /// </summary>
    Vector2 lastDir = new Vector2();

    /// <summary>
    /// While bleeding, walk speed, dash speed, bubble movement and dash line length are scaled
    /// down; bleedingAdvantage, copied from calculateAdvantage, softens the penalty.
    /// </summary>
    protected bool bleeding;
    protected float bleedingAdvantage;
    /// <summary>
    /// Fractional points owed while inside a thieving aura; weakCollision pays them out as coins in
    /// chunks of coinTarget.
    /// </summary>
    public float lost = 0;

    /// <summary>
    /// The static current goat carrier; AI interest values and colour effects read it.
    /// </summary>
    public static MainChar theOneWithTheGoat;
    
    public float numPowerUpsThisGame;
    private bool uiToto = false;

	float diff;

	protected Vector2 dashAxis;
    protected Vector2 dashDirTo;

    /// <summary>
    /// Mean mySkillz over PointsOrb.chars, used by calculateAdvantage when no opponent is given. An
    /// empty array divides 0 by 0 and yields NaN.
    /// </summary>
    private static float avgSkillz
    {
        get
        {
            float counter = 0;
            MainChar[] cs = PointsOrb.chars;
            int i = cs.Length;
            while (i-- > 0)
            {
                counter += cs[i].mySkillz;
            }
            counter /= cs.Length;
            return counter;
        }
    }

    public override float cSpeed
    {
        get
        {
            return base.cSpeed;
        }
        set
        {
            if (superToto)
            {
                value = 10;
            }
            base.cSpeed = value;
        }
    }

    /// <summary>
    /// Static combo multiplier for the "Collector" flow; it is added to each coin's value in
    /// GetCoin and is reset by Awake and endCombo.
    /// </summary>
    static int multiplier = 0;
    
    /// <summary>
    /// Static combo timer; getPoints adds 40, receiveTarget refills it, and comboUpdate drains it.
    /// </summary>
    static float timer = 0;
    protected MultiplierShower myMultiplierShower;
    
    public Transform topOfHead;

    bool touchingCollider;

    int slashDashCooldown;
    tk2dSprite spr;
    bool slashInvincible;

    int coinCooldown;
    

    public static MainChar curser = null;
    public bool isBubbling = false;
    bool burned = false;
    float lSpdX = 0;
    float llspdX = 0;

    bool tryingToJump;

    public TrappingBubble myBubble;
    bool inverted = false;


    bool gravityInverted = false;

    private bool wasJumping;
    protected bool wasDashing;

    /// <summary>
    /// Highest mySkillz seen at game end across characters; onFinishGame1 divides by it to scale
    /// stored skill.
    /// </summary>
    static public float topPlayerSkillzPts = 0;
    bool cancelJump;

    /// <summary>
    /// Set by bounceOff so the next onLand, onWall or onCeiling callback returns immediately
    /// instead of ending a dash or landing.
    /// </summary>
    bool overrideOnLand;

    float originZ;
    public bool dashingThrough = false;
    bool dashInBubbleCooldown = false;
    public int stolenPoints = 0;

    public float mySkillz;

    /// <summary>
    /// Coin tiers still to be thrown by the timed distribution; items are removed at random as
    /// coins spawn.
    /// </summary>
    List<int> pointsLostList;

    /// <summary>
    /// Coins per frame for the timed distribution (coin count / time); numToDistributeToDate
    /// accumulates it and only whole coins are spawned.
    /// </summary>
    float numCoinsToDistributePerFrame;

    float numToDistributeToDate;

    public bool bombed;
    bool frozen;
    public bool superToto;

    float _curSize;
    /// <summary>
    /// Collider size and centre used while superToto is on and not carrying the goat. Awake fills
    /// them from the original collider with fixed overrides.
    /// </summary>
    private Vector3 bigSize;
    private Vector3 origColPos;
    private Vector3 bigColPos;
    /// <summary>
    /// Base scale for superToto; the curSize setter and dashLineUpdate add bonusAdvantage * 0.15 to
    /// it.
    /// </summary>
    float superTotoSize = 2;

    public Seeker seeker;
    public string lastPower;

    public float bonusAdvantage;

    /// <summary>
    /// Jump speed captured in Awake; the curSize setter restores it before the superToto branch may
    /// raise it by 25 percent.
    /// </summary>
    float origJump;

    public float luck;
    protected static List<Transform> activeUIChars = new List<Transform>();

    public static bool someoneHasInverseMagnet = false;

    public bool inverseMagnet = false;
    public Transform publicTrans;

    /// <summary>
    /// Coin pickup sphere; unstun pushes its centre far along z for one delay after a bomb so coins
    /// are not picked up instantly.
    /// </summary>
    SphereCollider collectorCol;

    public bool beginning = false;

    protected bool isBundled;

    MainChar ptsLostTarget;

    /// <summary>
    /// Offset applied inside the bubble after a kick; LateUpdate adds it to the local position and
    /// shrinks it by 5 percent per frame.
    /// </summary>
    Vector3 diffPosInBubble = new Vector3(0, 0, 0);

    Flasher flasher;
    bool activeAura;

    bool hitByCross;
    private bool explodingCross;
    /// <summary>
    /// Head offset from the latest animation event, reused by setPosOnRotation when the body
    /// rotates.
    /// </summary>
    private Vector3 currentSupposedPos;
    private bool auraWasActive;
    private Transform auraTeeth;

    public AIPathNode ider;
	public MainChar isCloneOf = null;
	protected List<MainChar> myClones;
	protected List<MainCharAI> myClonesAI;
	public PlayerStats myStats;

    bool justLostTheGoat;
    protected bool dashingInBubble = false;

    protected bool finalDash;
    string currentSprite;

	public Vector3 epicenter;
    float origAirFrict;

    public Transform myDrill;
    protected bool wasDrilling;

    public int stolenPointsBat = 0;

    public FollowingEgg lastEggToFollow;
    
    public int allOrder;
    public int numEggs;

    private Flasher avatarFlasher;
    private bool nearEnd;
    public int allegianceScore;
    /// <summary>
    /// Original sphere collider centre, restored after moveColliderBack shifts it.
    /// </summary>
    Vector3 sphereColliderCenter;
    protected SphereCollider sphereCol;

    bool crossing = false;

    /// <summary>
    /// When set before the drop-in, onSet2 lands the character straight into this bubble instead of
    /// waiting to reach the floor.
    /// </summary>
    public TrappingBubble bubbleWhenLand = null;
    public bool isAI = false;
    public static MainChar theKnockingOne;
    public static int numBombs = 0;

    public static bool lastBomb = false;
    public bool looksRightInBeginningUI;

    public bool isGhost;
    public bool isDebrief;

    /// <summary>
    /// UI-only followers beyond the first two token slots, updated in LateUpdate.
    /// </summary>
    List<FollowingGoat> myOtherGoats = new List<FollowingGoat>();

    [NonSerialized]
    public CharSelectRoom myRoom;
    public bool charSelectScreen;
    public int selectedChar;
    PlayerPointer playerPointer;
    bool sleeping = false;

    protected bool isPowerGhost;
    protected bool dashingThroughFront;
    protected bool dashingGeyser;
    public static bool lavaLevelBegin = false;

    private Collider gateCollider;
    int coinTarget = 10;
    FollowingEffect myMiniRays;

    /// <summary>
    /// Static sums of the human players' stats at game end; onFinishGame1 gives AI players their
    /// average.
    /// </summary>
    static float averageStatHyperactive;
    static float averageStatOnGround;
    static float averageStatDashing;

    bool aiDebrief;
    /// <summary>
    /// Floor height for the drop-in: start lifted the character by 1000, so y - 1000 is roughly the
    /// spawn height.
    /// </summary>
    float targetHeight;


    public MainChar()
    {
        
    }

    /// <summary>
    /// Caches components and colliders and resets shared static state. It then subscribes either to
    /// the play-mode ready/set/go sequence or, for menu figures, to the UI transition and stance
    /// events.
    /// </summary>
    protected virtual void Awake()
    {
        // Static flags are cleared here, so the last Awake among the characters wins; match-wide
        // counters start fresh when a scene loads.
        theKnockingOne = null;
        if (transform.FindChild("Sphere"))
        {
            sphereCol = (SphereCollider)transform.FindChild("Sphere").collider;
        }
        if (sphereCol)
        {
            sphereColliderCenter = sphereCol.center;
            sphereCol.enabled = false;
        }
        
        ider = GetComponent<AIPathNode>();
        averageStatHyperactive = 0;
        averageStatOnGround = 0;
        averageStatDashing = 0;
        numBombs = 0;
        multiplier = 0;
        flasher = GetComponent<Flasher>();

        pup = GetComponent<Puppet>();
        // Any puppet state other than Play marks this as a menu figure, which skips registration
        // with rankers and uses Master.caller UI events.
        isUI = pup.activeState != ActiveState.Play;
        publicTrans = transform;
        origJump = jumpSpeed;
        uiToto = (GetComponent<UIToto>() != null);

        if (!isUI)
        {
            if (ider != null)
            {
                ider.propagateMe = true;
                ider.interestWithGoat = -300;
            }

            GameMaster.caller.Listen("ready", onInit);

            GameMaster.caller.Listen("set", onSet);

            GameMaster.caller.Listen("go", onGo);
        }
        else
        {
            // Menu figures return to this local position each time onInitUI runs.
            startingPosition = transform.localPosition;

            Master.caller.Listen("transitBeginEnter", onInitUIIfActive);

            Master.caller.Listen("showTotosTokens", OnShowTokens);

            Master.caller.Listen("finishStance", onFinishStance);

            Master.caller.Listen("winStance", onWinStance);

            Master.caller.Listen("loseStance", onLoseStance);
        }

        mp = GetComponent<MultiPlayerInterface>();


        gateCollider = getCollider("goatCollider");
        if (gateCollider != null)
        {
            gateCollider.enabled = false;
        }
        getCollider("attackCollision").enabled = false;
        // The original box collider size and centre are saved so dashes, super size and
        // dash-through can alter the collider and later restore it exactly.
        origSize = ((BoxCollider)collider).size;
        origColPos = ((BoxCollider)collider).center;
        bigSize = new Vector3(15, 25, origSize.z);
        bigColPos = origColPos;
        bigColPos.y = -5.5f;

        // Captured after the cSpeed setter has run; loseTheGoat and stopEffect restore the walk
        // speed to this value.
        normalSpeed = cSpeed;

        spr = GetComponent<tk2dSprite>();
        _curSize = 1;
        numPowerUpsThisGame = 1;
        lastBomb = false;
    }

    /// <summary>
    /// Plays the lose clip after a random delay of 20–39, then loops "loseloop" through looplose.
    /// The currentAnim check stops repeated events from restarting the stance.
    /// </summary>
    private void onLoseStance()
    {
        if (aiDebrief)
        {
            return;
        }
        if (currentAnim != "lose" && gameObject.activeInHierarchy)
        {
            currentAnim = "lose";
            pup.WaitToDo(() =>
            {
                anim.AnimationCompleted = looplose;
                anim.Play("lose");
            }, UnityEngine.Random.Range(20, 40));
        }
    }

    /// <summary>
    /// Same pattern as onLoseStance with a shorter random delay of 1–19 and the win loop.
    /// </summary>
    private void onWinStance()
    {
        if (aiDebrief)
        {
            return;
        }
        if (currentAnim != "win" && gameObject.activeInHierarchy)
        {
            currentAnim = "win";
            pup.WaitToDo(() =>
            {
                anim.AnimationCompleted = loopwin;
                anim.Play("win");
            }, UnityEngine.Random.Range(1, 20));
        }
    }

    /// <summary>
    /// Looks up this controller's slot in playerBind; if it is absent (-1) or has not won, the lose
    /// stance is played only when FPI.last is set, after a delay of 90.
    /// </summary>
    private void onFinishStance(string index)
    {
        if (aiDebrief)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        int playerIndex = Array.IndexOf(FPI.sessionStats.playerBind, mp.myPlayer);
        if (playerIndex > -1 && FPI.sessionStats.playerStats[playerIndex].hasWon)
        {
            onWinStance();
        }
        else
        {
            if (FPI.last)
            {
                pup.WaitToDo(onLoseStance, 90);
            }
        }

    }

    /// <summary>
    /// The completion callback is cleared before looping so the loop clip does not retrigger
    /// itself.
    /// </summary>
    private void looplose(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        anim.AnimationCompleted = null;
        anim.Play("loseloop");
    }

    private void loopwin(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        anim.AnimationCompleted = null;
        anim.Play("winloop");
    }

    /// <summary>
    /// Activates the object temporarily to test whether its parents are active. It initialises only
    /// if they are, and otherwise restores the previous inactive state.
    /// </summary>
    private void onInitUIIfActive()
    {
        bool activeValue = gameObject.activeSelf;
        gameObject.SetActive(true);
        if (gameObject.activeInHierarchy)
        {
            onInitUI();
            mpmyPlayer = FPI.sessionStats.playerBind[mp.myPlayer - 1];
            if (!isDebrief)
            {
                changeColor(mpmyPlayer, true);
            }
            if (looksRightInBeginningUI)
            {
                looksStraight = false;
            }
        }
        else
        {
            if (!activeValue)
            {
                gameObject.SetActive(false);
            }
        }
        // On the character select screen, slots without a human player get colour 0, which
        // changeColor maps to brown (5). They show the sleeping library and start the breathing
        // tween.
        if (charSelectScreen && (!FPI.players.Contains(mp.myPlayer) || FPI.sessionStats.computerBinds.Contains(mp.myPlayer)))
        {
            mpmyPlayer = 0;
            sleeping = true;
            changeColor(mpmyPlayer, true);
            anim.Library = anims[4];

            pup.WaitToDo(() => anim.Play("sleep"), 10, null, 0, false);

            sleepingBreathIn();
        }
        else
        {
            sleeping = false;
        }


    }


    /// <summary>
    /// Breathing loop: each half tween starts the other on completion. Both share the tween id
    /// "sleeping" + player so unsleep can kill whichever is running.
    /// </summary>
    private void sleepingBreathIn()
    {
        pup.Tween(transform, 1.15f, new TweenParms().Prop("localScale", new Vector3(1.05f, 0.9f, 1)).Ease(EaseType.EaseInOutQuad).OnComplete(sleepingBreathOut), "sleeping" + mp.myPlayer);
    }

    private void sleepingBreathOut()
    {
        pup.Tween(transform, 1.15f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInOutQuad).OnComplete(sleepingBreathIn), "sleeping" + mp.myPlayer);
    }

    public void setColor0(int newColor)
    {
        mpmyPlayer = newColor;
        changeColor(mpmyPlayer, true);
    }

    /// <summary>
    /// Re-reads the bound player for this controller slot. isSwapping skips the pop-and-flash tween
    /// in changeColor.
    /// </summary>
    public void setColor(bool isSwapping = false)
    {
        mpmyPlayer = FPI.sessionStats.playerBind[mp.myPlayer - 1];
        changeColor(mpmyPlayer, true, isSwapping);
    }

    /// <summary>
    /// index is zero-based while computerBinds holds one-based slots, hence index + 1. AI entries
    /// use the library offset by 4.
    /// </summary>
    public void setAIDebrief(int player, int index)
    {
        aiDebrief = FPI.sessionStats.computerBinds.Contains(index + 1);
        if (aiDebrief)
        {
            anim.Library = anims[player + 4];
        }
        else
        {
            anim.Library = anims[player];
        }
    }

    /// <summary>
    /// Animation frame events carry the head offset in eventInt/eventFloat. The offset is rotated
    /// by the inverse of the body's z rotation so topOfHead stays directly above the body in world
    /// space. Drill dashes skip that correction so followers turn with the body. Inverted gravity
    /// uses a fixed offset below the body.
    /// </summary>
    private void onTriggerAnim(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip clip, int arg3)
    {
        
        if (topOfHead == null)
        {
            return;
        }

        tk2dSpriteAnimationFrame f = clip.frames[arg3];

        if (gravityInverted)
        {
            currentSupposedPos = new Vector3(0, -20);
        }
        else
        {
            currentSupposedPos = new Vector3(f.eventInt, f.eventFloat);
        }

        if (myDrill != null && !hasTheGoat && dashing)
        {
            topOfHead.localPosition = currentSupposedPos;
        }
        else
        {
            topOfHead.localPosition = Quaternion.Euler(-new Vector3(0, 0, myTrans.localRotation.eulerAngles.z)) * currentSupposedPos;
        }
    }

    /// <summary>
    /// Re-applies the stored head offset after the body rotates. With a drill and no goat it leaves
    /// topOfHead as last placed.
    /// </summary>
    void setPosOnRotation()
    {

        if (gravityInverted)
        {
            currentSupposedPos = new Vector3(0, -20);
        }
        if (myDrill == null || hasTheGoat)
        {
            topOfHead.localPosition = Quaternion.Euler(-new Vector3(0, 0, myTrans.localRotation.eulerAngles.z))
                * currentSupposedPos;
        }
    }

    /// <summary>
    /// First step of the drop-in: collisions off, pushed 300 back in z, facing chosen by which half
    /// of the 40–1240 clamp range the character starts in. onSet2 is scheduled with the shared
    /// stagger.
    /// </summary>
    void onSet()
    {
        collider.enabled = false;
        beginning = true;

        pup.WaitToDo(onSet2, startDelay * 10, null, 0, false);
        startDelay++;

        myTrans.Translate(new Vector3(0, 0, -300));

        looksStraight = transform.position.x <= 640;

        // start lifted the character by 1000, so this marks the floor it must fall back to.
        targetHeight = transform.position.y - 1000;
    }

    /// <summary>
    /// Starts the downward dash without changing x (-1000 is the "keep position" sentinel in
    /// DashFromAxis), then either lands into a preset bubble after 42 or polls for the floor.
    /// </summary>
    private void onSet2()
    {
        DashDown(-1000);
        if (bubbleWhenLand != null)
        {
            pup.WaitToDo(landOnBubble, 42);
        }
        else
        {
            pup.SetUpdate(checkIfGoodHeight, "startingHeight");
        }
    }

    /// <summary>
    /// for the starting point, to see if he's touching the floor
    /// </summary>
    void checkIfGoodHeight()
    {
        if (transform.position.y <= targetHeight + 80)
        {
            collider.enabled = true;
            myTrans.Translate(new Vector3(0, 0, 300), transform.parent);
            pup.SetUpdate(null, "startingHeight");
        }
    }

    void landOnBubble()
    {
        collider.enabled = true;
        myTrans.Translate(new Vector3(0, 0, 300), transform.parent);
        getTrapped(bubbleWhenLand);
    }

    /// <summary>
    /// Final start signal: fetches the flasher of the team leader's avatar (outside "Collector"),
    /// stops listening for set/go, and gives control. Clones keep the air friction copied from the
    /// original in CloneOf.
    /// </summary>
    protected virtual void onGo()
    {
        if (FPI.sessionStats.currentMode != "Collector")
        {
            avatarFlasher = GameRanker.instance.getAvatar(GameRanker.instance.allegianceMaster(allegiance)).GetComponent<Flasher>();
        }

        GameRanker.begun = true;
        GameMaster.caller.CancelListen("set", onSet);
        GameMaster.caller.CancelListen("go", onGo);
        if (isCloneOf == null)
        {
            origAirFrict = airFrict;
        }
        canControl = true;
        beginning = false;
    }

    /// <summary>
    /// Runs after a menu exit transition: re-arms the enter listener that onHideUI0 cancelled,
    /// clears followers and pointer, and returns the object to the pool.
    /// </summary>
    public void onHideUI()
    {
        Master.caller.Listen("transitBeginEnter", onInitUIIfActive);
        myOtherGoats = new List<FollowingGoat>();

        Master.caller.CancelListen("transitEndExit", onHideUI);
        onGround = false;
        hideDashLine();
        pup.Pool();
        if(myGoat != null)
        {
            if (myGoat.GetComponent<TeamSelecter>())
            {
                myGoat.GetComponent<TeamSelecter>().disappear();
            }
            myGoat = null;
            myGoat2 = null;
        }
        hidePlayerPointer();
    }

    public void onHideUI00()
    {
        onGround = false;
        hideDashLine();
        pup.Pool();
    }

    /// <summary>
    /// Start of a menu exit: swaps listeners so onHideUI runs when the transition ends, freezes the
    /// figure in place, and drops it from the active menu figure list.
    /// </summary>
    private void onHideUI0()
    {
        Master.caller.CancelListen("transitBeginExit", onHideUI0);
        Master.caller.CancelListen("transitBeginEnter", onInitUIIfActive);

        Master.caller.Listen("transitEndExit", onHideUI);
        cancelMoveWithPlatform = true;
        canControl = false;
        if (dashing)
        {
            cancelDash();
        }
        if (onGround && !sleeping)
        {
            currentAnim = "idle";
            anim.Play("idle");
        }
        if(myGoat != null)
        {
            if (myGoat.GetComponent<TeamSelecter>() != null)
            {
                myGoat.GetComponent<TeamSelecter>().stop();
            }
        }
        if(activeUIChars.Contains(transform) && !isAI)
        {
            activeUIChars.Remove(transform);
        }
    }

    /// <summary>
    /// A selection figure is shown only when its controller slot is playing and its AI flag matches
    /// whether that slot is computer-bound.
    /// </summary>
    void onInitUI0()
    {
        if (FPI.players.Contains(mp.myPlayer) && FPI.sessionStats.computerBinds.Contains(mp.myPlayer) == isAI)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Resets a menu figure to its start position and a clean physics state, puts update in
    /// "mainUpdate", and keeps input off until "ActivateTotos". It also hooks team selection when
    /// shown on the mode-select page.
    /// </summary>
    private void onInitUI()
    {
        
        if (transform.parent.name == "selEnv")
        {
            onInitUI0();
        }
        if (UI.getParent(gameObject).name == "sc_modeSelect")
        {
            Master.caller.Listen("Set Teams", onSetTeams);
            if (FPI.sessionStats.currentMode == "Team Goat")
            {
                onBeginTeamSelect();
            }
        }
        
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        Master.caller.Listen("ActivateTotos", onActivateTotosUI);
        cancelMoveWithPlatform = true;

        transform.localPosition = startingPosition;

        gameObject.SetActive(true);


        pup.similiInit();
        rigidbody.velocity = Vector3.zero;
        physicsAffected = true;
        
        stunned = dashing = onGround = false;
        pup.SetUpdate(update, "mainUpdate", 0, false);
        vX = vY = 0;
        resetUI(false);

        Vector3 rot = transform.rotation.eulerAngles;
        rot.z = 0;
        transform.rotation = Quaternion.Euler(rot);

        canControl = false;

        if (!activeUIChars.Contains(transform) && !isAI)
        {
            activeUIChars.Add(transform);
        }
    }
    
    /// <summary>
    /// Stacks this player's tokens: each new token follows the "top" child of the previous one,
    /// starting from topOfHead, and is placed 0.1 behind it in z.
    /// </summary>
    private void OnShowTokens()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        List<string> tokens = UIToto.points[mp.myPlayer - 1];
        int i = -1;
        Transform parent = topOfHead;
        while (++i < tokens.Count)
        {
            GameObject go = Pooled.instantiate("tokenInLevelSelect");
            go.GetComponent<FollowingToken>().beginFollow2(parent, tokens[i], i, this);
            parent = go.transform.FindChild("top");
            go.transform.position = parent.position + new Vector3(0, 0, 0.1f);
        }

    }

    /// <summary>
    /// Enables control once and arms the exit listener; the subscription is cancelled so repeated
    /// activations do nothing.
    /// </summary>
    protected virtual void onActivateTotosUI()
    {
        cancelMoveWithPlatform = false;
        Master.caller.CancelListen("ActivateTotos", onActivateTotosUI);
        canControl = true;
        
        Master.caller.Listen("transitBeginExit", onHideUI0);
    }

    void unBleed()
    {
        bleeding = false;
        bleedingAdvantage = 0;
    }

    void onBleed()
    {
        bleeding = true;
        lost = 0;
    }

    /// <summary>
    /// Both Start and the "ready" event lead to start(); the inited flag makes whichever arrives
    /// second a no-op.
    /// </summary>
    protected virtual void Start()
    {
        start();
    }

    void onInit()
    {
        GameMaster.caller.CancelListen("ready", onInit);
        PuppetMaster.WaitToDo(start, 0);
    }
    /// <summary>
    /// One-time setup. It registers the character with GameRanker or TargetChallengeMode depending
    /// on mode, AI flag and clone status; clones never register. It then wires effect listeners and
    /// the animator, picks colour assets, builds the dash line and topOfHead, and lifts live
    /// characters 1000 up to await the drop-in.
    /// </summary>
    public void start()
    {
		if (!inited)
		{
			inited = true;

            allegiance = mpmyPlayer;

			if(!isUI)
			{
				if (!isAI)
				{
					if (isCloneOf == null)
					{
						if (FPI.sessionStats == null)
						{
                            GameRanker.instance.receivePlayer(this);
						}
						else if (FPI.sessionStats.currentMode != "Collector")
						{
                            if(FPI.sessionStats.currentMode == "Team Goat")
                            {
                                allegiance = FPI.charTeams[mp.myPlayer];
                            }
                            GameRanker.instance.receivePlayer(this);
						}
						else
						{
							TargetChallengeMode.instance.receivePlayer(this);
							pup.Listen("coordinateTargets", onCoordinateTarget);
						}
					}
					else
					{
                        // Clones are hidden from the pathing propagation and given a milder goat
                        // interest than originals.
                        ider.propagateMe = false;
                        ider.interestWithGoat = -50;

                        if (FPI.sessionStats.currentMode == "Team Goat")
                        {
                            allegiance = FPI.charTeams[mp.myPlayer];
                        }
					}
				}
				else
				{
					if (isCloneOf == null)
					{
						if (FPI.sessionStats == null)
						{
                            GameRanker.instance.receivePlayer(this);
						}
                        else if (FPI.sessionStats.currentMode == "Team Goat")
                        {
                            allegiance = FPI.charTeams[mp.myPlayer];
                            GameRanker.instance.receivePlayer(this);
                        }
						else if (FPI.sessionStats.currentMode == "Collector")
						{
							TargetChallengeMode.instance.receivePlayer(this);
							pup.Listen("coordinateTargets", onCoordinateTarget);
						}
						else
						{
                            GameRanker.instance.receivePlayer(this);
						}
					} 
				}
			}
            else
            {
                // Menu listeners are added with a delay of 1, presumably outside the current event
                // dispatch; this ordering is kept as is.
                if (!uiToto)
                {
                    if(UI.getParent(gameObject) == UI.getPage("sc_modeSelect"))
                    {
                        PuppetMaster.WaitToDo(() =>
                        {
                            Master.caller.Listen("Set Teams", onSetTeams);
                        }, 1);
                        PuppetMaster.WaitToDo(() =>
                        {
                            Master.caller.Listen("beginTeamSelect", onBeginTeamSelect);
                        }, 1);
                        PuppetMaster.WaitToDo(() =>
                        {
                            Master.caller.Listen("endTeamSelect", onEndTeamSelect);
                        }, 1);
                    }
                }
            }

			inited = true;
			colIdentity = "mainChar";

           
            canControl = true;

			
			
			blink = GetComponent<BlinkingFlashInvisible>();

			getStats();

			init();

            if (isCloneOf == null && !isUI)
            {
                GameMaster.caller.Listen("finishGame", onFinishGame);
            }
            
            pup.Listen("AllTheSameColor", onAllTheSameColor);
            pup.Listen("AllTheSameColorEnd", cancelOnAllTheSameColor);
            pup.Listen("invertAll", onInvertAll);

            pup.Listen("invertAllEnd", cancelOnInvertAll);
			pup.Listen("invertGravity", invertGravity);
            pup.Listen("invertGravityEnd", unInvertGravity);
            pup.Listen("hideGoat", hideGoat);

            pup.Listen("crossExplosion", onCrossExplosion);
			
			anim = GetComponent<tk2dSpriteAnimator>();
			anim.AnimationEventTriggered = onTriggerAnim;
            // Human characters take assets by controller slot (mp.myPlayer - 1); AI characters
            // always start from index 0 until changeColor swaps them.
            if (!isAI)
            {
                anim.Library = anims[mp.myPlayer - 1];
                myFont = fonts[mp.myPlayer - 1];
                color = colors[mp.myPlayer - 1];
                myDashLine = Instantiate(dashLines[mp.myPlayer - 1]) as tk2dSprite;
            }
            else
            {
                anim.Library = anims[0];
                myFont = fonts[0];
                
                color = colors[0];
                myDashLine = Instantiate(dashLines[0]) as tk2dSprite;
            }
            // The dash line starts black and hidden; changeColor later picks its coloured sprite.
            myDashLine.color = new Color(0, 0, 0, 1);
			myDashLine.renderer.enabled = false;
            if (!isUI)
            {
                changeColor(mpmyPlayer, true);
                ider.myChar = this;
            }
            else
            {
                myDashLine.gameObject.layer = gameObject.layer;
                
                // Menu dash lines persist across scene loads together with the menu figure, which
                // is pooled rather than destroyed.
                DontDestroyOnLoad(myDashLine.gameObject);
            }
		
        	dashLineLenght = myDashLine.renderer.bounds.extents.x;

            if (pup.activeState != ActiveState.Play)
            {
                PuppetMaster.WaitToDo(onHideUI00, 0);
            }

            Vector3 t = transform.position;
            originZ = t.z;

            

            // Per-session stats are read after a delay of 2; myStats stays null until then, which
            // is why LateUpdate and update guard against null.
            pup.WaitToDo(() =>
            {
                luck = FPI.sessionStats.playerLuck[mp.myPlayer - 1];
                mySkillz = FPI.sessionStats.playerSkill[mp.myPlayer - 1];
                myStats = FPI.sessionStats.playerStats[mp.myPlayer - 1];
                myStats.character = this;
            }, 2);

            collectorCol = (myTrans.FindChild("collectorCollision")).GetComponent<SphereCollider>();

            // Live characters stay without control and without physics until the set/go sequence;
            // menu figures get control from onActivateTotosUI.
            canControl = false;
            if (!isUI)
            {
                myTrans.Translate(new Vector3(0, 1000, 0));
                beginning = true;
            }
            physicsAffected = false;

            // topOfHead is created here, so onTriggerAnim returns early until start has run.
            topOfHead = new GameObject().transform;
            topOfHead.name = "topOfHead";
            topOfHead.parent = myTrans;
            topOfHead.localPosition = default(Vector2);
		}
    }

    /// <summary>
    /// Team-select end: removes this figure's selector when the figure is active and its AI flag
    /// matches the slot binding.
    /// </summary>
    void onEndTeamSelect()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (FPI.sessionStats.computerBinds.Contains(mp.myPlayer) != isAI)
        {
            return;
        }
        if (myGoat != null)
        {
            myGoat.disappear();
            myGoat = null;
        }
    }
    /// <summary>
    /// Team-select start: creates a pooled selector just in front of the figure if none exists and
    /// binds it to this character.
    /// </summary>
    void onBeginTeamSelect()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (FPI.sessionStats.computerBinds.Contains(mp.myPlayer) != isAI)
        {
            return;
        }
        if (myGoat == null)
        {
            myGoat = Pooled.instantiate("teamSelecter").GetComponent<FollowingGoat>();
            
            myGoat.transform.position = myTrans.position + new Vector3(0, 0, 0.1f);
        }
        myGoat.GetComponent<TeamSelecter>().setChar(this);
    }

    /// <summary>
    /// Assigns the team from which half of the screen the figure stands in (x above 640 gives team
    /// 1, otherwise 0). Inactive figures are marked -1.
    /// </summary>
    private void onSetTeams()
    {
        if (FPI.sessionStats.computerBinds.Contains(mp.myPlayer) != isAI)
        {
            return;
        }
        Debug.Log("on Set Teams");

        if (gameObject.activeSelf)
        {
            int isRight = transform.position.x > 640 ? 1 : 0;
            

            FPI.charTeams[mp.myPlayer] = isRight;

            Debug.Log(mpmyPlayer + " is " + isRight);
        }
        else
        {
            FPI.charTeams[mp.myPlayer] = - 1;
        }
    }
    
    /// <summary>
    /// Freezes the character for the cross explosion. All delayed actions and updates are
    /// suspended, then the coin distribution ("distCoin*") and "heavyStun" timers are resumed so
    /// losses and stuns keep running. Everything resumes after 80.
    /// </summary>
    private void onCrossExplosion()
    {
        crossing = true;

        pup.SuspendWaitToDo();
        pup.SuspendUpdate();
        vX = vY = 0;
        rigidbody.velocity = new Vector3();
        pup.WaitToDo(resumeOnCrossExplosion, 80);
        pup.ResumeWaitToDo("distCoin1");
        pup.ResumeWaitToDo("distCoin2");
        pup.ResumeUpdate("distCoin");
        pup.ResumeWaitToDo("heavyStun");
    }

    /// <summary>
    /// Unfreezes after the cross explosion. Physics stays off if still stunned, and a pending bomb
    /// effect is finished here.
    /// </summary>
    private void resumeOnCrossExplosion()
    {
        crossing = false;
        pup.ResumeWaitToDo();
        pup.ResumeUpdate();
        explodingCross = false;
        onGround = false;
        if (!stunned)
        {
            physicsAffected = true;
        }
        if (inBomb)
        {
            finishBomb();
        }
    }

    /// <summary>
    /// Removes the goat from play entirely, including the static carrier reference.
    /// </summary>
    void hideGoat()
    {
        if (myGoat)
        {
            myGoat.disappear();
            loseTheGoat();
            

            theOneWithTheGoat = null;
        }
    }

    void cancelOnInvertAll()
    {
        inverted = false;
    }

    void onInvertAll()
    {
        inverted = true;
    }
    
    void cancelOnAllTheSameColor()
    {

        pup.CancelListen("GoatCarrierChanged", changeColorOnAllSameColor);
        changeColor(mp.myPlayer);
    }

    /// <summary>
    /// Recolours everyone but the carrier to the carrier's colour, or to colour 2 when no one
    /// carries the goat, and follows carrier changes until "AllTheSameColorEnd".
    /// </summary>
    void onAllTheSameColor()
    {
         if (theOneWithTheGoat != null)
		{
			if(!hasTheGoat)
				changeColorTo(theOneWithTheGoat.mp.myPlayer);
		}
		else
		{
			changeColorTo(2);
		}
        
        pup.Listen("GoatCarrierChanged", changeColorOnAllSameColor);
    }

    void changeColorOnAllSameColor()
    {
        changeColorTo(theOneWithTheGoat.mp.myPlayer);
    }

    void changeColorTo(int p)
    {
        changeColor(p);
    }

    /// <summary>
    /// Swaps the animation library and dash line sprite to colour p. Unless swap is set and while
    /// the object is active, it first plays a pop tween, a white flash and a ray burst. A
    /// non-initial call resumes the current clip at the same time in the new library. Colour 0
    /// becomes 5 (brown) on the select screen and is otherwise ignored after the effects. Values
    /// outside 1–5 leave the sprite name as "dash_".
    /// </summary>
    void changeColor(int p, bool initial = false, bool swap = false)
    {
        if (!swap && gameObject.activeSelf)
        {

            pup.Tween(spr, 0.03f, new TweenParms().Prop("scale", new Vector3(1.2f, 1.24f, 1)).Ease(EaseType.EaseOutSine).OnComplete(() =>
            {
                changeSizeFinishSwapAnim(p);
            }), "totoChangeSize" + p);
            pup.Tween(spr, 0.07f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseOutQuart).OnComplete(() =>
            {
                changeColorFinishSwapAnim(p);
            }), "totoChangeColor" + p);

            myMiniRays = (Pooled.instantiate("raysMiniChangeColor").GetComponent<FollowingEffect>());
            Vector3 pos = myTrans.position;
            pos.z -= 10;
            pos.y += 5;
            myMiniRays.transform.position = pos;
            myMiniRays.init2(myTrans, p);
        }

        if(p == 0)
        {
            if (charSelectScreen)
            {
                p = 5;
            }
            else
            {
                return;
            }
        }
        string curAnim = string.Empty;
        float time = 0;
        if (!initial)
        {
            curAnim = anim.CurrentClip.name;
            time = anim.ClipTimeSeconds;
        }

        anim.Library = anims[p - 1];
        if (!initial)
        {
            anim.PlayFrom(curAnim, time);
        }
        else
        {
            if (isAI)
            {
                anim.Play("idle");
            }
        }
        
        string colorName = string.Empty;
        switch (p)
        {
            case 1:
                colorName = "blue";
                break;
            case 2:
                colorName = "red";
                break;
            case 3:
                colorName = "yellow";
                break;
            case 4:
                colorName = "green";
                break;
            case 5:
                colorName = "brown";
                break;
        }
        myDashLine.GetComponent<tk2dSprite>().SetSprite("dash_" + colorName);

        // Font and colour follow the library only on initial calls; effect recolours keep the
        // player's own font and colour.
        if (initial)
        {
            myFont = fonts[p - 1];
            color = colors[p - 1];
        }
        // Only the brown (unassigned) look shows the pointer, and not while sleeping.
        if (p == 5 && !sleeping)
        {
            showPlayerPointer();
        }
        else
        {
            hidePlayerPointer();
        }
    }

    /// <summary>
    /// Second half of the size pop: back to scale 1 under the same tween id.
    /// </summary>
    void changeSizeFinishSwapAnim(int p)
    {
        pup.Tween(spr, 0.07f, new TweenParms().Prop("scale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInSine), "totoChangeSize" + p);
    }

    /// <summary>
    /// Fades the white flash back to black under the same id as the flash tween.
    /// </summary>
    void changeColorFinishSwapAnim(int p)
    {
        pup.Tween(spr, 0.18f, new TweenParms().Prop("color", Color.black).Ease(EaseType.EaseOutCubic), "totoChangeColor" + p);
    }

    void hidePlayerPointer()
    {
        if (playerPointer == null)
        {
            return;
        }
        playerPointer.finishEffect();
        playerPointer = null;
    }

    void showPlayerPointer()
    {
        if (playerPointer != null)
        {
            return;
        }

        playerPointer = Pooled.instantiate("PlayerPointer").GetComponent<PlayerPointer>();
        playerPointer.transform.position = transform.position + new Vector3(0, 28, -100);
        playerPointer.init2(transform, 1);
        playerPointer.changeGraph(mp.myPlayer.ToString());
    }

    /// <summary>
    /// Records the top skill seen and sums human stats for AI averaging, then defers the real
    /// end-of-game work (onFinishGame1) so every character has reported first.
    /// </summary>
    void onFinishGame()
    {
        topPlayerSkillzPts = Mathf.Max(topPlayerSkillzPts, mySkillz);
		pup.WaitToDo(new Action(onFinishGame1), 0);
        pup.SetUpdate(null, "aiUpdate");
        myStats.comebackAverage = GameRanker.instance.comebackAverage;
        if(!isAI)
        {
            averageStatHyperactive += myStats.hyperactive;
            averageStatOnGround += myStats.timeOnGround;
            averageStatDashing += myStats.dashingTime;
        }

    }

    /// <summary>
    /// End-of-game bookkeeping and exit. It finalises stats and points, clears special states,
    /// records points in FPI.points, starts the upward exit dash after 50 (Collector/Explosive
    /// Goat) or 200, freezes in place meanwhile, and writes stats, luck and scaled skill back to
    /// the session.
    /// </summary>
    void onFinishGame1()
    {
        if(isAI)
        {
            // The divisor is the number of human players.
            myStats.hyperactive = averageStatHyperactive / (FPI.players.Count - FPI.sessionStats.computerBinds.Count);
            myStats.timeOnGround = averageStatOnGround / (FPI.players.Count - FPI.sessionStats.computerBinds.Count);
            myStats.dashingTime = averageStatDashing / (FPI.players.Count - FPI.sessionStats.computerBinds.Count);
        }
        if (FPI.sessionStats.currentMode != "Collector")
        {
            // Comeback only counts for teams tied with the best score. Example: comeback 3000 and
            // average 1000 give (3000 − 1000) × 0.001 = 2; with 4 players, 2 × 0.75 + 2 × 0.25 × 4
            // = 3.5. Negative results are floored at 0.
            if (GameRanker.instance.bestScore <= GameRanker.instance.teamScore(allegiance))
            {
                myStats.comeback -= myStats.comebackAverage;
                myStats.comeback *= 0.001f;
                myStats.comeback = myStats.comeback * 0.75f + myStats.comeback * 0.25f * FPI.players.Count;
                if (myStats.comeback < 0)
                {
                    myStats.comeback = 0;
                }
            }
            else
            {
                myStats.comeback = 0;
            }
            myStats.pointsTotal += points;
            myStats.comebackFinal += myStats.comeback;
            
        }

        gravityInverted = false;

        if (dashingThrough)
        {
            dashingThrough = false;
        }
        if (myBubble)
        {
            pup.CancelWaitToDo("releaseBubble");
            releaseFromBubble();
            anim.Play("idle");
        }
        if (getCollider("weakCollision"))
        {
            getCollider("weakCollision").enabled = false;
        }
        stunned = false;
        blink.stop();
        numEntered = 0;
        canControl = false;
        numPowerUpsThisGame = 1;

        if (FPI.sessionStats.currentMode == "Collector" || FPI.sessionStats.currentMode == "Explosive Goat")
        {
            PuppetMaster.getStaticPuppet(ActiveState.Generic).WaitToDo(() =>
            {
                DashUp(-1000);
                transform.FindChild("Sphere").collider.enabled = false;

                collider.enabled = false;

                pup.SetUpdate(checkIfHighEnough, "mainUpdate2");
            	
				GameMaster.gameState = ActiveState.Interface;
            }, 50);
            if(FPI.sessionStats.currentMode == "Explosive Goat")
            {
                if(FPI.sessionStats.headHunter)
                {
                    // Head hunter scores are capped at the win count; otherwise the player's token
                    // count becomes their points.
                    points = Mathf.Min(points, FPI.sessionStats.numMatchesToWinBombHeadHunt);
                }
                else
                {
                    points = UIToto.points[mp.myPlayer - 1].Count;
                }
            }
            FPI.points.Add(this, points);
        }
        else
        {
            PuppetMaster.getStaticPuppet(ActiveState.Generic).WaitToDo(() =>
            {
                DashUp(-1000);
                transform.FindChild("Sphere").collider.enabled = false;

                collider.enabled = false;

                pup.SetUpdate(checkIfHighEnough, "mainUpdate2");

                GameMaster.gameState = ActiveState.Interface;
            }, 200);
            // Team modes record the team leader once, with the team score capped at the target.
            MainChar mainChar = GameRanker.instance.allegianceMaster(allegiance);
            if (!FPI.points.ContainsKey(mainChar))
            {
                FPI.points.Add(mainChar, Mathf.Min(GameRanker.instance.teamScore(allegiance), GameRanker.instance.targetScore));
            }

        }
        
        // The character is switched to interface state and held still by freezeInTime until the
        // exit dash starts.
        pup.activeState = ActiveState.Interface;
        currentSprite = spr.CurrentSprite.name;
        finalDash = true;
        pup.SetUpdate(freezeInTime, "mainUpdate2");
        GameMaster.gameState = ActiveState.PlayAlternative;
        uiToto = true;


        Vector3 here = transform.position;
        vX = vY = 0;

        // The body moves 200 toward the camera and each follower sits 1 in front of that, so they
        // draw above the frozen scene.
        here.z -= 200;
        Vector3 pos3;
        if (myPowerup != null)
        {
            pos3 = myPowerup.transform.position;
            pos3.z = here.z - 1;
            myPowerup.transform.position = pos3;
        }
        if (myDrill != null)
        {
            pos3 = myDrill.transform.position;
            pos3.z = here.z - 1;
            myDrill.transform.position = pos3;
        }
        if (myGoat != null)
        {
            pos3 = myGoat.transform.position;
            pos3.z = here.z - 1;
            myGoat.transform.position = pos3;
        }

        transform.position = here;
        FPI.sessionStats.playerStats[mp.myPlayer - 1] = myStats;
        FPI.sessionStats.playerLuck[mp.myPlayer - 1] = luck;
        // Skill is normalised so the best player stores 1500; for example 600 against a top of
        // 1200 stores 750.
        FPI.sessionStats.playerSkill[mp.myPlayer - 1] = (mySkillz / topPlayerSkillzPts) * 1500;
    }

    /// <summary>
    /// Holds position and the sprite captured at game end; spr.SetSprite stops the animator's frame
    /// change from showing.
    /// </summary>
    void freezeInTime()
    {
        vX = vY = 0;
        physicsAffected = false;
        spr.SetSprite(currentSprite);

    }

    void getStats()
    {
    }


	protected override void OnCollisionEnter(Collision collisionInfo)
	{
		base.OnCollisionEnter(collisionInfo);


	}

    /// <summary>
    /// During an active dash, a near-stopped body (speed squared under 10) not passing through
    /// terrain ends the dash.
    /// </summary>
    void checkIfUndash()
    {
        if (dashing && !dashing2)
        {
            if (vX * vX + vY * vY < 10 && !dashingThrough)
            {
                interruptDashOnHit();
            }
            else
            {
                pup.WaitToDo(() => {
                    pup.SetUpdate(null, "checkDashUndoPatch");
                }, 1, "undashCHeckFinishDelay");
            }
        }
    }

    /// <summary>
    /// Per-frame follow-up after physics. It ticks stat countdowns, updates followers and goat
    /// scoring, pins the body inside a bubble, draws the dash line, then forces the play-field z
    /// layer and clamps x to 40–1240 and y to -690–-35 for live play.
    /// </summary>
    public override void LateUpdate()
    {
        coinCooldown--;
        if (myStats != null)
        {
            if(myStats.hitOnWallCountdown > 0)
                myStats.hitOnWallCountdown--;
            // The hyperactive countdown decays by 1 per frame down to -10; dashBegin,
            // circularSlash, beginJump and goSpeed add its current value to the hyperactive stat,
            // so quick repeated actions score more.
            if (myStats.hyperactiveCountDown > -10)
            {
                myStats.hyperactiveCountDown--;
                if (myStats.hyperactiveCountDown < -10)
                {
                    myStats.hyperactiveCountDown = -10;
                }
            }
        }
        if (myGoat != null && crossing == false)
        {
            myGoat.upd();
            // While the combo display occupies myGoat, goat scoring is skipped.
            if (myMultiplierShower == null && !isUI)
            {
                goatUpdate();
            }

        }
        if (myGoat2 != null)
        {
            myGoat2.upd();
        }

        if (myPowerup != null)
        {
            myPowerup.upd();
        }
        
        if (myPowerup != null && myAura != null)
        {
            updateAura();
        }

        if (isUI)
        {
            int i = -1;
            while(++i < myOtherGoats.Count)
            {
                myOtherGoats[i].upd();
            }
        }
        // Counts frames spent tied for the best score, but only after the best score exceeds 10.
        if(myStats != null && FPI.sessionStats.currentMode != "Collector" && finalDash == false && isCloneOf == null 
            && GameRanker.instance.bestScore <= GameRanker.instance.teamScore(allegiance) && GameRanker.instance.bestScore > 10)
        {
            myStats.timeBeignFirst++;
        }

        // Inside a bubble the body is parented to it; its local position is the decaying kick
        // offset plus a small z offset, and z rotation is zeroed.
        if (myBubble != null)
        {
            Vector3 v = new Vector3(0, 0, .01f);
            v += diffPosInBubble;
            diffPosInBubble *= .95f;
            myTrans.localPosition = v;
            Vector3 rot = myTrans.rotation.eulerAngles;
            rot.z = 0;
            myTrans.rotation = Quaternion.Euler(rot);
        }
        if (dashing && !dashing2)
        {
            dashLineUpdate();
        }
        if (!isUI && !beginning && !uiToto)
        {
            if (!explodingCross)
            {
                Vector3 v = myTrans.position;

                // z 135 draws in front of 136; superToto without the goat and dash-through use the
                // front layer, and the cross explosion uses 115.
                if (superToto && !hasTheGoat || dashingThrough || dashingThroughFront)
                {
                    v.z = 135;
                }
                else
                {
                    v.z = 136;
                }
                myTrans.position = v;
            }
            else
            {
                Vector3 v = myTrans.position;
                v.z = 115;
                myTrans.position = v;
            }

            Vector3 v2 = myTrans.position;
            v2.x = Mathf.Clamp(v2.x, 40, 1240);
            v2.y = Mathf.Clamp(v2.y, -690f, -35);
            myTrans.position = v2;
        }
        if(myDrill != null)
        {
            updateDrill();
        }
        base.LateUpdate();
    }

    /// <summary>
    /// Starts a self-rescheduling flash loop on the team leader's avatar.
    /// </summary>
    void beginFlashForNearEnd()
    {
        nearEnd = true;
        pup.WaitToDo(flashForNearEnd, 1, "flashNearEnd");
    }

    /// <summary>
    /// num is how far the leader is into the last 800 points before the target. Example: target
    /// 3000 and 2600 points give num 0.5, so grey 0.525, duration 0.375, next flash in 35. The loop
    /// stops below 2200 or after the game ends.
    /// </summary>
    void flashForNearEnd()
    {
        float num = (GameRanker.instance.allegianceMaster(allegiance).points - (GameRanker.inst.targetScore - 800));
        num /= 800;
        if(num < 0 || finalDash)
        {
            nearEnd = false;
            return;
        }
        avatarFlasher.flash(new Color(0.25f + num * 0.55f, 0.25f + num * 0.55f, 0.25f + num * 0.55f, 1), 0.5f - 0.25f * num);
        pup.WaitToDo(flashForNearEnd, (int)(60 - 50 * num), "flashNearEnd");
    }

    /// <summary>
    /// Positions the aura and animates it. Inactive, it shrinks by 8 percent per frame to 0.66 and
    /// its spin decays. Active, it grows by 8 percent per frame up to 1.1 + 0.2 × bonusAdvantage,
    /// and its teeth spin faster by 0.5 per frame up to 15.
    /// </summary>
    void updateAura()
    {
        // The aura sits above the powerup while carrying the goat or inactive, and otherwise
        // centres on the body or its bubble.
        if (hasTheGoat || !activeAura)
        {
            myAura.position = myPowerup.transform.position + new Vector3(0, 16, -10);
        }
        else
        {
            if (!myBubble)
            {
                myAura.position = renderer.bounds.center;
            }
            else
            {
                myAura.position = myBubble.transform.position;
            }
        }
        myAura.Translate(0, 0, 1);
        if (myPowerup.type == "Aura")
        {
            if (!activeAura)
            {
                rotSpeed *= .25f;
                if (myAura.localScale.x > .66f)
                {
                    myAura.localScale = new Vector3(myAura.localScale.x * .92f, myAura.localScale.y * .92f, 1);
                }
                else
                {
                    myAura.localScale = new Vector3(.66f, .66f, 1);
                }

                if (auraWasActive)
                {
                    auraWasActive = false;
                    auraTeeth.renderer.enabled = false;
                    myAura.GetComponent<tk2dSprite>().SetSprite("powerAura_Inactive");
                }
            }
            else
            {
                if (!auraWasActive)
                {
                    auraWasActive = true;
                    auraTeeth.renderer.enabled = true;
                    myAura.GetComponent<tk2dSprite>().SetSprite("powerAura_Active_Ring");
                }

                if (rotSpeed < 15)
                {
                    rotSpeed += .5f;
                }
                auraTeeth.Rotate(new Vector3(0, 0, -rotSpeed));
                float baseScale = 1.1f + .2f * bonusAdvantage;
                if (myAura.localScale.x < baseScale)
                {
                    myAura.localScale = new Vector3(myAura.localScale.x * 1.08f, myAura.localScale.y * 1.08f, 1);
                }
                else
                {
                    myAura.localScale = new Vector3(baseScale, baseScale, 1);
                }
            }
        }
    }

    /// <summary>
    /// Main play routine in the "mainUpdate" slot: reads input, picks air animations, restores
    /// dashing on the ground, applies the foreground speed doubling and ticks the slash cooldown
    /// before base physics.
    /// </summary>
    public override void update()
    {
        if (FPI.currentInfo != null && FPI.currentInfo.systemName == "level_05_underwater" && !isUI)
        {
            if (--spawnBubbleTimer <= 0)
            {
                int bubNum = UnityEngine.Random.Range(1, 7);
                Pooled.instantiate("particles/bubbles/bubbleParticle_" + bubNum)
                    .GetComponent<NormalParticleExplosion>().explode(transform, new Vector3(10, -15, 177));
                spawnBubbleTimer = UnityEngine.Random.Range(60, 150);
            }
        }
        // A bubble takes over: updateBubble runs now and replaces this routine in the slot.
        if (myBubble != null)
        {
            updateBubble();
			pup.SetUpdate(updateBubble, "mainUpdate", 0, false);
            return;
        }

        lastPressedTime++;

        controls();
		// Air animation depends on vertical speed for humans; AI characters keep the idle clip in
		// the air.
		if(!onGround && !stunned && !dashing && !isGhost)
        {
            if (!isAI)
            {
                if (vY > 0)
                {
                    if (currentAnim != "jump")
                    {
                        currentAnim = "jump";
                        anim.Play("jump");
                    }
                }
                else
                {
                    if (currentAnim != "fall")
                    {
                        currentAnim = "fall";
                        anim.Play("fall");
                    }
                }
            }
            else
            {
                if (currentAnim != "idle")
                {
                    currentAnim = "idle";
                    anim.Play("idle");
                }
            }
		}

		if(onGround)
		{
			numDashes = 0;
            if (myStats != null)
            {
                myStats.timeOnGround++;
            }

		}

		// Dashing comes back on the ground, after a ground-started dash, or while fewer than 2
		// dashes are used.
		if(canDash == false && dashCooldown > -1000)
		{
			if(onGround || lastDashFromGround || numDashes < 2) // to allow to dash from the ground
			{
				canDash = true;
			}
		}

        
        if (onForeground)
        {
            vX *= 2;
            vY *= 2;
        }

        // The slash cooldown only ticks while carrying the goat, holding a team goat, or as a
        // ghost, the states in which X triggers circularSlash.
        if (hasTheGoat || (myGoat && myGoat.team || isGhost))
            slashDashCooldown--;

        base.update();

    }

    /// <summary>
    /// Flips vertical components under inverted gravity; applying it twice restores the original,
    /// which is why revertChangeSpds performs the same operation.
    /// </summary>
    protected override Vector3 changeSpds(Vector3 spds)
    {
        if (gravityInverted)
        {
            spds.y *= -1;
        }

        return spds;
    }

    protected override Vector3 revertChangeSpds(Vector3 spds)
    {
        if (gravityInverted)
        {
            spds.y *= -1;
        }

        return spds;
    }

    /// <summary>
    /// Human input for walking, facing of followers, walk animation speed, jumping and dashing.
    /// Menu auto-walkers take their axis from checkTarget instead of the stick.
    /// </summary>
    void controls()
    {
        if (isAI)
        {
            return;
        }

        if (canControl && !stunned && !dashingThrough)
        {
            float activateSpeed;
            if (!uiToto)
            {
                // Stick and D-pad are added then clamped, so both together cannot exceed full
                // speed.
                float horAxis = Mathf.Clamp(mp.GetAxis(ControllerAxis.LeftHorizontal) + mp.GetAxis(ControllerAxis.DPADHorizontal), -1, 1);
                if (inverted)
                {
                    horAxis *= -1;
                }
                activateSpeed = goSpeed(horAxis);

                if (isUI && horAxis != 0)
                {
                    unsleep();
                }
            }
            else
            {
                activateSpeed = goSpeed(checkTarget());
            }


            if (!stunned)
            {
                // The if/else that follows is the body of this if: followers are flipped only for
                // non-menu movement with a goat-like follower and no combo display. In "Explosive
                // Goat" myGoat is a Powerup and uses goScale.
                if(myGoat != null && myMultiplierShower == null && !isUI && activateSpeed != 0)
                if (FPI.sessionStats.currentMode != "Explosive Goat")
                {
                    if (activateSpeed > 0)
                    {
                        // A scale x of -1 faces followers right when moving right.
                        myGoat.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        myGoat.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    if (activateSpeed > 0)
                    {
                        ((Powerup)myGoat).goScale(new Vector3(-1, 1, 1));
                    }
                    else
                    {
                        ((Powerup)myGoat).goScale(new Vector3(1, 1, 1));
                    }
                }

                if (myPowerup != null && activateSpeed != 0)
                {
                    if (activateSpeed > 0)
                    {
                        myPowerup.goScale(new Vector3(-1, 1, 1));
                    }
                    else
                    {
                        myPowerup.goScale(new Vector3(1, 1, 1));
                    }
                }
                
                if (onGround && !cancelMoveWithPlatform)
                {
                    // Walk animation speed rises with speed squared: a value of 1 plays at 12 fps,
                    // or 9 fps for a superToto without the goat.
                    float speedSqrd = activateSpeed * activateSpeed;
                    if (activateSpeed * activateSpeed > .01f)
                    {
                        if (currentAnim != "walk")
                        {
                            currentAnim = "walk";

                            anim.Play("walk");
                        }
                        else
                        {
                            anim.ClipFps = 6 + speedSqrd * 6 * (superToto && !hasTheGoat ? .5f : 1); 
                        }
                    }
                    else
                    {
                        if (currentAnim != "idle")
                        {
                            currentAnim = "idle";
                            anim.Play("idle");
                        }
                    }
                }
            }
            if (!uiToto)
            {
                jumpControl();

                if (!burned)
                {
                    dashControl();
                }
            }
        }
    }

    /// <summary>
    /// Wakes a sleeping select-screen figure on first input: kills the breathing tween, resets
    /// scale, pops it up with vY 9 and shows its pointer.
    /// </summary>
    private void unsleep()
    {
        if (sleeping)
        {
            if (pup.GetTween("sleeping" + mp.myPlayer) != null)
            {
                pup.GetTween("sleeping" + mp.myPlayer).Kill();
            }
            transform.localScale = new Vector3(1, 1, 1);
            sleeping = false;
            forceUnground();
            vY = 9;

            showPlayerPointer();
        }
    }

    /// <summary>
    /// When false, onLand, onWall and onCeiling ignore contacts; dashBeginJeyser clears it for 2
    /// while teleporting.
    /// </summary>
    protected bool canCol = true;
    /// <summary>
    /// Holding A jumps repeatedly through base.jump, but once a jump is cancelled (by a slash, a
    /// dash or bubbling) it stays cancelled until A is released.
    /// </summary>
    void jumpControl()
    {
        if (isAI)
        {
            return;
        }
        if (mp.GetButton(ControllerButton.A))
        {
            if (wasJumping)
            {
                if (isBubbling || cancelJump)
                {
                    cancelJump = true;
                    return;
                }
            }
            cancelJump = false;
            wasJumping = true;
            jump();
            if (isUI)
            {
                unsleep();
            }
        }
        else
        {
            wasJumping = false;
            cancelJump = false;
        }

    }

    /// <summary>
    /// Edge-triggered on X through wasDashing. Without a goat, it starts a dash if fewer than 2
    /// were used and not bubbled; with the goat or a team goat, it triggers circularSlash. Clones
    /// cannot act while their original carries the goat.
    /// </summary>
    void dashControl()
    {
        if (isAI)
        {
            return;
        }
        if(isCloneOf != null)
        {
            if(isCloneOf.hasTheGoat)
            {
                return;
            }
        }
        if(dashingThrough && !isPowerGhost)
        {
            return;
        }
        if (mp.GetButton(ControllerButton.X))
        {
            if (wasDashing || beginning)
            {
                return;
            }
            wasDashing = true;
            if (!hasTheGoat)
            {
                if (myGoat == null || !myGoat.team)
                {
                    if (numDashes < 2 && myBubble == null)
                    {
                        if (dashing)
                        {
                            interruptDash();
                        }
                        dashBegin();

                        return;
                    }
                }
            }
            if (hasTheGoat || (myGoat && myGoat.team))
            {
                circularSlash();
            }
        }
        else
        {
            wasDashing = false;
        }
    }

    /// <summary>
    /// Ends a dash for a redirect: ends any dash-through, sets the cooldown to 20, stops the redash
    /// watcher, restores the sign of the y scale for current gravity, and keeps 30 percent of the
    /// velocity.
    /// </summary>
    protected void interruptDash()
    {
        if (dashingThrough)
        {
            if (!isAI || !isPowerGhost)
            {
                unDashThrough();
                unDashThrough2();
            }
        }
        
        dashCooldown = 20;
        joystickCheck = 0;
        pup.SetUpdate(null, "checkIfDashDiffDir");
        Vector3 t = transform.localScale;
        if (gravityInverted)
        {
            t.y = -Mathf.Abs(t.y);
        }
        else
        {
            t.y = Mathf.Abs(t.y);
        }
        transform.localScale = t;

        vX *= .3f;
        vY *= .3f;
        dashing2 = false;
    }

    /// <summary>
    /// Ground contact. It filters disabled or irrelevant contacts, consumes a pending bounce
    /// override, resolves dash impacts through DashReacter or a bonus raycast (bouncers redirect
    /// the dash), shakes the camera, and then either lands normally or, for a "bonus" reaction,
    /// stops vertical motion and leaves the ground.
    /// </summary>
    protected override void onLand(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol)
        {
            return;
        }
        if (isGhost && dashingThrough)
        {
            interruptDashOnHit(true);
            return;
        }
        if (!collider.enabled && !isAI)
        {
            return;
        }
        // Precedence: contacts whose normal points the same way as the motion are ignored only
        // while physics is off; any contact with vY exactly 0 is always ignored.
        if (!physicsAffected && ((normal.y > 0) == (vY > 0)) || vY == 0)
        {
            return;
        }
        if (overrideOnLand)
        {
            curNumJumps = 0;
            overrideOnLand = false;
            return;
        }

        lastDashFromGround = true;
        string reaction = string.Empty;

        if (dashing && !dashing2)
        {
            DashReacter dashReact = collisionInfo.collider.GetComponent<DashReacter>();
            if (dashReact)
            {
                reaction = dashReact.touch(this, normal);
            }
            else
            {
                reaction = checkForBonus(collisionInfo, normal);
            }

            if (reaction == "bouncer")
            {
                changeDirectionOnBounce();
                return;
            }
            if (collisionInfo.collider.GetComponent<Bouncer>())
            {
                collisionInfo.collider.GetComponent<Bouncer>().touch(this, normal);
                changeDirectionOnBounce();
                return;
            }
            physicsAffected = true;
            dashing = false;

            // AI characters hitting a geyser keep the dash state the geyser just set up.
            if(!(reaction == "geyser" && isAI))
            {
                interruptDashOnHit(true, true, reaction == "block");
            }

            if (isUI)
            {
                if (uiToto && myTrans.localScale.y > 1.2f)
                {
                    FPI.shaker.shock(10, 0, 15, 7, .5f);
                    GameMaster.camShaker.shock(10, 0, 15, 7, .5f);
                }
                else
                {    
                    FPI.shaker.shock(5, 0, 3, 8, .5f);
                }
            }
            else
            {
                if (!isAI)
                {
                    if (!superToto)
                    {
                        GameMaster.camShaker.shock(5, 0, 3, 8, .5f);
                    }
                    else
                    {
                        GameMaster.camShaker.shock(20, 0, 10, 6, .5f);
                    }
                }
            }

        }
        else
        {
            if (superToto && !hasTheGoat && !isAI)
            {
                GameMaster.camShaker.shock(5, 0, 3, 8, .5f);
            }
        }

        if (currentAnim != "idle" && physicsAffected && !dashing && !stunned && !isGhost)
        {
            currentAnim = "idle";
            anim.Play("idle");
        }
        if (reaction != "bonus")
        {


            base.onLand(collisionInfo, normal);
        }
        else
        {
            vY = 0;
            Vector3 vel = rigidbody.velocity;
            vel.y = 0;
            rigidbody.velocity = vel;
            forceUnground();
        }

    }

    /// <summary>
    /// Starts a dash wind-up: clears velocity and trail, hides the line, shows the dash clip, and
    /// runs dashBeginUpdate for 5 (10 for menu auto-walkers) before the effective dash. Hyperactive
    /// bookkeeping: with a countdown of 20, the stat gains 20 and the countdown becomes 20 × 0.75 +
    /// 30 = 45.
    /// </summary>
    protected void dashBegin()
    {
        if (myStats != null)
        {
            myStats.hyperactive += myStats.hyperactiveCountDown;
            myStats.hyperactiveCountDown *= .75f;
            myStats.hyperactiveCountDown += 30;
        }

        Vector3 scale = transform.localScale;
        scale.y = Mathf.Abs(scale.y);
        transform.localScale = scale;
        
        lastDir = new Vector2();
        onGround = false;
        posList.Clear();
        myDashLine.renderer.enabled = false;
        vXWhenDashingStart = vYWhenDashingStart = 0;
        dashCooldown = 10;
        canDash = false;
        dashing2 = true;
        vX = 0;
        vY = 0;
        cancelJump = true;
        AudioController.Play("Dash");
        if (uiToto)
        {
            pup.WaitToDo(dashBeginEffective, 10, "dashing");
        }
        else
        {
            if (isPowerGhost)
            {
                pup.SetUpdate(null, "checkIfInCollision");
                moveColliderBack();
                pup.WaitToDo(dashBeginEffectiveGhost, 5, "dashing");
            }
            else
            {
                pup.WaitToDo(dashBeginEffective, 5, "dashing");
            }
        }
		pup.SetUpdate(dashBeginUpdate, "mainUpdate", 0, false);
		physicsAffected = false;

		dashing = true;
        if (!isGhost)
        {
            currentAnim = "dash";
            anim.Play("dash");
        }
        
    }
    /// <summary>
    /// Tomb variant: moves the collider out of the terrain plane and dashes through along the input
    /// axis; without the power it falls back to a normal dash.
    /// </summary>
    protected virtual void dashBeginEffectiveGhost()
    {
        if (isPowerGhost)
        {
            pup.SetUpdate(null, "checkIfInCollision");
            moveColliderBack();
            dashingThrough = true;
            dashingThroughFront = true;
            dashBeginJeyser(getDashAxis());
        }
        else
        {
            dashingThroughFront = false;
            dashBeginEffective();
        }
    }
    protected virtual void dashBeginEffective()
    {
        if (isPowerGhost && !finalDash)
        {
            dashBeginEffectiveGhost();
            return;
        }
        joystickCheck = 0;
        dashBeginEffective(Vector3.zero);
    }
    /// <summary>
    /// Forced dash along vec for geysers and drills. It sets up dash state like dashBegin, skipping
    /// the wind-up. Geyser pushes (not front dash-through) are 1.5 times stronger, cancel the
    /// pending wind-up, jump 20 × vec ahead and ignore contacts for 2 before re-enabling colliders
    /// and clearing any stun.
    /// </summary>
    protected virtual void dashBeginJeyser(Vector3 vec)
    {
        dashCooldown = 0;
        Vector3 scale = transform.localScale;
        scale.y = Mathf.Abs(scale.y);
        transform.localScale = scale;

        lastDir = new Vector2();
        onGround = false;
        posList.Clear();
        myDashLine.renderer.enabled = false;
        vXWhenDashingStart = vYWhenDashingStart = 0;
        dashCooldown = 10;
        dashing2 = true;
        vX *= .3f;
        vY *= .3f;

        cancelJump = true;
        physicsAffected = false;

        dashing = true;

        if (!isGhost)
        {
            currentAnim = "dash";
            anim.Play("dash");
        }

        if(!dashingThroughFront)
        {
            vec *= 1.5f;
        }
        dashBeginEffective(vec);

        if(!dashingThroughFront || dashingGeyser)
        {
            canDash = false;
            pup.CancelWaitToDo("dashing");
            myTrans.position += vec * 20;
            canCol = false;
            pup.WaitToDo(() =>
            {
                if (isGhost || isAI)
                {
                    sphereCol.enabled = true;
                }
                else
                {
                    collider.enabled = true;
                }
                unstun();
                canCol = true;
            }, 2, "dashThroughStepOne");
        }
    }

    /// <summary>
    /// Recent positions during a dash, at most 20, oldest first; dashLineUpdate stretches the line
    /// from the oldest to the newest.
    /// </summary>
    List<Vector2> posList = new List<Vector2>();

    /// <summary>
    /// Shield burst: spawns a SlashDash owned by this character, hops upward with vY 6 and floating
    /// friction, and removes control for 8. Cooldown is 90, or 30 for the automatic burst on goat
    /// pickup.
    /// </summary>
    protected void circularSlash(bool initial = false)
    {
        if(slashDashCooldown > 0)
        {
            return;
        }

        if (!initial)
        {
            slashDashCooldown = 90;
        }
        else
        {
            slashDashCooldown = 30;
        }
        GameObject go = Pooled.instantiate("SlashDash");

        rotSpeed = 0;

        go.transform.position = transform.position;
        go.transform.Translate(0, 0, -10);
        SlashDash ss = go.GetComponent<SlashDash>();
        AudioController.Play("shield_pop");
		ss.myMaster = this;

        ss.init2(initial);
        if (isGhost)
            CurseSmoke.lay(this);

        vX *= .33f;

        isBubbling = true;
        cancelJump = true;

        int val = 0;
        if(initial)
        {
            val = 12;
        }
        // Bubbling lasts 3 (or 15 when initial) plus advantage × 1.5 truncated, so advantage in
        // -1..1 shifts it by at most one; for example 0.8 gives 16 for an initial burst. While
        // bubbling, attacks on this character are ignored.
        pup.WaitToDo(() =>
        {
            isBubbling = false;
        }, (3 + val) + (int)(calculateAdvantage(null) * 1.5f));
        forceUnground();
        vY = 6;
        pup.SetUpdate(floatFriction, "floatFriction", 0, false);

        curNumJumps = 0;

        canControl = false;

        if (!isUI && !initial)
        {
            myStats.shieldAttempt++;
            myStats.hyperactive += myStats.hyperactiveCountDown;
            myStats.hyperactiveCountDown *= .75f;
            myStats.hyperactiveCountDown += 30;
        }
        pup.WaitToDo(affectPhysics, 8, "afterSlash");
        if (myBubble != null && !initial)
        {
            myBubble.almostStop();
        }
        if(isGhost)
        {
            rigidbody.velocity = Vector3.zero;
        }
    }

    void finishZone()
    {
        if (!finalDash)
        {
             canControl = true;
        }
    }

    /// <summary>
    /// called by pup to reduce the effect of gravity near the end of the float
    /// </summary>
    void floatFriction()
    {
        if (vY < 0)
        {
            vY *= .8f;
        }

    }

    /// <summary>
    /// called by pup to affect the phsysics again
    /// </summary>
    void affectPhysics()
    {
        canControl = true;
        pup.SetUpdate(null, "floatFriction");
    }

    /// <summary>
    /// Wind-up routine: velocity decays 10 percent per frame while 0.1 of the dash axis is added,
    /// and the body turns to face the axis. Facing follows horizontal input.
    /// </summary>
    void dashBeginUpdate()
    {
        vX *= .9f;
        vY *= .9f;
        Vector2 axis = getDashAxis();
        dashVX = axis.x * .1f;
        dashVY = axis.y * .1f;
        vX += dashVX;
        vY += dashVY;
        if (dashVX != 0)
        {
            looksStraight = dashVX > 0;
        }
        onGround = false;

        if (gravityInverted)
        {
            axis = revertChangeSpds(axis);
        }

        Vector3 rot;
        if (looksStraight)
        {
            rot = Quaternion.FromToRotation(Vector3.up, axis).eulerAngles;
        }
        else
        {
            rot = -Quaternion.FromToRotation(Vector3.up, axis).eulerAngles;
        }

        rot.y = transform.rotation.eulerAngles.y;

        transform.rotation = Quaternion.Euler(rot);

        setPosOnRotation();

        if (hasTheGoat || (myGoat && myGoat.team))
            slashDashCooldown--;

        base.update();
    }

    /// <summary>
    /// Side wall contact. During a real dash it resolves reactions like onLand, leaves a tiny push
    /// off the wall and ends the dash. During wind-up it only nudges away and records the wall
    /// side.
    /// </summary>
    protected override void onWall(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol)
        {
            return;
        }
        if (isGhost && dashingThrough)
        {
            interruptDashOnHit(true);
            return;
        }
        if (!collider.enabled && !isAI)
        {
            return;
        }
        if (overrideOnLand)
        {
            overrideOnLand = false;
            return;
        }
        if (!physicsAffected && ((normal.x > 0) == (vX > 0)) || vX == 0)
        {
            return;
        }

        if (dashing)
        {
            if (!dashing2)
            {
                string reaction = string.Empty;
                DashReacter dashReact = collisionInfo.collider.GetComponent<DashReacter>();
                if (dashReact)
                {
                    reaction = dashReact.touch(this, normal);
                }
                else
                {
                    reaction = checkForBonus(collisionInfo, normal);
                }

                if (reaction == "bouncer")
                {
                    changeDirectionOnBounce();
                    return;
                }
                if (collisionInfo.collider.GetComponent<Bouncer>())
                {
                    collisionInfo.collider.GetComponent<Bouncer>().touch(this, normal);
                    changeDirectionOnBounce();
                    return;
                }

                vX = -normal.x * .1f;
                vY = 0;
                interruptDashOnHit(true, true, reaction == "block");

                if (isUI)
                {
                    FPI.shaker.shock(5, 3, 0, 8, .5f);
                }
                else if (!superToto)
                {
                    GameMaster.camShaker.shock(5, 3, 0, 8, .5f);
                }
                else
                {
                    GameMaster.camShaker.shock(20, 10, 0, 6, .5f);
                }
            }
            else
            {
                vX += normal.x * .1f;
                vXWhenDashingStart = normal.x;
            }
        }

        base.onWall(collisionInfo, normal);
    }

    /// <summary>
    /// Fallback when the hit collider has no DashReacter: casts two 40-unit rays along transform.up
    /// on layer 15, offset 5 to either side across the motion, and asks the first DashReacter
    /// found. A one-frame lock returns "nothing" for repeat contacts in the same frame.
    /// </summary>
    string checkForBonus(Collision collisionInfo, Vector3 normal)
    {
        if (touchingCollider)
        {
            return "nothing";
        }
        touchingCollider = true;
        pup.WaitToDo(() =>
        {
            touchingCollider = false;
        }, 1);

        Vector3 origin = transform.position;
        bool hitSomething = false;
        if (vX != 0)
        {
            origin.y -= 5;
        }
        else
        {
            origin.x -= 5;
        }
        ray.origin = origin;
        ray.direction = transform.up;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 40, 1 << 15))
        {
            hitSomething = true;
        }
        else
        {
            if (vX != 0)
            {
                origin.y += 10;
            }
            else
            {
                origin.x += 10;
            }
            ray.origin = origin;
            ray.direction = transform.up;
            if (Physics.Raycast(ray, out hit, 40, 1 << 15))
            {
                hitSomething = true;
            }
        }

        if (hitSomething)
        {
            DashReacter dashReact = hit.collider.GetComponent<DashReacter>();
            if (dashReact)
            {
                return dashReact.touch(this, normal);
            }
        }
        return "nothing";
    }

    /// <summary>
    /// Ends a dash after an impact: leaves dash-through, restores rotation, colliders and scale,
    /// and picks the next routine. Wall hits keep a short window in which dash or jump input is
    /// read before normal update resumes after 4. Inside a bubble it returns to updateBubble. Wall
    /// hits are counted in stats, and a pending redash is fired at the end.
    /// </summary>
    public virtual void interruptDashOnHit(bool onWall = false, bool playSound = true, bool onBlock = false)
    {
        // The redash request is read before joystickCheck is cleared below.
        bool redash = joystickCheck > 1 && canControl;
        if (dashingThrough)
        {
            if (!isAI || !isPowerGhost)
            {
                unDashThrough();
                unDashThrough2();
            }
        }
        joystickCheck = 0;
        cancelDash();
        numDashes = 0;
        myDashLine.renderer.enabled = false;
        if (playSound)
        {
            AudioController.Play("Dash_Impact");
        }
        pup.SetUpdate(null, "checkIfDashDiffDir");
        onGround = false;

        Vector3 rot = transform.rotation.eulerAngles;
        rot.z = 0;
        transform.rotation = Quaternion.Euler(rot);
        setPosOnRotation();

        pup.CancelWaitToDo("dashing");
        curNumJumps = 0;

        if (myBubble == null)
        {
            if (!onWall || isAI)
            {
                if (!frozen)
                {
                    physicsAffected = true;
                }
                if (!isGhost)
                {
                    pup.SetUpdate(update, "mainUpdate", 0, false);
                }
            }
            else
            {
                physicsAffected = true;
                dashVX = dashVY = 0;
                if (!isGhost)
                {
                    dashControl();
                    if (!isAI)
                    {
                        pup.SetUpdate(() =>
                        {
                            dashControl();
                            if (mp.GetButton(ControllerButton.A))
                            {
                                jumpControl();
                                pup.SetUpdate(update, "mainUpdate", 0, false);
                            }
                        }, "mainUpdate");
                    }
                    if (physicsAffected)
                    {
                        pup.WaitToDo(unDashOnwall, 4, "dashing");
                    }
                }
            }
        }
        else
        {
            pup.SetUpdate(updateBubble, "mainUpdate", 0, false);
        }

        if (isAI)
        {
            collider.enabled = false;
        }
        transform.FindChild("attackCollision").collider.enabled = false;
        pup.SetUpdate(null, "checkDashUndoPatch");

        if (!isPowerGhost)
        {
            if (!superToto)
            {
                // The normal box is restored only when not overlapping layer-15 terrain; otherwise
                // the sphere collider centre is reset.
                if (!isGhost && !inFrontOfCollision())
                {
                    ((BoxCollider)collider).size = origSize;
                    ((BoxCollider)collider).center = origColPos;
                }
                else
                {
                    sphereCol.center = sphereColliderCenter;
                }
            }
            else if (!isGhost)
            {
                ((BoxCollider)collider).size = bigSize;
                ((BoxCollider)collider).center = bigColPos;
            }
            else
            {
                sphereCol.center = sphereColliderCenter;
            }
        }
        else if (!isAI || !isPowerGhost)
        {
            unDashThrough();
        }

        dashing = false;
        canDash = false;

        Vector3 scale = transform.localScale;
        if (gravityInverted)
        {
            scale.y = -Mathf.Abs(scale.y);
        }
        else
        {
            scale.y = Mathf.Abs(scale.y);
        }
        transform.localScale = scale;

        if (onWall && !isUI)
        {
            if (!onBlock)
            {
                // Wall hits add the current countdown, then reset it to 30, so hits close together
                // add little; block hits add half and use shorter countdowns.
                myStats.hitOnWall += myStats.hitOnWallCountdown;
                myStats.hitOnWallCountdown = 30;
            }
            else
            {
                myStats.hitOnWall += (int)(myStats.hitOnWallCountdown * .5f);
                myStats.hitOnWallCountdown = 10;
                myStats.hyperactiveCountDown = 10;
            }
        }

        rigidbody.velocity = new Vector3();

        if (isGhost)
        {
            if (currentAnim != "ghost")
            {
                currentAnim = "ghost";
                anim.Play("ghost");
            }
            pup.SetUpdate(ghostUpdate, "mainUpdate", 0, false);
        }

        if (redash && canControl)
        {
            dashBegin();
        }
    }

    /// <summary>
    /// Resumes the normal or ghost routine after the wall window, unless a dash-through started
    /// meanwhile.
    /// </summary>
    void unDashOnwall()
    {
        if (!dashingThrough)
        {
            if (!frozen)
            {
                physicsAffected = true;
            }
            if (!isGhost)
            {
                pup.SetUpdate(update, "mainUpdate", 0, false);
            }
            else
            {
                pup.SetUpdate(ghostUpdate, "mainUpdate", 0, false);
            }
        }
    }

    /// <summary>
    /// Ceiling contact: mirrors onWall for vertical motion; during wind-up it pushes down slightly
    /// and records the ceiling.
    /// </summary>
    protected override void onCeiling(Collision collisionInfo, Vector3 normal)
    {
        if (!canCol)
        {
            return;
        }
        if (isGhost && dashingThrough)
        {
            interruptDashOnHit(true);
            return;
        }
        if (!collider.enabled && !isAI)
        {
            return;
        }
        if (overrideOnLand)
        {
            overrideOnLand = false;
            return;
        }
        if (!physicsAffected && ((normal.y > 0) == (vY > 0)) || vY == 0)
        {
            return;
        }

        if (dashing)
        {
            if (!dashing2)
            {
                string reaction = string.Empty;
                DashReacter dashReact = collisionInfo.collider.GetComponent<DashReacter>();
                if (dashReact)
                {
                    reaction = dashReact.touch(this, normal);
                }
                else
                {
                    reaction = checkForBonus(collisionInfo, normal);
                }

                if (reaction == "bouncer")
                {
                    changeDirectionOnBounce();
                    return;
                }
                if (collisionInfo.collider.GetComponent<Bouncer>())
                {
                    collisionInfo.collider.GetComponent<Bouncer>().touch(this, normal);
                    changeDirectionOnBounce();
                    return;
                }

                interruptDashOnHit(true, true, reaction == "block");

                if (isUI)
                {
                    FPI.shaker.shock(5, 0, 3, 8, .5f);
                }
                else if (!superToto)
                {
                    GameMaster.camShaker.shock(5, 0, 3, 8, .5f);
                }
                else
                {
                    GameMaster.camShaker.shock(20, 0, 10, 6, .5f);
                }
            }
            else
            {
                vY -= .1f;
                vYWhenDashingStart = -1;
            }
        }

        base.onCeiling(collisionInfo, normal);
    }

    /// <summary>
    /// Flips vertical velocities; outside a dash, reassigning curSize re-runs its setter, which
    /// flips the y scale for inverted gravity.
    /// </summary>
    void invertGravity()
    {
        if (gravityInverted)
        {
            return;
        }
        setPosOnRotation();
        gravityInverted = true;
        vY *= -1;
        dashVY *= -1;
        if (dashing)
        {
            return;
        }
        curSize = curSize;
    }

    void unInvertGravity()
    {
        if (!gravityInverted)
        {
            return;
        }
        gravityInverted = false;
        vY *= -1;
        dashVY *= -1;
        if (dashing)
        {
            return;
        }
        curSize = curSize;
    }

    /// <summary>
    /// Points the dash and the body along the bounced velocity and resets the trail so the line
    /// restarts from the bounce point.
    /// </summary>
    void changeDirectionOnBounce()
    {
        dashVX = vX;
        dashVY = vY;

        Vector3 vec = new Vector3(vX, vY);

        Vector3 rot;
        if (looksStraight)
        {
            rot = Quaternion.FromToRotation(Vector3.up, vec).eulerAngles;
        }
        else
        {
            rot = -Quaternion.FromToRotation(Vector3.up, vec).eulerAngles;
        }

        rot.y = transform.rotation.eulerAngles.y;

        transform.rotation = Quaternion.Euler(rot);

        setPosOnRotation();

        posList.Clear();
        myDashLine.transform.localScale = new Vector3();
    }

    /// <summary>
    /// Turns the wind-up into the real dash: narrows the collider to 80 percent width, enables the
    /// attack collider, turns to the axis and sets dash velocity. Axis components are rounded, so a
    /// diagonal AI direction of (0.7, 0.7) becomes (1, 1) and dashes at 19 on both axes. In a
    /// bubble the dash only kicks the bubble after 2.
    /// </summary>
    protected virtual void dashBeginEffective(Vector3 vec)
    {
        Vector3 initDashPos = transform.position;
        if (onGround)
        {
            initDashPos.y += 2;
        }
        Vector3 s = origSize;
        if (!isPowerGhost && !dashingThrough && !inFrontOfCollision())
        {
            ((BoxCollider)collider).center = origColPos;
        }
        if (superToto)
        {
            s = bigSize;
        }
        s.x *= .8f;
        ((BoxCollider)collider).size = s;
        forceUnground();
        dashing2 = false;
        
        dashing = true;
        if (vec == new Vector3(0, 0))
        {
            vec = getDashAxis();
        }

        if (!isGhost)
        {
            transform.FindChild("attackCollision").collider.enabled = true;
        }
        if(isGhost)
        {
            myDashLine.color = new Color(0, 0, 0, .33f);
        }
        onGround = false;

        Vector3 rot;

        Vector3 changedAxis = vec;
        
        if (gravityInverted)
        {
            changedAxis = revertChangeSpds(changedAxis);
        }

        if (looksStraight)
        {
            rot = Quaternion.FromToRotation(Vector3.up, changedAxis).eulerAngles;
        }
        else
        {
            rot = -Quaternion.FromToRotation(Vector3.up, changedAxis).eulerAngles;
        }

        rot.y = transform.rotation.eulerAngles.y;

        transform.rotation = Quaternion.Euler(rot);

        setPosOnRotation();

        vec.x = Mathf.Round(vec.x);
        vec.y = Mathf.Round(vec.y);
        dashVX = vec.x * dashSpeed;
        dashVY = vec.y * dashSpeed;



        if (myBubble != null)
        {
            pup.WaitToDo(dashFinishBecuzImInBubble, 2, "finishInBubble");
            return;
        }
		    
        
        dashCooldown = 0;

        myDashLine.renderer.enabled = true;

        pup.SetUpdate(dashUpdate, "mainUpdate", 0, false);

        posList.Clear();
        dashLineUpdate();
    }

    /// <summary>
    /// True when a radius-10 sphere cast from z -200 along +z for 400 hits layer 15 at the
    /// collider's xy, that is, when the body overlaps terrain on that layer.
    /// </summary>
    protected bool inFrontOfCollision()
    {
        Vector3 center = collider.bounds.center;
        return Physics.SphereCast(new Ray(new Vector3(center.x, center.y, -200), new Vector3(0, 0, 1)), 10, 400, 1 << 15);
    }

    /// <summary>
    /// Turns a dash inside a bubble into a kick: the bubble is pushed by the current velocity and
    /// the body is offset by twice that inside it. Bleeding keeps 0.8 + advantage × 0.05 of the
    /// push.
    /// </summary>
    void dashFinishBecuzImInBubble()
    {
        interruptDashOnHit();
        if (myBubble != null)
        {
            if (bleeding)
            {
                vX *= .8f + bleedingAdvantage * .05f;
                vY *= .8f + bleedingAdvantage * .05f;
            }
            diffPosInBubble = new Vector3(vX, vY) * 2;
            myBubble.getKickedFromInside(vX, vY);
        }
        else
        {
            Vector3 rot = myTrans.rotation.eulerAngles;
            rot.z = 0;
            myTrans.rotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// Dash direction. Humans get the stick and D-pad sum with a 0.25 dead zone. A tilt of 0.75 or
    /// less reuses the last strong direction when there is one. The result is normalised and
    /// snapped to its dominant axis; no input means facing direction. Example: (0.9, 0.3)
    /// normalises to (0.95, 0.32) and snaps to (0.95, 0). AI and scripted dashes use dashDirTo or
    /// dashAxis.
    /// </summary>
    Vector2 getDashAxis()
    {
        if (!uiToto && !beginning && !isAI)
        {
            Vector2 axis = new Vector2(mp.GetAxis(ControllerAxis.LeftHorizontal) + mp.GetAxis(ControllerAxis.DPADHorizontal),
                       -mp.GetAxis(ControllerAxis.LeftVertical) - mp.GetAxis(ControllerAxis.DPADVertical));

            if (axis.magnitude < .25f)
            {
                axis = new Vector2();
            }
            axis = changeSpds(axis);



            if (axis.magnitude > .75f || lastDir.magnitude < .75f)
            {
                lastDir = axis;


            }

            else
            {
                axis = lastDir;
            }

            axis.Normalize();
            if (axis.magnitude == 0)
            {
                axis.x = 1 * (looksStraight ? 1 : -1);
            }
            if (axis.x * axis.x > axis.y * axis.y)
            {
                axis.y = 0;
            }
            else
            {
                axis.x = 0;
            }

            if (inverted)
            {
                axis.x *= -1;
                axis.y *= -1;
            }

            return axis;
        }
        else if (isAI)
        {
            return dashDirTo;
        }
        else
        {
            return dashAxis;
        }
    }

	/// <summary>
	/// Dash routine in "mainUpdate". It copies dash velocity into vX/vY with boosts (1.5 superToto,
	/// 1.7 during the drop-in, 2 for big menu figures) that multiply together, and for humans reads
	/// redirect, redash and jump input. It pulls followers 25 percent closer while moving down and
	/// runs physics unless bubbled.
	/// </summary>
	void dashUpdate()
	{
        if (isCloneOf != null && isCloneOf.hasTheGoat)
        {
            interruptDashOnHit(false, false);
        }
        if (dashCooldown == 10)
        {
            return;
        }
        if (!isUI)
        {
            myStats.dashingTime++;
        }

        
		vX = dashVX;
		vY = dashVY;

        if(superToto)
        {
            vX *= 1.5f;
            vY *= 1.5f;
        }
        
        if(beginning)
        {
            vX *= 1.7f;
            vY *= 1.7f;
        }
        if (uiToto && myTrans.localScale.y > 1.2f)
        {
            vX *= 2;
            vY *= 2;
        }

		canDash = true;
        if (!dashingThrough || (dashingThroughFront && !dashingGeyser))
        {
            if (!isAI)
            {
            	Vector2 axis = getDashAxis();
            	
            	// A changed input direction goes through dashControl; holding X in the same
            	// direction opens the redash watch instead.
            	if (pointsGoodDirectionToDash(axis))
                {
                    dashControl();
                }
            	else if (mp.GetButton(ControllerButton.X))
                {
                    if (!wasDashing)
                    {
                        wasDashing = true;
                        joystickCheck = 8;
                    	pup.SetUpdate(updateJoystick, "checkIfDashDiffDir", 0, false);
                    }
                }
                else
                {
                    wasDashing = false;
                }
            	
				// A jump press mid-dash jumps with a fresh jump count; jump cancels the dash
				// first.
				if (mp.GetButton(ControllerButton.A) && !uiToto && canControl)
				{
					if (wasJumping && cancelJump)
					{
                        cancelJump = true;
                    }
					else
					{
                        cancelJump = false;
						wasJumping = true;
						curNumJumps = 0;
						jump();
					}
				}
				else
				{
					wasJumping = false;
				}
                if (bleeding)
                {
                    // Bleeding slows dashes to 0.5 + advantage × 0.0625, which is 0.5625 at full
                    // advantage.
                    vX *= .5f + bleedingAdvantage * .0625f;
                    vY *= .5f + bleedingAdvantage * .0625f;
                }
            }
        }
        if (!dashingThrough || (dashingThroughFront && !dashingGeyser))
        {
            if (isAI && bleeding)
            {
                vX *= .5f + bleedingAdvantage * .0625f;
                vY *= .5f + bleedingAdvantage * .0625f;
            }
            
        }


        if (myPowerup != null && vY < 0)
        {
            Vector3 v1 = myPowerup.transform.position;
            v1 -= (v1 - transform.position) * .25f;
            myPowerup.transform.position = v1;
        }
        if (myGoat != null && vY < 0 && myGoat.supposedToFollow)
        {
            Vector3 v1 = myGoat.transform.position;
            v1 -= (v1 - transform.position) * .25f;
			myGoat.transform.position = v1;
		}
        if (myGoat2 != null && vY < 0)
        {
            Vector3 v1 = myGoat2.transform.position;
            v1 -= (v1 - transform.position) * .25f;
            myGoat2.transform.position = v1;
        }
		if (myAura != null)
		{
			myAura.position = transform.position;
			myAura.Translate(0, 0, 1);
		}
        if(myBubble == null)
        {
            base.update();
        }
        if (hasTheGoat || (myGoat && myGoat.team))
            slashDashCooldown--;
		dashCooldown = 0;
	}

	/// <summary>
	/// True when any sign or zero-ness of the input differs from the current velocity.
	/// </summary>
	bool pointsGoodDirectionToDash(Vector2 vec)
	{
        return (vec.x > 0) != (vX > 0) || (vec.y > 0) != (vY > 0) || ((vec.x == 0) != (vX == 0)) || ((vec.y == 0) != (vY == 0));
	}

    /// <summary>
    /// Leaves dash-through. If the body still overlaps layer-15 terrain, the collider stays shifted
    /// until checkIfInCollision finds free space, so it cannot be restored inside a wall.
    /// </summary>
    protected virtual void unDashThrough()
    {
        dashingThrough = false;
        dashingThroughFront = true;
        Vector3 center = ((BoxCollider)collider).bounds.center;
        if (!Physics.SphereCast(new Ray(new Vector3(center.x, center.y, -200), new Vector3(0, 0, 1)), 10, 400, 1 << 15))
        {
            unDashThroughreal();
        }
        else
        {
            pup.SetUpdate(checkIfInCollision, "checkIfInCollision");
        }

        dashingGeyser = false;
        overrideOnLand = false;
    }

    protected void checkIfInCollision()
    {
        Vector3 center = ((BoxCollider)collider).bounds.center;
        if (!Physics.SphereCast(new Ray(new Vector3(center.x, center.y, -200), new Vector3(0, 0, 1)), 10, 400, 1 << 15))
        {
            pup.SetUpdate(null, "checkIfInCollision");
            unDashThroughreal();
        }
    }

    /// <summary>
    /// Puts the collider centre back for the current form: big box for superToto, original box for
    /// normal humans, sphere otherwise.
    /// </summary>
    protected void unDashThroughreal()
    {
        dashingGeyser = false;
        if (superToto && !isAI)
        {
            ((BoxCollider)collider).center = bigColPos;
        }
        else if (!isGhost && !isAI)
        {
            ((BoxCollider)collider).center = origColPos;
        }
        else
        {
            sphereCol.center = sphereColliderCenter;
        }
        dashingThroughFront = false;
    }
    private void unDashThrough2()
    {
        if (!isPowerGhost)
        {
            dashingThrough = false;
        }
        dashingGeyser = false;
    }

    /// <summary>
    /// Draws the trail: the line sits at the newest position (pushed 170 back in z, except in
    /// menus, the drop-in and dash-through) and rotates with the body. Its x scale equals trail
    /// length divided by the sprite's full width, since dashLineLenght is half of it. SuperToto,
    /// big menu figures and small sizes change its thickness.
    /// </summary>
    void dashLineUpdate()
    {
		posList.Add(transform.position);

		if(posList.Count > 20){posList.RemoveAt(0);}

		Vector3 vec = posList[posList.Count-1];
        vec.z += 170;
		Vector3 vec2 = posList[0];
        vec2.z += 170;
		if(uiToto || beginning || dashingThrough || isUI)
		{
			vec2.z = transform.position.z + .1f;
			vec.z = transform.position.z + .1f;
		}
		myDashLine.transform.position = vec;
		
		Vector3 rot = transform.rotation.eulerAngles;
		rot.z -= 90;
		
		myDashLine.transform.rotation = Quaternion.Euler(rot);

		Vector3 vec3 = new Vector3(1, 1, 1);
        if(superToto && myGoat == null)
        {
            vec3.y = superTotoSize + bonusAdvantage * .15f;
        }
        if(uiToto && !finalDash)
        {
            if(myTrans.localScale.y > 1.2f)
            {
                vec3.y = 2;
            }
        }
		if(curSize < 1)
		{
			vec3.y = curSize;
		}
		vec3.x = (vec2 - vec).magnitude / dashLineLenght * .5f;
        if(bleeding)
        {
            vec3.x *= .5f + bleedingAdvantage * 0.0625f;
        }
		myDashLine.transform.localScale = vec3;
	}

	/// <summary>
	/// Redash watcher: for up to 8 frames after a same-direction X press, a change of direction
	/// starts a new dash (if allowed and without the goat); it stops during dash-through or the
	/// drop-in.
	/// </summary>
	void updateJoystick()
	{
        if (dashingThrough && !isPowerGhost || beginning)
        {
            joystickCheck = 0;
            pup.SetUpdate(null, "checkIfDashDiffDir");
            return;
        }
		Vector2 axis = getDashAxis();
		if((axis.x > 0) != (vX > 0) || (axis.y > 0) != (vY > 0) || ((axis.x == 0) != (vX == 0)) || ((axis.y == 0) != (vY == 0)))
		{
			if(canDash && hasTheGoat == false && numDashes < 2)
			{
				if(dashing)
				{
					cancelDash();
				}
                joystickCheck = 0;
				dashBegin();
			}
		}
		else
		{
			if(joystickCheck-- <= 0)
			{
				pup.SetUpdate(null, "checkIfDashDiffDir");
			}
		}
        
	}



    /// <summary>
    /// Walk input: values under 0.5 in magnitude become 0, reversing against current motion is
    /// boosted 1.75 times and feeds the hyperactive stat, and bleeding scales by 0.8 + advantage ×
    /// 0.05.
    /// </summary>
    protected override float goSpeed(float speed)
	{
        if (speed * speed < .25f)
        {
            speed = 0;
        }
        if ((speed > 0) != vX > 0 && vX != 0)
		{
            speed *= 1.75f;
            if (!isUI)
            {
                myStats.hyperactive += myStats.hyperactiveCountDown * .1f;
                myStats.hyperactiveCountDown *= .75f;
                myStats.hyperactiveCountDown += 15;
            }
		}

        if (bleeding)
        {
            speed *= .8f + bleedingAdvantage * .05f;
        }

        return base.goSpeed(speed);
	}

	/// <summary>
	/// Hits from this character's attack collider. Other characters are knocked only when they
	/// carry the goat (or this character is in its aura) and are not invincible, bubbling or in a
	/// bubble. Bubbled goat carriers are hit through their bubble, and party balls are kicked.
	/// Teammates are ignored.
	/// </summary>
	protected override void attackCollision(CollisionInfo inf)
	{
		if(inf.toucher.gameObject != gameObject)
		{
			if(inf.tag == "mainChar")
			{
                MainChar mC = (MainChar)inf.toucher;
                if(mC.allegiance == allegiance)
                {
                    return;
                }
				if(!mC.isInvincible)
				{
					if(!mC.isBubbling || inAura)
					{
						if(mC.hasTheGoat || inAura)
						{
                            if (!mC.myBubble)
                            {
                                // Knockback: separation plus twice own velocity, raised by 20
                                // percent of its vertical size plus 15, normalised to length 20.
                                // The attacker keeps 10 percent of its speed.
                                Vector2 vec = (Vector2)(transform.position - mC.transform.position) + new Vector2(vX, vY) * 2;
                                vec.y += Mathf.Abs(vec.y) * .2f;
                                vec.y += 15;
                                vec.Normalize();
                                vec *= 20;
                                vX *= .1f;
                                vY *= .1f;

                                if (myAura == null)
                                {
                                    inAura = false;
                                }
                                if (!inAura)
                                {
                                    cancelDash();
                                }
                                else
                                {
                                    AudioController.Play("dale_hit_01");
                                    GameObject smack = Pooled.instantiate("smack");
                                    Vector3 pos = (transform.position + mC.transform.position) * .5f;
                                    pos.z -= 50;
                                    smack.transform.position = pos;
                                    if (!isUI && FPI.sessionStats.currentMode != "Collector")
                                    {
                                        myStats.touchedSomeoneWithShield++;
                                        mC.myStats.gotTouchedBySomeoneWithShield++;
                                        if (GameRanker.instance.bestScore <= GameRanker.instance.teamScore(mC.allegiance))
                                        {
                                            myStats.crownHunter += 10;
                                        }
                                    }
                                }

                                mC.onHitByPlayer(vec, this);
                            }
						}
					}
				}
			}
            else if(inf.tag == "trappingBubble")
            {
                TrappingBubble bubbleOther = inf.toucher.GetComponent<TrappingBubble>();
                if(bubbleOther.myGrabbed != null)
                {
                    if (bubbleOther.myGrabbed.hasTheGoat && bubbleOther.myGrabbed != this)
                    {
                        if(bubbleOther.myGrabbed.allegiance == allegiance)
                        {
                        	return;
                        }
                        bubbleOther.myGrabbed.onHitByPlayer(new Vector2(vX, vY), this);
                    }
                }
            }
            else if(inf.tag == "ball")
            {
                PartyBall partyBall = inf.toucher.GetComponent<PartyBall>();
                if(partyBall != null)
                {
                    Vector2 vec = new Vector2(partyBall.transform.position.x, partyBall.transform.position.y)
                    - new Vector2(transform.position.x, transform.position.y)
                    + (new Vector2(vX, vY)) * 2;
                    vec.Normalize();
                    vec *= 20;
                    interruptDashOnHit();
                    vX = vY = 0;
                    partyBall.getKicked(this, vec);
                }
            }
			base.attackCollision(inf);
		}
	}

    /// <summary>
    /// Exit dash routine: powerup followers keep updating. Above y 400 the character counts as
    /// gone; otherwise, once the dash ends or it falls, colliders are turned off and it dashes up
    /// again.
    /// </summary>
    void checkIfHighEnough()
    {       
        if(myPowerup != null)
        {
            myPowerup.upd();
        }
        Vector3 myPos = myTrans.position;
        
            if (myPos.y > 400)
            {
                isHiEnough();
            }
            else if (!dashing || vY < -1)
            {
                Vector3 here = transform.position;

                vX = vY = 0;
                here.z -= 200;
                collider.enabled = false;
                sphereCol.enabled = false;
                DashUp(-1000);
            }

    }

    /// <summary>
    /// Stops all play routines and, outside "Explosive Goat", shows the debrief figure and counts
    /// the entry. The last arrival raises "allEntered".
    /// </summary>
    void isHiEnough()
    {
        pup.SetUpdate(null, "mainUpdate");
        pup.SetUpdate(null, "mainUpdate2");

        pup.activeState = ActiveState.Play;
        if (FPI.sessionStats.currentMode != "Explosive Goat")
        {
            UIToto.totos[mpmyPlayer - 1].realShowForDebrief();

            if (++numEntered >= GameRanker.instance.mainChars.Count)
            {

				Master.caller.Call("allEntered");
                myDashLine.renderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Hazard contacts (weak collider). The aura blocks all of them except geysers. Bombs and
    /// crosses cost points in coins with stuns, thieving auras drain points, shields knock back,
    /// and lava burns. Geysers start a dash-through, and ghost traps swap life with the ghost.
    /// </summary>
    protected override void weakCollision(CollisionInfo inf)
    {
        if (inf.toucher.gameObject != gameObject)
        {
            if (!inAura || inf.tag == "geyser")
            {
                base.weakCollision(inf);
                if (inf.tag == "megaBoom")
                {
                    if (!inBomb)
                    {
                        MainChar theBomber = inf.toucher.GetComponent<MegaBoom>().myMaster;

                        if (theBomber.allegiance == allegiance)
                        {
                            return;
                        }

                        // In "Explosive Goat" a bomb kills. In head hunter mode the bomber scores
                        // once per victim, and reaching the win count ends the game with that
                        // bomber after 2; lastBomb stops further scoring.
                        if (FPI.sessionStats.currentMode == "Explosive Goat")
                        {
                            if (!isGhost)
                            {
                                die(false);

                                if (FPI.sessionStats.headHunter)
                                {
                                    if (!lastBomb)
                                    {
                                        theBomber.points++;
                                        ((BombModeRanker)GameRanker.bombInstance).pointsToDistribute.Add(theBomber.mp.myPlayer);
                                    }
                                    GameRanker.bestScoreBomb = Mathf.Max(theBomber.points, GameRanker.bestScoreBomb);
                                    if (theBomber.points >= FPI.sessionStats.numMatchesToWinBombHeadHunt && !lastBomb)
                                    {
                                        pup.WaitToDo(() =>
                                        {
                                            GameMaster.helper.finishGame(true, theBomber.mp.myPlayer - 1);
                                        }, 2);
                                        lastBomb = true;
                                    }
                                }
                            }
                            return;
                        }

                        if (isCloneOf)
                        {
                            disappearPoof();
                            return;
                        }
                        // Loss is 350 minus advantage × 150, capped at current points: advantage
                        // 0.5 gives 275, -0.4 gives 410.
                        int pointsLost = 350;
                        float advantage = calculateAdvantage(theBomber) * -150;
                        pointsLost += (int)advantage;
                        pointsLost = Mathf.Min(points, pointsLost);

                        if (!isUI && FPI.sessionStats.currentMode != "Collector")
                        {
                            myStats.caughtByBomb++;
                            theBomber.myStats.caughtWithBombThisExpl++;

                            if (GameRanker.instance.bestScore <= GameRanker.instance.teamScore(allegiance))
                            {
                                theBomber.myStats.crownHunter += (pointsLost * .5f);
                            }
                        }

                        points -= pointsLost;

                        // Coins start flying after 110 and spread over 20; the frozen stun covers
                        // the same 110 plus 60 normal stun.
                        distributeOverTime(pointsLost, 110, 20);
                        pup.WaitToDo(startFrostBoucane, 110);

                        if (hasTheGoat)
                            goatLost = true;

                        theBomber.addSkills(50);
                        addSkills(-350);

                        heavyStunFor(110, 60);
                        
                        spawnIceCube(65);
                        bombed = true;
                        
                    }
                }
                else if (inf.tag == "stealingMegaBoom")
                {
                    MainChar theBomber = inf.toucher.GetComponent<MegaBoom>().myMaster;

                    if (theBomber.allegiance == allegiance)
                    {
                        return;
                    }
                    if (theBomber != this && !bombed)
                    {
                        if (isCloneOf)
                        {
                            disappearPoof();
                            return;
                        }


                        // Cross loss is 250 minus advantage × 100, capped at allegianceScore; the
                        // coins fly to the bomber and are also added to its stolenPoints.
                        int pointsLost = 250;
                        float advantage = calculateAdvantage(theBomber) * -100;
                        pointsLost += (int)advantage;
                        pointsLost = Mathf.Min(allegianceScore, pointsLost);
                        


                        if (!isUI && FPI.sessionStats.currentMode != "Collector")
                        {
                            
                            myStats.caughtByCross++;
                            theBomber.myStats.caughtWithCrossThisExpl++;
                            if (GameRanker.instance.bestScore <= GameRanker.instance.teamScore(allegiance))
                            {
                                theBomber.myStats.crownHunter += (pointsLost * .75f);
                            }
                        }

                        points -= pointsLost;

                        
                        distributeOverTime(pointsLost, 60, 20, theBomber);
                        theBomber.stolenPoints += pointsLost;

                        if (hasTheGoat)
                            goatLost = true;

                        pup.WaitToDo(startShockBoucane, 20);

                        theBomber.addSkills(50);
                        addSkills(-150);

                        spawnElectricCube(120);

                        heavyStunFor(120, 0);
                        bombed = true;
                    }
                }
                else if (inf.tag == "Thieving")
                {
                    MainChar thiefAura = inf.toucher.GetComponent<ThievingAura>().myMaster;
                    if (thiefAura.allegiance == allegiance)
                    {
                        return;
                    }
                    // Each frame in the aura owes 0.5 plus 0.0015 × the points gap, clamped to
                    // -0.15–2, and pulls toward the thief. Example: 1000 against 600 owes 1.1 per
                    // frame, so after 3 frames 3 points go out as one direct coin. Above 10 owed,
                    // payouts are 10 at a time.
                    lost += .5f;
                    float diff = .0015f * (points - thiefAura.points);

                    diff = Mathf.Clamp(diff, -.15f, 2);
                    lost += diff;
                    coinTarget = 3;

                    Vector3 target = (thiefAura.transform.localPosition - myTrans.position).normalized;
                    if (!myBubble)
                    {
                        target *= 1.5f;
                    }
                    else
                    {
                        target *= .9f;
                    }
                    vX += target.x;
                    vY += target.y;

                    if (lost >= coinTarget)
                    {
                        if (lost > 10)
                        {
                            coinTarget = 10;
                        }
                        lost -= coinTarget;
                        points -= coinTarget;
                        distribute(coinTarget, thiefAura, true);
                    }

                }
                else if(inf.tag == "bubble")
                {
                    SlashDash bubble = inf.toucher.GetComponent<SlashDash>();
                    MainChar shielder = bubble.myMaster;
					// Teammates' shields and the pickup burst right after losing the goat do not
					// affect this character.
					if (shielder.allegiance == allegiance || (justLostTheGoat && bubble.initial))
                    {
                        
                        return;
                    }

                    if(dashingThrough && lavaLevelBegin)
                    {
                        if(transform.position.y < bubble.transform.position.y)
                        {
                            transform.position = bubble.transform.position;
                        }
                    }
                    
                    if (!isUI && myStats != null)
                    {
                        if(bubble.initial)
                        {
                            myStats.repelledOnGoat++;
                        }
                        else
                        {
                            myStats.repelledNotOnGoat++;
                            shielder.myStats.effectiveRepel++;
                        }
                    }
                    if (FPI.sessionStats.currentMode == "Assassin Goat" && !bubble.initial)
                    {
                        die(false);
                        return;
                    }
                    if (!frozen)
                    {
                        if (!isGhost)
                        {
                            cancelDash();
                            forceUnground();
                        }
                        Vector2 vec = new Vector2(transform.position.x, transform.position.y)
                        - new Vector2(shielder.transform.position.x, shielder.transform.position.y);

                        vec.y += Mathf.Abs(vec.y) * .2f;


                        // The pickup burst throws harder (25, stun 70) than a normal shield (15,
                        // stun 40, or 25 from a ghost); superToto is pushed less.
                        if (inf.toucher.GetComponent<SlashDash>().initial)
                        {
                            vec.y += 15;
                            vec.Normalize();
                            if (!superToto)
                            {
                                vec *= 25;
                                stunFor(70, false);
                            }
                            else
                            {
                                vec *= 15;
                                stunFor(50, false);
                            }
                        }
                        else
                        {
                            vec.y += 15;
                            vec.Normalize();

                            if (!superToto)
                            {
                                vec *= 15;
                                if (!shielder.isGhost)
                                {
                                    stunFor(40, false);
                                }
                                else
                                {
                                    stunFor(25, false);
                                }

                            }
                            else
                            {
                                vec *= 5;
                                stunFor(30, false);
                            }
                        }

                        if (!bubble.initial)
                        {
                            AudioController.Play("shield_sucess");
                        }

                        expedite(vec);
                    }
                }
                else if (inf.tag == "lava")
                {
                    if (!burned)
                    {
                        stunFor(30, false);
                        burn();
                        cancelDash();
                        forceUnground();
                        expedite(new Vector2(vX, 40));
                    }
                }
                else if(inf.tag == "geyser")
                {
                    Propeller prop = inf.toucher.GetComponent<Propeller>();
                    
                    dashingThrough = false;
                    onGeyser(prop);
                }
                else if (inf.tag == "ghostTrap")
                {
                    // A living character touching a ghost's trap dies and the ghost revives; a
                    // goat carrier hands the goat to the revived player.
                    if (!isGhost)
                    {
                        SwapGhostSmoke smoke = inf.toucher.GetComponent<SwapGhostSmoke>();
                        die(true);

                        smoke.myMaster.comebackToLife();
                        if (hasTheGoat)
                        {
                            loseTheGoat();
                            smoke.myMaster.isGhost = false;
                            smoke.myMaster.AcquireGoat(FollowingGoat.instance);
                            FollowingGoat.instance.resetAll();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores a ghost to a normal body: clears all timers and routines, puts update back in
    /// "mainUpdate", swaps back to the box collider when a sphere child exists, and reports to
    /// GameRanker.
    /// </summary>
    void comebackToLife()
    {
        if (!isGhost)
        {
            return;
        }
        isGhost = false;
        spr.color = new Color(0, 0, 0, 1);
        pup.CancelUpdate();
        pup.CancelWaitToDo();
        pup.SetUpdate(update, "mainUpdate");
        canControl = true;
        stunned = false;
        dashingThrough = false;
        currentAnim = "idle";
        anim.Play("idle");
        if (transform.FindChild("Sphere"))
        {
            collider.enabled = true;
            transform.FindChild("Sphere").collider.enabled = false;
        }
        canControl = true;
        
        GameRanker.instance.playerUndied(this);
    }

    /// <summary>
    /// Removes a clone from its original's list and destroys it with its dash line.
    /// </summary>
    void disappearPoof()
    {
        if (isCloneOf.isAI)
        {
            isCloneOf.myClonesAI.Remove((MainCharAI)this);
        }
        else
        {
            isCloneOf.myClones.Remove(this);
        }
        ider.disappear();
        Destroy(myDashLine.gameObject);
        Destroy(gameObject);
        if(myMiniRays != null && myMiniRays.enabled)
        {
            myMiniRays.finishEffect();
        }
    }

    /// <summary>
    /// Starts death: ends the dash, clears routines and timers, marks the path node as a ghost with
    /// negative interest, and swaps to the sphere collider. Ghost conversion follows after 1 and
    /// the ranker is told after 2.
    /// </summary>
    void die(bool exchange = false)
    {
        isDead = true;
        canControl = false;
        interruptDashOnHit(false, false);
        pup.SetUpdate(null, "checkIfDashDiffDir");
        pup.SetUpdate(null, "mainUpdate");
        pup.CancelWaitToDo();
        pup.WaitToDo(die2, 1);
        pup.WaitToDo(die3, 2);
        if (currentAnim != "ghost")
        {
            currentAnim = "ghost";
            anim.Play("ghost");
        }
		ider.type = "ghost";
        ider.propagateMe = false;
        ider.interestWithGoat = ider.interestWithoutGoat = -1;
        if (transform.FindChild("Sphere"))
        {
            collider.enabled = false;
            transform.FindChild("Sphere").collider.enabled = true;
        }
    }

    void die3()
    {
        if (currentAnim != "ghost")
        {
            currentAnim = "ghost";
            anim.Play("ghost");
        }
        GameRanker.instance.playerDied(this);

    }

    /// <summary>
    /// Completes the ghost conversion; human ghosts get ghostUpdate while AI ghosts have physics
    /// turned off.
    /// </summary>
    void die2()
    {
        interruptDashOnHit(false, false);
        stunned = false;
        
        turnIntoGhost();
        startDieBoucane();
        if (!isAI)
        {
            pup.SetUpdate(ghostUpdate, "mainUpdate");
        }
        else
        {
            physicsAffected = false;
        }
        rigidbody.velocity = Vector3.zero;

        canControl = true;

        myDashLine.renderer.enabled = false;

        if (currentAnim != "ghost")
        {
            currentAnim = "ghost";
            anim.Play("ghost");
        }
    }

    private void startDieBoucane()
    {
        GameObject particule = Pooled.instantiate("particles/particle_system/AfterBurn");
        particule.transform.parent = transform;
        particule.transform.localPosition = new Vector3(0, 0, 25);
    }
    private void startShockBoucane()
    {
        GameObject particule = Pooled.instantiate("particles/particle_system/AfterShock");
        particule.transform.parent = transform;
        particule.transform.localPosition = new Vector3(0, 0, 25);
    }
    private void startFrostBoucane()
    {
        GameObject particule = Pooled.instantiate("particles/particle_system/AfterFrost");
        particule.transform.parent = transform;
        particule.transform.localPosition = new Vector3(0, 0, 25);
    }

    void turnIntoGhost()
    {
        if (!isGhost)
        {
            currentAnim = "ghost";
            anim.Play("ghost");
            spr.color = new Color(0, 0, 0, 1);
            isGhost = true;
        }
    }

    /// <summary>
    /// Ghost flight: each frame velocity gains input × 22 and is then scaled by 0.97, so it settles
    /// near input × 22 × 0.97 / 0.03, about 711 at full tilt. X triggers the shield burst.
    /// </summary>
    void ghostUpdate()
    {
        if (canControl && !isAI)
        {
            float horAxis = Mathf.Clamp(mp.GetAxis(ControllerAxis.LeftHorizontal) + mp.GetAxis(ControllerAxis.DPADHorizontal), -1, 1);
            float vertAxis = Mathf.Clamp(-mp.GetAxis(ControllerAxis.LeftVertical) - mp.GetAxis(ControllerAxis.DPADVertical), -1, 1);

            rigidbody.velocity = rigidbody.velocity + new Vector3(horAxis, vertAxis, 0) * 22;
            rigidbody.velocity = rigidbody.velocity * .97f;
            if (mp.GetButton(ControllerButton.X))
            {
                if (wasDashing)
                {
                    return;
                }
                wasDashing = true;
                circularSlash();

            }
            else
            {
                wasDashing = false;
            }

            if (horAxis != 0)
            {
                looksStraight = horAxis > 0;
            }
        }
        slashDashCooldown--;
    }

    /// <summary>
    /// Removes itself from "finishGame" and enters the debrief after a random 30–89.
    /// </summary>
    void onFinishGameNotThere()
    {
        GameMaster.caller.CancelListen("finishGame", onFinishGameNotThere);
        PuppetMaster.WaitToDo(finishGameNotThere2, UnityEngine.Random.Range(30, 90));
    }

    void finishGameNotThere2()
    {
        isHiEnough();
    }

    private void spawnElectricCube(int p)
    {
        hitByCross = true;
        GameObject cube = Pooled.instantiate("ElectricCube");
        Vector3 pos = myTrans.position;
        pos.z -= 20;
        cube.transform.position = pos;
        cube.GetComponent<FollowingEffect>().init2(myTrans, p);
    }
    /// <summary>
    /// Starts a geyser dash-through unless one is running: the character snaps onto the propeller's
    /// axis, its collider is disabled and shifted back, and AI routines stop.
    /// </summary>
    public void onGeyser(Propeller prop)
    {
        if (!dashingThrough)
        {
            dashingGeyser = true;
            dashingThroughFront = false;
            dashingThrough = true;
            dashThrough(prop.dir, prop.transform.position);
            if(isGhost)
            {
                sphereCol.enabled = false;
            }
            else
            {
                collider.enabled = false;
            }

            if(isAI)
            {
                collider.enabled = false;
                sphereCol.enabled = false;
                pup.SetUpdate(null, "aiUpdate");
            }
            
            moveColliderBack();

        }
    } 

    /// <summary>
    /// Shifts the active collider 180 along world z into local space, taking it out of the terrain
    /// plane so dash-through passes walls.
    /// </summary>
    protected void moveColliderBack()
    {
        if (!superToto || myGoat != null)
        {
            if (isGhost || isAI)
            {
                sphereCol.center = sphereColliderCenter + new Vector3(0, 0, 180);
            }
            else
            {
                ((BoxCollider)collider).center = origColPos + transform.InverseTransformDirection(new Vector3(0, 0, 180));
            }
        }
        else
        {
            if (isGhost || isAI)
            {
                sphereCol.center = sphereColliderCenter + new Vector3(0, 0, 180);
            }
            else
            {
                ((BoxCollider)collider).center = bigColPos + transform.InverseTransformDirection(new Vector3(0, 0, 180));
            }
        }
    }

    /// <summary>
    /// Frozen look plus an ice cube following for p; live characters become targets of interest
    /// 100.
    /// </summary>
    public void spawnIceCube(int p)
    {
        currentAnim = "frozen";
        anim.Play("frozen");
        GameObject cube = Pooled.instantiate("IceCube");
        Vector3 pos = myTrans.position;
        pos.z++;
        cube.transform.position = pos;
        cube.GetComponent<FollowingEffect>().init2(myTrans, p);
        if (!isDead)
        {
            ider.interestWithGoat = 100;
            ider.interestWithoutGoat = 100;
        }
    }

    /// <summary>
    /// Heavy stun: frozen with physics off for stunHeavyTime, while the stun itself covers heavy
    /// plus normal time. bombed is set after stunFor, so the stun's own unstun timer is scheduled
    /// unless already bombed.
    /// </summary>
    public void heavyStunFor(int stunHeavyTime, int stunNormalTime = 0, bool loseGoat = true)
    {
        if (!isDead)
        {
            ider.interestWithGoat = -50;
        }
        frozen = true;
        stunFor(stunHeavyTime + stunNormalTime, loseGoat);
        if (frozen)
        {
            currentAnim = "idle";
            anim.Play("idle");
        }
        anim.Stop();
        bombed = true;
        vX = vY = 0;
        pup.WaitToDo(unStunHeavy, stunHeavyTime, "heavyStun");
        physicsAffected = false;
    }

    /// <summary>
    /// Ends the frozen part: physics and the update routine return, cross marking clears after 100,
    /// and interest is reset by goat ownership.
    /// </summary>
    void unStunHeavy()
    {
        frozen = false;
        physicsAffected = true;
        pup.WaitToDo(() =>
        {
            hitByCross = false;
        }, 100);
        dashing = dashing2 = false;
        pup.SetUpdate(update, "mainUpdate");
        if (!isDead)
        {
            if (theOneWithTheGoat != this)
            {
                ider.interestWithGoat = -300;
            }
            else
            {
                ider.interestWithGoat = 0;
            }
        }
        ider.interestWithoutGoat = -1;
        if (stunned)
        {
            currentAnim = "stunned";
            anim.Play("stunned");
        }
    }

    /// <summary>
    /// Splits the lost points into coins that are thrown out progressively after a delay
    /// </summary>
    void distributeOverTime(int pointsLost, int delay, int time, MainChar target = null)
    {
        ptsLostTarget = target;
        int totalLost = pointsLost;
        List<int> coins = new List<int>();

        int num200 = (pointsLost - 100) / 200;
        pointsLost -= num200 * 200;

        int num50 = (pointsLost - 25) / 50;
        pointsLost -= num50 * 50;

        int num10 = pointsLost / 10;
        while (num200-- > 0)
        {
            coins.Add(3);
        }
        while (num50-- > 0)
        {
            coins.Add(2);
        }
        while (num10-- > 0)
        {
            coins.Add(1);
        }

        pointsLostList = coins;
        numToDistributeToDate = 0;
        numCoinsToDistributePerFrame = (float)coins.Count / (float)time;

        pup.WaitToDo(() =>
        {
            beginLoseCoins(time);
        }, delay, "distCoin1");
        pup.WaitToDo(() =>
        {
            showPointsLost(totalLost);
        }, (int)(delay + time * .8f), "distCoin2");
    }

    void beginLoseCoins(int time)
    {
        blink.Blink(45, 2);
        pup.SetUpdate(distributeCoinsOverTimeUpdate, "distCoin");
        pup.WaitToDo(endLoseCoin, time, "distCoin1");
    }

    /// <summary>
    /// Accumulates fractional coins per frame and spawns only whole ones, carrying the remainder.
    /// </summary>
    void distributeCoinsOverTimeUpdate()
    {
        numToDistributeToDate += numCoinsToDistributePerFrame;
        if (numToDistributeToDate >= 1)
        {
            distributeNumCoins((int)numToDistributeToDate, ptsLostTarget);
            numToDistributeToDate -= (int)numToDistributeToDate;
        }
    }

    /// <summary>
    /// Flushes any coins left at the end of the distribution time.
    /// </summary>
    void endLoseCoin()
    {
        pup.SetUpdate(null, "distCoin");
        distributeNumCoins(pointsLostList.Count, ptsLostTarget);
    }

    /// <summary>
    /// Spawns p coins picked at random from the pending tiers, each at a random angle and a speed
    /// rising by 15 per coin. Coins aimed at a target are slower and decay faster, and lower tiers
    /// draw slightly further back in z.
    /// </summary>
    void distributeNumCoins(int p, MainChar target)
    {
        float alpha = UnityEngine.Random.value * 200;
        float speed = .967f;
        float sp = 800;
        if (target == null)
        {
            sp = 1200;
            speed = .99f;
        }
        while (p-- > 0 && pointsLostList.Count > 0)
        {
            int rand = (int)(UnityEngine.Random.value * pointsLostList.Count);

            int pts = pointsLostList[rand];

            pointsLostList.RemoveAt(rand);
            GameObject go = Pooled.instantiate("Coin");

            Vector3 pos = transform.position;
            pos.y += 10;
            pos.z = 140 - pts;
            go.transform.position = pos;
            alpha += UnityEngine.Random.Range(40, 15);

            sp += 15;
            float speed2 = UnityEngine.Random.Range(sp, sp + 600);

            float coinVX = Mathf.Cos(alpha) * speed2;
            float coinVY = Mathf.Sin(alpha) * speed2;
            float coinSpeed = speed + UnityEngine.Random.Range(-.01f, .01f);

            go.GetComponent<PointsOrb>().spawn(coinVX, coinVY, coinSpeed, pts, target, true, false, hitByCross, false, false);
        }
    }

    /// <summary>
    /// Geyser directions: 1 up, 2 left, 3 down, 4 right. The character is aligned with the
    /// propeller on the perpendicular axis before the push.
    /// </summary>
    private void dashThrough(int dir, Vector3 propPos)
    {
        Vector3 pos = transform.position;
        Vector3 d = Vector3.zero;
        switch (dir)
        {
            case 1:
                d = new Vector3(0, 1);
                pos.x = propPos.x;
                break;
            case 2:
                d = new Vector3(-1, 0);
                pos.y = propPos.y;
                break;
            case 3:
                d = new Vector3(0, -1);
                pos.x = propPos.x;
                break;
            case 4:
                d = new Vector3(1, 0);
                pos.y = propPos.y;
                break;
        }

        transform.position = pos;
        dashBeginJeyser(d);
    }

    /// <summary>
    /// Reflects walking or dash velocity off the collider's surface and arms overrideOnLand so the
    /// matching contact callback does not end the motion.
    /// </summary>
    void bounceOff(Collider col)
    {
        Vector3 normal = GetNormalOfHit(col);

        if (!dashing)
        {
            Vector3 currentSpeed = new Vector3(vX, vY);
            if (wasJumping)
            {
                normal *= 1.1f;
            }
            currentSpeed = Vector3.Reflect(currentSpeed, normal*1.1f);
            vX = currentSpeed.x;
            vY = currentSpeed.y;
        }
        else
        {
            Vector3 currentSpeed = new Vector3(dashVX, dashVY);
            currentSpeed = Vector3.Reflect(currentSpeed, normal);
            dashVX = currentSpeed.x;
            dashVY = currentSpeed.y;


            Vector3 vec = new Vector3(dashVX, dashVY);


            Vector3 rot;



            if (looksStraight)
            {
                rot = Quaternion.FromToRotation(Vector3.up, vec).eulerAngles;
            }
            else
            {
                rot = -Quaternion.FromToRotation(Vector3.up, vec).eulerAngles;
            }

            rot.y = transform.rotation.eulerAngles.y;

            transform.rotation = Quaternion.Euler(rot);

            setPosOnRotation();

            posList.Clear();
            myDashLine.transform.localScale = new Vector3();
        }
        overrideOnLand = true;

        forceUnground();
    }


    /// <summary>
    /// Parents the character to the bubble and switches to updateBubble. The bubble inherits 60
    /// times the character's velocity, and followers attach to it.
    /// </summary>
    public void getTrapped(TrappingBubble bub)
    {
		bub.grab(this);
		bub.rigidbody.velocity += new Vector3(vX * 60, vY * 60);
		myDashLine.renderer.enabled = false;
		myTrans.parent = bub.transform;
		pup.SetUpdate(updateBubble, "mainUpdate", 0, false);

		myBubble = bub;
		physicsAffected = false;
		
		if(myPowerup)
		{
			myPowerup.beginFollow(bub.transform, false);
		}
		if(hasTheGoat)
		{
            if(myPowerup == false)
            {
                myGoat.beginFollow(bub.transform, false);
            }
			curSize = 1;
		}
        
    }

    /// <summary>
    /// Starts the bubble release animation and frees the character after 20.
    /// </summary>
    void releaseFromBubble0()
    {
        canControl = false;
        myBubble.beginRelease();
        pup.WaitToDo(releaseFromBubble, 20, "releaseBubble");
        if (currentAnim != "idle")
        {
            currentAnim = "idle";
            anim.Play("idle");
        }
    }

    /// <summary>
    /// Unparents from the bubble and returns to normal play. Followers go back to topOfHead, and
    /// outside "Explosive Goat" a short stun of 30 follows unless frozen.
    /// </summary>
    public void releaseFromBubble()
    {
        if (myBubble == null)
        {
            return;
        }
        canControl = true;
        if (dashing)
        {
            cancelDash();
        }
        
        myBubble.release();
        myBubble = null;
        myTrans.parent = null;

		curSize = 1;
        pup.CancelWaitToDo("finishInBubble");
        pup.SetUpdate(update, "mainUpdate", 0, false);
        
		if(!frozen)
		{
			physicsAffected = true;
		}

        
        if (myPowerup)
        {
            myPowerup.beginFollow(topOfHead, false);
        }
		if(hasTheGoat)
		{
            if (myPowerup == false)
            {
                myGoat.beginFollow(topOfHead, false);
            }
			curSize = 1;
		}

        Vector3 rot = myTrans.rotation.eulerAngles;
        rot.z = 0;
        myTrans.rotation = Quaternion.Euler(rot);

		if(!frozen && FPI.sessionStats.currentMode != "Explosive Goat")
        stunFor(30, false);
        
    }

    /// <summary>
    /// Bubble routine: the body is kept still while input steers the bubble. A fresh A press kicks
    /// it (next kick after 4, kick phase ends after 10), and otherwise the stick pushes it with a
    /// slight downward bias. Example with cSpeed 5 and full right: kick 0.91, push 0.78.
    /// </summary>
    protected virtual void updateBubble()
    {
        vX = vY = 0;
        Vector3 rot = myTrans.rotation.eulerAngles;
        rot.z = 0;
        myTrans.rotation = Quaternion.Euler(rot);

        if (!stunned)
        {
            if (canControl && !isAI)
            {

                float horAxis = mp.GetAxis(ControllerAxis.LeftHorizontal) + mp.GetAxis(ControllerAxis.DPADHorizontal);

                float vertAxis = -mp.GetAxis(ControllerAxis.LeftVertical) - mp.GetAxis(ControllerAxis.DPADVertical);

                if (horAxis != 0)
                {
                    if (horAxis > 0)
                    {
                        looksStraight = true;
                    }
                    else
                    {
                        looksStraight = false;
                    }
                }

                if (horAxis * horAxis + vertAxis * vertAxis > .4f)
                {
                    if (currentAnim != "walk")
                    {
                        currentAnim = "walk";

                        anim.Play("walk");
                    }
                }
                else
                {
                    if (currentAnim != "idle")
                    {
                        currentAnim = "idle";


                        anim.Play("idle");
                    }
                }
            	
                if (myGoat != null && myMultiplierShower == null && horAxis != 0)
                {
                    if (horAxis > 0)
                    {
                        myGoat.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        myGoat.transform.localScale = new Vector3(1, 1, 1);
                    }
                }

                if (bleeding)
                {
                    horAxis *= .5f + bleedingAdvantage * .05f;
                    vertAxis *= .5f + bleedingAdvantage * .05f;
                }

                if (mp.GetButton(ControllerButton.A) && !isAI)
                {
                    if (!wasJumping && !dashInBubbleCooldown)
                    {

                        dashInBubbleCooldown = true;
						dashingInBubble = true;
						pup.WaitToDo(canRedash, 4);
						pup.WaitToDo(undashInBubble, 10);
						horAxis = (cSpeed * horAxis * .1f + horAxis * .9f) * .65f; 
						vertAxis = (cSpeed * vertAxis * .1f + vertAxis * .9f ) * .65f;
						myBubble.getKickedFromInside(horAxis, vertAxis);
						wasJumping = true;
					}
				}
				else
				{


					if(!dashingInBubble){   
						horAxis = (cSpeed * horAxis * .05f + horAxis * .95f) * .65f; 
						vertAxis = (cSpeed * vertAxis * .05f + vertAxis * .95f )* .65f;
                        vertAxis -= .1f;
						myBubble.getPushed(horAxis, vertAxis);
					}
					wasJumping = false;
				}


                dashControl();

            }
        }
        if (hasTheGoat || (myGoat && myGoat.team))
            slashDashCooldown--;
    }

    protected void undashInBubble()
	{
		dashingInBubble = false;
	}

	void canRedash()
	{
		
		dashInBubbleCooldown = false;
	}

    /// <summary>
    /// Burning blocks dashing for 300 and tints the sprite red.
    /// </summary>
    void burn()
    {
        lSpdX = vX > 0 ? 1 : -1;
        burned = true;
        pup.WaitToDo(unburn, 300, "unburn");
        spr.color = new Color(1, .3f, .3f);
    }

    void unburn()
    {
        burned = false;
        spr.color = Color.black;
    }

    /// <summary>
    /// Launches Toto in an unnatural way (pulling him by an unknown attraction source)
    /// Gives him a small boost vertically to help
    /// </summary>
    /// <param name="diff"></param>
    void expedite(Vector2 diff)
    {
        if(frozen)
        {
            return;
        }
        vX *= .4f;
        vY *= .4f;

        forceUnground();

        if (!isUI && isCloneOf == null)
        {
            myStats.expeditionForce += diff.magnitude;
        }

        pup.WaitToDo(() =>
        {
            vX += diff.x;
            vY += diff.y + 5;
            transform.Translate(new Vector3(0, 5, 0), myTrans.parent);
            if (!isGhost)
            {
                if (myBubble)
                {
                    myBubble.rigidbody.velocity = new Vector3(diff.x * 60, diff.y * 60, 0);
                }
                forceUnground();
            }
            else
            {
                rigidbody.velocity = new Vector3(diff.x * 60, diff.y * 60, 0);
            }
        }, 0);
    }
    /// <summary>
    /// Stuns and launches directly away from the toucher at speed 44.
    /// </summary>
    void getBlownAway(MonoBehaviour toucher)
    {
        if (frozen)
        {
            return;
        }
        stunFor(30, true);
        Vector3 vec = toucher.transform.position;
        Vector3 vec2 = transform.position;
        Vector2 vec3 = ((Vector2)(vec2 - vec)).normalized * 44;
        vX = vec3.x;
        vY = vec3.y;
        forceUnground();
    }

    /// <summary>
    /// Being hit. A goat carrier loses the goat to the hitter, is launched away at 25 with at least
    /// some upward push, and is stunned 100 (70 as superToto). Others are thrown opposite to the
    /// hitter's speed and stunned 40 (30). Invincibility or an own aura without the goat blocks it.
    /// </summary>
    void onHitByPlayer(Vector2 impactSpeeds, MainChar hitter)
    {
        if (isInvincible || (inAura && myAura && (myGoat == null || myGoat.team)))
        {
            return;
        }
        cancelDash();
        forceUnground();
        if (hasTheGoat)
        {
            if (FPI.sessionStats.currentMode != "Collector" && !isUI && GameRanker.instance.bestScore <= GameRanker.instance.teamScore(allegiance))
            {
                hitter.myStats.crownHunter += 40;
            }
            if (hitter.isPowerGhost && hitter.dashingThroughFront)
            {
                hitter.transform.position = transform.position;
            }
            if (!isGhost)
                hitter.hitTheOneWithTheGoat();
            Vector2 vec = new Vector2(transform.position.x, transform.position.y)
                - new Vector2(hitter.transform.position.x, hitter.transform.position.y);

            vec.y += 8;
            if (vec.y < 3)
            {
                vec.y = 3;
            }
            vec.Normalize();
            vec = vec * 25;

            

            expedite(vec);
			if(!superToto)
            	stunFor(100);
			else
				stunFor(70);

        }
        else
        {
            expedite(-impactSpeeds);

			if(!superToto)
            	stunFor(40);
			else
				stunFor(30);
        }
        
        this.hitter = hitter;
    }

    void hitTheOneWithTheGoat()
    {
        AcquireGoat(FollowingGoat.instance);
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            FollowingGoat.instance.resetAll();
        }
    }

    /// <summary>
    /// Unpacks a deferred hit: element 0 is the impact vector and element 2 the hitter.
    /// </summary>
    void hitRetard(object[] obj)
    {
        onHitByPlayer((Vector2)obj[0], (MainChar)obj[2]);
    }

    void onTouchedTrap()
    {
    }
    /// <summary>
    /// Stuns for time, quartered in "Assassin Goat" and halved in "Explosive Goat" (100 becomes 25
    /// or 50). A carrier loses the goat when loseGoat is set, and invincibility afterwards follows
    /// loseGoat. While bombed, the unstun timer comes from the heavy stun instead.
    /// </summary>
    public virtual void stunFor(int time, bool loseGoat = true)
    {
        if (FPI.sessionStats.currentMode == "Assassin Goat")
        {
            time = (int)(time * .25f);
        }
        if(FPI.sessionStats.currentMode == "Explosive Goat")
        {
            time = (int)(time * .5f);
        }
        if (dashing)
        {
            interruptDashOnHit(false);
        }
        if(dashingThrough)
        {
            if (!isAI || !isPowerGhost)
            {
                unDashThrough();
                unDashThrough2();
            }
        }
        
        if (hasTheGoat && loseGoat && !isGhost)
        {
			justLostTheGoat = true;
            loseTheGoat();
        }
        else
        {
            stunned = true;

            if (!isGhost)
            {
                currentAnim = "stunned";
                anim.Play("stunned");
            }
        }
        if(!bombed)
        {
            airFrict = frictY;
            pup.WaitToDo(unstun, time, "stun");
        }
        if(!isDead)
        {
            ider.interestWithGoat = -100;
        }

        pup.CancelWaitToDo("startControllingClone");
        isInvincible = loseGoat;
    }

    /// <summary>
    /// Drops the goat: restores speed, size and AI interest, and throws half the carry's earned
    /// points as coins (300 earned gives 150). The drill and aura are reactivated, and clones are
    /// rebuilt when bundled. In "Explosive Goat" the bubble is released and moved far away.
    /// </summary>
    public void loseTheGoat()
    {
        affectPhysics();
        pup.CancelWaitToDo("afterSlash");
        
        gateCollider.enabled = false;
        onGround = false;
        if (!myGoat.fake)
        {
            stunned = true;
            currentAnim = "stunned";
            anim.Play("stunned");
        }
        hasTheGoat = false;
        hitGoatCollider = false;
        cSpeed = normalSpeed;
		if(pup.GetTween("slowDown") != null)
        	pup.GetTween("slowDown").Kill();

		int losePoints = (int)(goatPoints2 * .5f);

        if (!myGoat.fake)
        {
            distribute(losePoints);
        }
        myGoat = null;
        goatPoints2 = 0;

        if (myPowerup != null && myPowerup.type == "Aura")
        {
            myPowerup.onLand = activateAura3;
            myPowerup.diff = -20;
            myPowerup.beginFollow(topOfHead, false);
        }
        if(!isDead)
        {
            ider.interestWithoutGoat = -1;
            ider.interestWithGoat = -300;
        }

        if (myDrill != null)
        {
            myDrill.GetComponent<Drill>().activate();
        }

        TrappingBubble trap = myBubble;
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            isTheOneKnocking = false;
            if (trap)
            {
                releaseFromBubble();
                trap.transform.Translate(new Vector3(10000, 10000));
                trap = null;
            }
        }

        if (isBundled)
        {
            makeClones();
        }
		// myBubble is nulled so the curSize setter sizes the body as unbubbled, then the bubble
		// reference is restored.
		myBubble = null;
		curSize = 1;
		myBubble = trap;
    }

    /// <summary>
    /// Bundle power: five clones of the same kind (AI or human), kept apart each frame by the
    /// disperse routine.
    /// </summary>
    protected virtual void makeClones()
    {
        if(isAI)
        {
            int i = 5;
            myClonesAI = new List<MainCharAI>();
            while(i-- > 0)
            {
                createTotoAI();
            }
            pup.SetUpdate(disperseTotosAI, "disperseTotos");
        }
        else
        {
            int i = 5;
            myClones = new List<MainChar>();
            while (i-- > 0)
            {
                createToto();
            }
            pup.SetUpdate(disperseTotos, "disperseTotos");
        }
    }

    /// <summary>
    /// Re-arms the aura after the goat is dropped; its collider turns on after 30.
    /// </summary>
    void activateAura3()
    {
        activeAura = true;
        inAura = true;
        pup.WaitToDo(activateAura2, 30, "activateAura");
    }

    void activateAura2()
    {
        if (myAura)
        {
            myAura.collider.enabled = true;
        }
    }

    /// <summary>
    /// Place random points on screen that will be picked up later (coin picked up in the world)
    /// </summary>
    /// <param name="pointsLost"></param>
    void distribute(int pointsLost, MainChar target = null, bool direct = false, bool overTime = false)
	{
        if (FPI.sessionStats.currentMode == "Assassin Goat" || FPI.sessionStats.currentMode == "Explosive Goat")
        {
            return;
        }
        List<int> pointsLostList = new List<int>();
        if (!direct)
        {

            int num200 = (pointsLost - 100) / 200;
            pointsLost -= num200 * 200;

            int num50 = (pointsLost - 25) / 50;
            pointsLost -= num50 * 50;

            int num10 = pointsLost / 10;
            while (num200-- > 0)
            {
                pointsLostList.Add(3);
            }
            while (num50-- > 0)
            {
                pointsLostList.Add(2);
            }
            while (num10-- > 0)
            {
                pointsLostList.Add(1);
            }
        }
        else
        {
            if (pointsLost == 3)
            {
                pointsLostList.Add(0);
            }
            else if (pointsLost == 10)
            {
                pointsLostList.Add(1);
            }
        }

        float alpha = UnityEngine.Random.value * 200;
        float speed = .967f;
        float sp = 650;
        while (pointsLostList.Count > 0)
        {
            int rand = (int)(UnityEngine.Random.value * pointsLostList.Count);

            int pts = pointsLostList[rand];

            pointsLostList.RemoveAt(rand);
            GameObject go = Pooled.instantiate("Coin");

            Vector3 pos = transform.position;
            pos.y += 10;
            pos.z += (5-pts);
            go.transform.position = pos;
			alpha += UnityEngine.Random.Range(40, 15);

            sp += 15;
            float speed2 = UnityEngine.Random.Range(sp, sp + 400);

            float vX = Mathf.Cos(alpha) * speed2;
            float vY = Mathf.Sin(alpha) * speed2;
            float coinSpeed = speed + UnityEngine.Random.Range(-.01f, .01f);
            
            go.GetComponent<tk2dSprite>().color = Color.black;
            go.GetComponent<PointsOrb>().spawn(vX, vY, coinSpeed, pts, target, false, false, false, false, false);
            
        }
	}

	/// <summary>
	/// Darker colour per bound player 1–4; any other value returns the all-zero default colour.
	/// </summary>
	public Color SaturatedColor{
		get{
			Color m_col = new Color();
			if(mpmyPlayer == 1){
				m_col = new Color(0,.2f,.41f);
			} else if(mpmyPlayer == 2){
				m_col = new Color(.7f,0,0);
			} else if(mpmyPlayer == 3){
				m_col = new Color(.52f,.42f,0);
			} else if(mpmyPlayer == 4){
				m_col = new Color(0,.5f,0);
			}
			return m_col;
		}
	}

    /// <summary>
    /// Ends any dash without impact effects: stops dash-through and the redash watcher, restores
    /// collider (or keeps the shifted one while overlapping terrain), rotation and scale, and
    /// returns to the normal or ghost routine.
    /// </summary>
    protected void cancelDash()
    {
        pup.SetUpdate(null, "checkIfDashDiffDir");
        if(dashingThrough)
        {
            if (!isAI || !isPowerGhost)
            {
                unDashThrough();
                unDashThrough2();
            }
        }
        if (dashing)
        {
            vX = vY = 0;
            canDash = false;
            if (!isPowerGhost && !inFrontOfCollision())
            {
                if (!superToto)
                {
                    ((BoxCollider)collider).size = origSize;
                    ((BoxCollider)collider).center = origColPos;
                }
                else
                {
                    ((BoxCollider)collider).size = bigSize;
                    ((BoxCollider)collider).center = bigColPos;
                }
            }
            else if (!isAI || !isPowerGhost)
            {
                unDashThrough();
            }
        }
        onGround = false;
        Vector3 rot = transform.rotation.eulerAngles;
        rot.z = 0;
        transform.rotation = Quaternion.Euler(rot);

        setPosOnRotation();

        dashing = false;

        Vector3 scale = transform.localScale;
        if (gravityInverted)
        {
            scale.y = -Mathf.Abs(scale.y);
        }
        else
        {
            scale.y = Mathf.Abs(scale.y);
        }
        transform.localScale = scale;

        pup.CancelWaitToDo("dashing");

        if (!frozen)
        {
            physicsAffected = true;
        }
        if (!isGhost)
        {
            pup.SetUpdate(update, "mainUpdate", 0, false);
        }
        else
        {
            currentAnim = "ghost";
            anim.Play("ghost");

            pup.SetUpdate(ghostUpdate, "mainUpdate", 0, false);
        }

        myDashLine.renderer.enabled = false;

        transform.FindChild("attackCollision").collider.enabled = false;


    }

    /// <summary>
    /// Ends a stun: restores air friction and interest values, and clears hit state. After a bomb,
    /// coin pickup is disabled for one tick. Invincibility lasts 30 more.
    /// </summary>
    public virtual void unstun()
    {
        airFrict = origAirFrict;
        if (bombed)
        {
            Vector3 pos = collectorCol.center;
            pos.z = 100000;
            collectorCol.center = pos;
            pup.WaitToDo(() =>
            {
                pos = collectorCol.center;
                pos.z = 0;
                collectorCol.center = pos;
            }, 1);
        }
        if(!isDead)
        {
            if(theOneWithTheGoat != this)
            {
                ider.interestWithGoat = -300;
            }
            else
            {
                ider.interestWithGoat = 0;
            }
        }
        justLostTheGoat = false;
		stunned = false;
        bombed = false;
        hitter = null;
        if(isInvincible)
        {

            PuppetMaster.WaitToDo(unInvincible, 30);
            spr.color = new Color(0, 0, 0, 1);
        }
    }

    /// <summary>
    /// Releases the press lock and jumps if the button was pressed within the last 5 frames.
    /// </summary>
    public void canPressNow()
    {
        canPress = true;
        if (lastPressedTime < 5 && !uiToto)
        {
            jump();
        }
    }

    public override void jump()
    {
        if (dashing)
        {
            cancelDash();
        }
        base.jump();
    }

    /// <summary>
    /// Jumps feed the hyperactive stat like dashes and refund both dashes.
    /// </summary>
    protected override void beginJump()
    {
        if (!isUI)
        {
            myStats.hyperactive += myStats.hyperactiveCountDown;
            myStats.hyperactiveCountDown *= .75f;
            myStats.hyperactiveCountDown += 30;
        }
        AudioController.Play("Jump");
        numDashes = 0;
        base.beginJump();
    }

    void unInvincible()
    {
        isInvincible = false;
        slashInvincible = false;
    }

	void givePoints(int pointsLost, MainChar killer)
	{
		if(finalDash)
		{
            return;
		}
		killer.points += pointsLost;
	}

    /// <summary>
    /// Binds the controller slot and its bound colour, then runs start.
    /// </summary>
    internal void setPlayer(int player)
    {
        GetComponent<MultiPlayerInterface>().myPlayer = player;
        mpmyPlayer = FPI.sessionStats.playerBind[player - 1];
        player--;
        start();
    }

    internal void receiveTrapCurrency()
    {
    }

    /// <summary>
    /// Takes a goat. Clones forward to their original. The real goat also hands a team goat to the
    /// first teammate found, or removes it when none is left. The carrier is bubbled if a
    /// TrappingBubble exists, followers are reattached, and the pickup award is paid. A slow-down
    /// tween then drains speed and grows size. The method ends with the automatic shield burst.
    /// </summary>
    internal virtual void AcquireGoat(FollowingGoat goat)
    {
		if(FPI.currentInfo.systemName == "level_03_mine")
		{
			GameMaster.caller.Call("particlesFromTopSmallExplo");

		}

		if (isCloneOf != null)
		{
			isCloneOf.AcquireGoat(goat);
			return;
		}
		if (myGoat != null)
		{
			return;
		}
		
		if (!goat.fake && !goat.team && !isCloneOf)
		{
            FollowingGoat.instance = goat;
			gateCollider.enabled = true;
			hasTheGoat = true;

            if (FPI.sessionStats.currentMode != "Explosive Goat")
            {
                GoatPin.inst.show(GameRanker.instance.getAvatar(this));

            }

			int i = PointsOrb.chars.Length;

			bool hasSomeoneleft = false;
			while(i-- > 0)
			{
				MainChar ts = PointsOrb.chars[i];
				if(ts.allegiance == allegiance && ts != this && ts.isCloneOf == null)
				{
					hasSomeoneleft = true;
					bool initial = FollowingGoatTeam.inst == null;
					FollowingGoat goat2 = FollowingGoatTeam.getGoat();
					if(initial)
					{
						goat2.transform.position = goat.transform.position;
					}
					FollowingGoatTeam.switchGoat();
					goat2.beginFollow(ts.topOfHead, true);
					ts.AcquireGoat(goat2);
					break;
				}
			}

			if(!hasSomeoneleft)
			{
				FollowingGoatTeam.deleteGoat();
			}
		}


        goat.myMaster = this;
        myGoat = goat;
        if (dashingThrough)
        {
            dashingThrough = false;
            unDashThrough();
            unDashThrough2();

        }


        if (TrappingBubble.instance != null && !myGoat.team)
        {
            TrappingBubble.instance.trap(this);

            if (myPowerup)
            {
                myGoat.beginFollow(myPowerup.topOfHead, true);
                if (myPowerup.type == "Aura")
                {
                    myPowerup.beginFollow(myTrans, false);
                }
                myGoat.diff = 0;
            }
            else
            {
                myGoat.beginFollow(TrappingBubble.instance.transform, true);
                curSize = curSize;
            }
        }
        else if (myPowerup)
        {
            myGoat.beginFollow(myPowerup.topOfHead, true);
            if (myPowerup.type == "Aura")
            {
                myPowerup.beginFollow(topOfHead, false);
            }
            myGoat.diff = 0;
        }
        else
        {
            myGoat.beginFollow(topOfHead, true);
            myGoat.diff = 0;
            curSize = curSize;
        }

        if (myDrill != null)
        {
            myDrill.GetComponent<Drill>().deactivate();
        }

		
		pup.CancelWaitToDo("unparalyze");
        if (FPI.sessionStats.currentMode == "Assassin Goat")
        {
            slashDashCooldown = 60;
        }
        else
        {
            slashDashCooldown = 0;
        }

        if (!isUI)
        {
            myStats.goatTime += 4;
            myStats.goatTimeOneTime = 0;
            
        }
        canControl = true;
		physicsAffected = true;
        
        incrementPtsOverTime = 0;
        goatCountDown = 30;
        if (!goat.team)
        {
            // Pickup award is 50 + (rank + 1) × 50: rank 0 gives 100, rank 3 gives 250. The
            // session's first goat gives 200 instead; otherwise a player with 0 points gets 50. It
            // is halved while an OrbEgg exists.
            goatPoints = 50 + (currentRanking + 1) * 50;
            if (!FPI.firstTimeGoat)
            {
                if (points == 0)
                {
                    goatPoints = 50;
                }
            }
            else
            {
                FPI.firstTimeGoat = false;
                goatPoints = 200;
                addSkills(100);
            }
            if (OrbEgg.inst != null)
            {
                goatPoints = goatPoints / 2;
            }
            AudioController.Play("Goat_Collect");

            if (!myGoat.fake)
            {
                theOneWithTheGoat = this;
				if(FPI.sessionStats.currentMode != "Explosive Goat")
				{
					ider.interestWithoutGoat = 120;
				}
				else
				{
					ider.interestWithoutGoat = 500;
				}
                ider.interestWithGoat = 0;

                if (FPI.sessionStats.currentMode != "Explosive Goat")
                {
                    GameMaster.caller.Call("nestTouched");
                }
                
				GameMaster.caller.Call("GoatCarrierChanged0");
                if(finalDash)
                {
                    return;
                }
                if (FPI.sessionStats.currentMode != "Assassin Goat" && FPI.sessionStats.currentMode != "Explosive Goat")
                {
                    points += goatPoints;
                    receiveGoatPoints(goatPoints);
                }
            }
        }
        else
        {
            ider.interestWithGoat = -1;
            ider.interestWithoutGoat = -1;
        }
        
        goatPoints2 = goatPoints;
        if (isBundled)
        {
            disappearMyClones();
        }
        if (dashing)
        {
            cancelDash();
        }

        onGround = false;

        cSpeed = goatSpeed;

        if (isAI)
        {
            cSpeed += difficulty * .7f;
        }

        if (realEasy)
        {
            cSpeed = 4;
        }

        hitGoatCollider = true;


        float advantage = calculateAdvantage(null);

        if (FPI.sessionStats.currentMode != "Explosive Goat" && FPI.sessionStats.currentMode != "Assassin Goat")
        {
            curSize = 1;
            if (!isAI)
            {
                // Over 14 + advantage × 10 seconds the carrier slows to 0.5 and grows to 1.5. AI
                // uses 6 + advantage × 6 + difficulty × 4 seconds (18 at difficulty 3 and no
                // advantage) and a floor speed that rises with difficulty.
                pup.Tween(this, 14 + (advantage * 10), new TweenParms().Prop("cSpeed", .5f).Prop("curSize", 1.5f).Ease(EaseType.EaseInOutSine), "slowDown");
            }
            else
            {
                pup.Tween(this, realEasy ? .1f : (6 + (advantage * 6) + difficulty * 4), new TweenParms().Prop("cSpeed", 1.3f + difficulty * .5f).Prop("curSize", 1.5f).Ease(EaseType.EaseInOutSine), "slowDown");
            }
        }
        else
        {
            // Bomb and assassin modes skip the tween and size the carrier by the ranker's
            // handicap.
            curSize = 1.5f - .5f * GameRanker.instance.getBombHandicap(this);
        }
        

        if (myPowerup != null && myPowerup.type == "Aura" && myAura != null)
        {
            myPowerup.diff = 0;
            myAura.collider.enabled = false;
            activeAura = false;
            inAura = false;
            pup.CancelWaitToDo("activateAura");
        }
        if(bleeding && !isUI)
        {
            myStats.slowPoints += 200;
        }

        circularSlash(true);
        GameMaster.camShaker.shock(20, 20, 20, 7, .5f);
    }
    /// <summary>
    /// Applying a size updates scale, colliders and follower offsets; assigning curSize to itself
    /// re-applies the current size after state changes. SuperToto overrides the value (1 with the
    /// goat, otherwise 2 + bonus × 0.15 with 25 percent more jump). The sphere radius is 15 /
    /// ((size + 1) / 2): 15 at size 1, 12 at 1.5. A bubbled carrier scales the body to 0.6 + 0.4 ×
    /// size and the bubble to size / 1.2.
    /// </summary>
    public float curSize
    {
        get
        {
            return _curSize;
        }
        set
        {
            jumpSpeed = origJump;
            float targetDiff = 0;
            _curSize = value;

            if (superToto)
            {
                Vector3 v = myTrans.position;
                if (hasTheGoat)
                {
                    value = 1;
                    v.z = 136;
                    ((BoxCollider)collider).size = origSize;
                    if (!dashingThrough && !isPowerGhost)
                    {
                        ((BoxCollider)collider).center = origColPos;
                    }
                }
                else
                {
                    value = superTotoSize + bonusAdvantage * .15f;
                    v.z = 135;
                    jumpSpeed = origJump * 1.25f + bonusAdvantage * .05f;
                    ((BoxCollider)collider).size = bigSize;
                    if (!dashingThrough && !isPowerGhost)
                    {
                        ((BoxCollider)collider).center = bigColPos;
                    }
                }

                myTrans.position = v;
            }

            if (sphereCol != null)
            {
                sphereCol.radius = 15 / ((value + 1) * .5f);
            }
            if (myBubble == null || !hasTheGoat || goatLost)
            {


                Vector3 scale = Vector3.one * value;
                scale.z = 1;
                targetDiff = 20 * value;

                if (gravityInverted)
                {
                    scale.y *= -1;
                }
                myTrans.localScale = scale;
            }
            else
            {
                Vector3 scale = Vector3.one * (.6f + value * .4f);
                scale.z = 1;

                if (gravityInverted)
                {
                    scale.y *= -1;
                }

                myBubble.transform.localScale = Vector3.one * value / 1.2f;

                targetDiff = 2 + 32 * value;
                myTrans.localScale = scale;

            }
            // Out of a bubble, followers use no extra offset; only a bubbled body keeps the
            // computed one.
            if (myBubble == null)
            {
                targetDiff = 0;
            }
            if (myPowerup)
            {
                myPowerup.diff2 = targetDiff;
            }
            else if (myGoat)
            {
                myGoat.diff = targetDiff;
            }
            diff = targetDiff;
        }
    }

    /// <summary>
    /// Catch-up factor in -1..1: positive when this player's skill is below the average (or the
    /// given opponent). Example: average 1000, own 500 gives 0.6; with the best score at half the
    /// target, 0.6 × 0.8 + 0.6 × 0.5 × 0.2 = 0.54.
    /// </summary>
    public float calculateAdvantage(MainChar other = null)
    {
        
        float skillzAvg = other == null ? avgSkillz : other.mySkillz;
        float bonus = (skillzAvg - mySkillz) * .0012f;

        bonus = bonus * .8f + bonus * ((float)GameRanker.instance.bestScore / (float)GameRanker.instance.targetScore) * .2f;
        
        return Mathf.Clamp(bonus, -1f, 1f);
    }

    /// <summary>
    /// Switches the game to the alternative state next tick and back after 14; if something else
    /// changed gameState meanwhile, only playState is restored.
    /// </summary>
    void StopRightThere()
    {
        PuppetMaster.WaitToDo(() =>
        {

            GameMaster.playState = GameMaster.gameState = ActiveState.PlayAlternative;
        }, 0);

        PuppetMaster.WaitToDo(unStop, 14);
    }

    void unStop()
    {
        if(GameMaster.gameState == ActiveState.PlayAlternative)
        {
        	GameMaster.playState = GameMaster.gameState = ActiveState.Play;
        }
        else
        {
            GameMaster.playState = ActiveState.Play;
        }
    }

    /// <summary>
    /// Goat scoring tick, once every 31 frames. It awards 10 + level × 10 plus the first-place
    /// bonus (level 3 gives 40; 10 less in the breeding nest level), doubled by x2, and adds skill.
    /// Points go on screen and to the total except in assassin or bomb modes. An OrbEgg halves them
    /// and shortens its timer.
    /// </summary>
    void goatUpdate()
	{
		if (myGoat == null)
		{
			return;
		}
		
		if (goatCountDown-- <= 0 && !myGoat.team)
		{
			int level = currentRanking + 1;


			if(level != 1)
			{
				incrementPtsOverTime = 0;
			}

            int addPts = 10 + level* 10 + (int)incrementPtsOverTime;
			if(FPI.currentInfo.systemName == "level_13_BreedingNest")
			{
				addPts -= 10;
			}
            
            addSkills(FPI.currentInfo.systemName == "level_13_BreedingNest" ? 10 : (20 + (level - 1) * 5 + (int)incrementPtsOverTime));
            if(level == 1)
            incrementPtsOverTime += .5f;
            if (x2)
			{
				addPts *= 2;
			}

			goatPoints2 += addPts;

            if (myGoat && !myGoat.fake)
            {
                if (OrbEgg.inst != null)
                {
					addPts = (int)(addPts * .5f);
                    OrbEgg.inst.timer -= 20 + addPts;
                }
                if(finalDash)
                {
                    return;
                }
				if(FPI.sessionStats.currentMode != "Assassin Goat" && FPI.sessionStats.currentMode != "Explosive Goat")
				{
                    receiveGoatPoints(addPts);

					points += addPts;
				}
            }

            if (!isUI)
            {
                myStats.goatTime += 1 + myStats.goatTimeOneTime * .25f;
                myStats.goatTimeOneTime++;
            }
            goatCountDown = 30;
        }
	}

    /// <summary>
    /// Popup scale grows with the amount: 0.9 + points / 200, so 100 shows at 1.4.
    /// </summary>
    private void receiveGoatPoints(int goatPoints)
    {
        GameObject go = Pooled.instantiate("simplePts");
		go.GetComponentInChildren<tk2dTextMesh>().font = whiteFont;
        go.GetComponent<GamePopup>().show(goatPoints.ToString());

        Vector3 pos = myTrans.position;
        pos.z += 150;
        pos.y += 100;
        go.transform.position = pos;
        float f = .9f + (goatPoints / 200f);
        go.transform.localScale = new Vector3(f, f, 1);
        if (bleeding)
        {
            myStats.slowPoints += 4 + myStats.goatTimeOneTime * .25f;
        }
    }

    /// <summary>
    /// Collects a coin. Untargeted coins feed stats. The value gains the combo multiplier and x2,
    /// and skill is credited at 25, 50 or 75 percent depending on whether the coin was aimed here,
    /// this player holds the magnet, or neither. Untargeted or direct coins pay their value; others
    /// pay out the stored stolen or bat-stolen points once.
    /// </summary>
    internal void GetCoin(PointsOrb pointsOrb)
    {
        int val = pointsOrb.pts;
        bool isTarget = pointsOrb.isSmallTarget;
		if(pointsOrb.target == null)
		{
			myStats.coinGet += val;
            
            if (theOneWithTheMagnet != null && theOneWithTheMagnet != this)
            {
                myStats.coinStolenFromMagnet += (int)(val * .5f + 10);
            }
            if (pointsOrb.isYoung)
            {
                myStats.coinGotYoung += val;
            }
            if (inverseMagnet)
            {
                myStats.badMagnetCoins += val;
            }
		}

        if (multiplier >= 1)
        {
            val += multiplier;
        }
        if (x2)
        {
            val *= 2;
        }
        if(pointsOrb.target == this)
        {
            addSkills(val * .25f);
        }
        else if(theOneWithTheMagnet == this)
        {
            addSkills(val * .5f);
        }
        else
        {
            addSkills(val * .75f);
        }

        if ((pointsOrb.target == null || pointsOrb.directPts) && !pointsOrb.comesFromBat)
        {
            getPoints(val, isTarget);
        }
		else if(pointsOrb.comesFromBat)
		{
			if(stolenPointsBat > 0)
			{
				getPoints(stolenPointsBat);
				stolenPointsBat = 0;
			}
		}
		else if (stolenPoints > 0)
        {
            getPoints(stolenPoints);
            stolenPoints = 0;
        }
        AudioController.Play("Coin_Get");
    }

	/// <summary>
	/// Applies a power by type name, using the current advantage as bonusAdvantage, then reattaches
	/// the goat above the powerup and re-applies size.
	/// </summary>
	public void startEffect(string type)
    {
        bonusAdvantage = calculateAdvantage();
		switch(type)
		{
            case "Bleeding":
                myStats.receivedSlow++;
                onBleed();
                bleedingAdvantage = bonusAdvantage;
                break;
            case "Bomb":
                inBomb = true;
                break;
            case "ReverseMagnet":
                inverseMagnet = true;
                someoneHasInverseMagnet = true;
                myStats.receivedBadMagnet++;
                GameMaster.caller.Call("magnetCall");
                break;
            case "Magnet":
                magnetized = true;
                theOneWithTheMagnet = this;

                GameMaster.caller.Call("magnetCall");

                break;
            case "Thieving":
                beginThieving();
                break;
            case "x2":
                x2 = true;
                break;
            case "Aura":
                beginAura();
                break;
            case "SlashDash":
                slashDashCooldown = 0;
                pup.SetUpdate(updateSlashDashCooldown, "slashDash");
                break;
            case "SuperToto":
                if (hasTheGoat)
                {
                    curSize = 1;
                }
                else
                {

                    curSize = superTotoSize + bonusAdvantage * .15f;
                }

                superToto = true;
				cSpeed = cSpeed;
                flashWhite();
                break;
            case "Bundle":
                if (myGoat == null)
                {
                    makeClones();
                }
                isBundled = true;
                break;
            case "Tomb":
                beginDrill();
                if (!hasTheGoat)
                {
                    isPowerGhost = true;
                    myDrill.GetComponent<Drill>().activate();
                        
                    if (dashing && !dashing2 && !dashingGeyser)
                    {
                        dashBeginEffectiveGhost();
                    }
                }
                else
                {
                    myDrill.GetComponent<Drill>().deactivate();
                }
                break;
        }
        if (myPowerup == null)
            return;
        if (myGoat)
        {
			if(myPowerup.type != "Mask")
			{
                myGoat.beginFollow(myPowerup.topOfHead, false);
			}
            myGoat.diff = 0;
            curSize = curSize;
        }
        else
        {
            curSize = curSize;
        }
    }
    /// <summary>
    /// Pushes each pair of AI clones closer than 30 apart by 1 unit per frame, and clones off the
    /// original the same way.
    /// </summary>
    void disperseTotosAI()
    {
        int i = myClonesAI.Count;
        while (i-- > 0)
        {
            Transform me = myClonesAI[i].transform;

            int j = myClonesAI.Count;
            while (j-- > 0)
            {
                Transform other = myClonesAI[j].transform;
                if (me != other)
                {
                    Vector3 diff2 = me.position - other.position;
                    if (diff2.sqrMagnitude < 30 * 30)
                    {
                        me.position += diff2.normalized;
                    }
                }
            }
            Vector3 diff3 = me.position - transform.position;
            if (diff3.sqrMagnitude < 30 * 30)
            {
                me.position += diff3.normalized;
            }
        }
    }
    void disperseTotos()
    {
        int i = myClones.Count;
        while (i-- > 0)
        {
            Transform me = myClones[i].transform;

            int j = myClones.Count;
            while (j-- > 0)
            {
                Transform other = myClones[j].transform;
                if (me != other)
                {
                    Vector3 diff2 = me.position - other.position;
                    if (diff2.sqrMagnitude < 30 * 30)
                    {
                        me.position += diff2.normalized;
                    }
                }
            }
            Vector3 diff3 = me.position - transform.position;
            if (diff3.sqrMagnitude < 30 * 30)
            {
                me.position += diff3.normalized;
            }
        }
    }
    /// <summary>
    /// Human clones come from the "MainChars/MainChar" resource; CloneOf copies the player binding
    /// and stats before start.
    /// </summary>
    void createToto()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("MainChars/MainChar"));

        MainChar mc = go.GetComponent<MainChar>();
        myClones.Add(mc);

        mc.CloneOf(this);
        
    }
    void createTotoAI()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("MainChars/AI Char"));

        MainCharAI mc = go.GetComponent<MainCharAI>();
        mc.allegiance = allegiance;
        myClonesAI.Add(mc);

        mc.CloneOf(this);

    }

    /// <summary>
    /// Sets a clone up as an extension of mainChar (shared myStats, same slot), launches it
    /// randomly up to 15 each way, shrinks it to 0.75, and gives it control after 6.
    /// </summary>
    void CloneOf(MainChar mainChar)
    {
        mp.myPlayer = mainChar.mp.myPlayer;
        mpmyPlayer = mainChar.mpmyPlayer;
        isCloneOf = mainChar;
        myStats = mainChar.myStats;
        start();

        transform.position = mainChar.transform.position;
        expedite(new Vector2(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15)));
        pup.WaitToDo(onGo, 5);
        curSize = .75f;
        origAirFrict = mainChar.origAirFrict;

        pup.WaitToDo(()=>
        {
            pup.SetUpdate(update, "mainUpdate");
            canControl = physicsAffected = true;
        }, 6, "startControllingClone");
    }

    public void receiveSeeker(Seeker seeker)
    {
        this.seeker = seeker;
    }
    void flashWhite()
    {
		spr.color = Color.white;
		pup.Tween(spr, 1, new TweenParms().Prop("color", Color.black), "flashWhite");
    }
    void updateSlashDashCooldown()
    {
    }

    /// <summary>
    /// Spawns the thieving aura at the body; stolen points restart at 0 and are paid out in
    /// stopAuraThieving.
    /// </summary>
    void beginThieving()
    {
        stolenPoints = 0;

        GameObject go = Pooled.instantiate("thievingAura");
        myAura = go.transform;
        go.transform.position = transform.position;
        go.transform.Translate(0, 0, 1);

        go.GetComponent<ThievingAura>().init2(this);
    }

    /// <summary>
    /// Spawns the active aura, scaled by 1 + advantage × 0.1 and popping in from 0.3. A goat
    /// carrier gets it shrunk and inactive, parked above the head.
    /// </summary>
    void beginAura()
    {
        activeAura = true;
        inAura = true;
        GameObject go = Pooled.instantiate("aura");
        myAura = go.transform;
        auraTeeth = myAura.FindChild("inside");
        rotSpeed = 0;
        go.transform.position = transform.position;
        go.transform.Translate(0, 0, 1);

        ((ColliderContainer)go.GetComponent("ColliderContainer")).setMediator(this);
        
        tk2dSprite spr = myAura.GetComponent<tk2dSprite>();
        spr.scale = new Vector3(.3f, .3f, 1);
        spr.color = Color.white;
        float baseScale = 1 + calculateAdvantage() * .1f;
        myAura.localScale = new Vector3(baseScale, baseScale, 1);
        pup.Tween(spr, .13f, new TweenParms().Prop("scale", new Vector3(1, 1, 1)).Prop("color", new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutBack), "aura");
        auraWasActive = true;
        auraTeeth.renderer.enabled = true;
        myAura.GetComponent<tk2dSprite>().SetSprite("powerAura_Active_Ring");
        if (myGoat != null)
        {
            pup.Tween(myAura, .13f, new TweenParms().Prop("localScale", new Vector3(.5f, .5f, 1)).Ease(EaseType.EaseOutBack), "aura2");
            myAura.collider.enabled = false;
            activeAura = false;
            inAura = false;
            myPowerup.diff = 0;
			myPowerup.beginFollow(topOfHead, false);
        }
    }

    protected virtual void beginDrill()
    {
        GameObject go = Pooled.instantiate("drill");
        myDrill = go.transform;
        tk2dSprite spr = myDrill.GetComponent<tk2dSprite>();

        spr.color = Color.white;

        pup.Tween(spr, .13f, new TweenParms().Prop("color", new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutBack), "aura");
    }

    void quitDrillMode()
    {

    }
    void enterDrillMode()
    {
    }

    /// <summary>
    /// Spawns one of six drill particle variants at random.
    /// </summary>
    void updateDrillMode()
    {
        string particle = "particles/drillParticle_0" + UnityEngine.Random.Range(1,7).ToString();

        Pooled.instantiate(particle).GetComponent<NormalParticleExplosion>()
            .explode(transform, new Vector3(0, 0, -10));
    }

    /// <summary>
    /// Keeps the drill at the head with the body's rotation, and emits particles while a ray along
    /// z hits layer-15 terrain at the body.
    /// </summary>
    void updateDrill()
    {
		myDrill.position = topOfHead.position + new Vector3(0, 0, -0.0001f);
		myDrill.rotation = transform.rotation;



        Vector3 center = ((BoxCollider)collider).bounds.center;
        bool shouldBeInDrillMode = Physics.Raycast(new Ray(new Vector3(center.x, center.y, -200), new Vector3(0, 0, 1)), 400, 1 << 15);
		if(!wasDrilling && shouldBeInDrillMode)
		{
			enterDrillMode();
            updateDrillMode();
        }
        else if(wasDrilling && !shouldBeInDrillMode)
        {
            quitDrillMode();
        }
        else if(shouldBeInDrillMode)
		{
            updateDrillMode();
		}
		wasDrilling = shouldBeInDrillMode;
    }


    /// <summary>
    /// Ends a power. A seeker takes priority and only explodes. A non-empty type2 stops only that
    /// power type. Each type undoes its effect, the goat is reattached to the bubble or head, and
    /// the powerup is removed.
    /// </summary>
    public void stopEffect(string type2 = "")
    {
        if (seeker)
        {
            seeker.explode();
            seeker = null;
        }
        else
        {
		    if (myPowerup == null)
		    {
			    return;
		    }
            if (myPowerup.type != type2 && type2 != string.Empty)
                return;
            string type = myPowerup.type;
		    switch(type)
		    {
                case "StealingCross":
                    interruptDash();
                    break;
                case "Bomb":
                    pup.WaitToDo(finishBomb, 10);
                    break;
                case "ReverseMagnet":
                    inverseMagnet = false;
                    // j ends up as the number of characters without the reverse magnet; the shared
                    // flag is cleared only when none has it, this character already counted as
                    // clear.
                    int i = PointsOrb.chars.Length;
                    int j = i;
                    while (i-- > 0)
                    {
                        if (PointsOrb.chars[i].inverseMagnet)
                        {
                            j--;
                        }
                    }
                    if (j == PointsOrb.chars.Length)
                    {
                        someoneHasInverseMagnet = false;
                    }
                    break;
                case "Magnet":
                    magnetized = false;
                    theOneWithTheMagnet = null;
                    break;
                case "Thieving":
                    stopAuraThieving();
                    break;
                case "x2":
                    x2 = false;
                    break;
                case "Aura":
                    stopAura();
                    break;
                case "Bleeding":
                    unBleed();
                    break;
                case "SlashDash":
                    pup.SetUpdate(null, "slashDash");
                    break;
                case "Bundle":
                    disappearMyClones();
                    isBundled = false;
                    break;
                case "Tomb":
                    if (myDrill != null)
                    {
                        myDrill.GetComponent<Drill>().getPooled();

                        myDrill = null;
                        isPowerGhost = false;
                        if(dashing && !dashing2)
                        {
                            dashingThrough = false;
                            dashingThroughFront = true;
                        }
                        // Keeps the collider shifted until the body leaves terrain, after which
                        // checkIfInCollision restores it.
                        pup.SetUpdate(checkIfInCollision, "checkIfInCollision");

                    }
                    
                    break;
                case "SuperToto":
                    superToto = false;
                    if (!hasTheGoat)
                    {
                        curSize = 1;
                        cSpeed = normalSpeed;

                        Vector3 v = myTrans.position;
                        v.z = 136;
                        myTrans.position = v;
                    }
                    else
                    {
                        curSize = curSize;
                        cSpeed = .5f;
                    }
                    break;
            }
        }
        if (myGoat)
        {
            if (myBubble)
            {
                myGoat.beginFollow(myBubble.transform, true);
                curSize = curSize;
                myGoat.diff = diff;
            }
            else
            {
                myGoat.beginFollow(topOfHead, true);
                myGoat.diff = 0;
            }
        }
        if (myPowerup != null)
        {
            myPowerup.getRemoved();
            myPowerup = null;
        }
    }

    /// <summary>
    /// Removes all clones of this character's kind and stops dispersal; nothing happens if none
    /// were ever made.
    /// </summary>
    void disappearMyClones()
    {
        if (myClones == null && myClonesAI == null)
        {
            return;
        }
        if(isAI)
        {
            int i = myClonesAI.Count;
            while (i-- > 0)
            {
                myClonesAI[i].disappearPoof();
            }
            myClonesAI = new List<MainCharAI>();
        }
        else
        {
            int i = myClones.Count;
            while (i-- > 0)
            {
                myClones[i].disappearPoof();
            }
            myClones = new List<MainChar>();
        }
        pup.SetUpdate(null, "disperseTotos");
    }

    void stopAuraThieving()
	{

        getPoints(stolenPoints);
		stolenPoints = 0;

		inAura = false;
		myAura.parent = null;

        myAura.SendMessage("pool");
		myAura = null;
	}

    /// <summary>
    /// Adds points (to the original for clones) and shows a popup, except after the game ends. Each
    /// call adds 40 to the combo timer. The popup scale grows with multiplier and amount, and is
    /// fixed at 2 or 1 in "Collector".
    /// </summary>
    public void getPoints(int pts, bool isTarget = false)
    {
        if (finalDash)
        {
            return;
        }
        timer += 40;
		if(isCloneOf != null)
		{
			isCloneOf.points += pts;
		}
		else
		{
			points += pts;
		}

        GameObject go = Pooled.instantiate("goatPts");
        
        go.GetComponentInChildren<tk2dTextMesh>().font = myFont;
        go.GetComponent<GamePopup>().show(pts.ToString());

        Vector3 pos = myTrans.position;
        pos.z += 170 - pts * .01f;
        pos.y -= 20;
        go.transform.position = pos;
        float f = 1 + (multiplier > 1 ? (multiplier - 1) * .05f : 0);
        if (FPI.sessionStats.currentMode == "Collector")
        {
            if (!isTarget)
            {
                f = 2;
            }
            else
            {
                f = 1;
            }
        }
        else
        {
            f *= .95f + (pts / 300f);
        }
        go.transform.localScale = new Vector3(f, f, 1);
        if(bleeding && !isUI)
        {
            myStats.slowPoints += pts * .5f;
        }
        
    }

    /// <summary>
    /// Loss popup scale is 0.5 + points / 100, capped at 2, so 350 shows at 2.
    /// </summary>
    private void showPointsLost(int pts)
    {
        GameObject go = Pooled.instantiate("goatPts");
        go.GetComponentInChildren<tk2dTextMesh>().font = whiteFont;
        go.GetComponent<GamePopup>().show("-" + pts.ToString());
        Vector3 pos = myTrans.position;
        pos.z += 170;
        pos.y -= 20;
        go.transform.position = pos;
        float f = .5f + pts / 100f;
        if (f > 2)
        {
            f = 2;
        }
        go.transform.localScale = new Vector3(f, f, 1);
    }

    /// <summary>
    /// Skill gain shrinks with advantage by up to 4 percent: 100 points at advantage 1 give 96, at
    /// -1 give 104.
    /// </summary>
    public void addSkills(float pts)
    {
        mySkillz += pts - calculateAdvantage(null) * (pts * .04f);
    }

    /// <summary>
    /// Ends a bomb or cross effect: re-takes a goat lost to the blast, then adds this explosion's
    /// catches to the totals as n × n / (players − 1) + n, so multi-catches count extra.
    /// </summary>
    void finishBomb()
    {
		inBomb = false;
        if (goatLost)
        {
            epicenter = new Vector3();
            AcquireGoat(FollowingGoat.instance);

            goatLost = false;
        }

        if (myStats.caughtWithBombThisExpl > 0)
        {
            myStats.caughtWithBomb += myStats.caughtWithBombThisExpl *
                myStats.caughtWithBombThisExpl / (FPI.players.Count - 1) + myStats.caughtWithBombThisExpl;
        }
        else if (myStats.caughtWithCrossThisExpl > 0)
        {
            myStats.caughtWithCross += myStats.caughtWithCrossThisExpl *
                myStats.caughtWithCrossThisExpl / (FPI.players.Count - 1) + myStats.caughtWithCrossThisExpl;
        }
        myStats.caughtWithBombThisExpl = 0;
        myStats.caughtWithCrossThisExpl = 0;
    }

    /// <summary>
    /// Detaches the aura, clears its collider mediator and returns it to the pool.
    /// </summary>
    void stopAura()
	{
		myPowerup.onLand = null;
		if (myAura != null)
		{
			inAura = false;
			myAura.parent = null;
			((ColliderContainer)myAura.GetComponent("ColliderContainer")).setMediator(null);
			myAura.SendMessage("pool");
			myAura = null;
		}
	}

	/// <summary>
	/// In "Explosive Goat" a powerup is the goat and goes through AcquireGoat.
	/// </summary>
	public void acquireAPowerup(Powerup power)
	{
		if (FPI.sessionStats.currentMode != "Explosive Goat")
		{
			myPowerup = power;
		}
		else
		{
			AcquireGoat(power);
		}
	}

	public void losePowerup()
	{
        myPowerup = null;
	}

	/// <summary>
	/// A seeker hitting a goat carrier who is not bubbling stuns it, returns the seeker and gives
	/// the goat to the seeker's owner; returns true only then.
	/// </summary>
	internal bool touchSeeker(Seeker seek)
	{
		if (myGoat != null && !isBubbling && !myGoat.team)
		{
            if (!superToto)
            {
                stunFor(100);
            }
            else
            {
                stunFor(70);
            }
			seek.returnToMaster();
			seek.myMaster.AcquireGoat(FollowingGoat.instance);
			return true;
		}
		return false;
	}

	public void wakeUp()
	{
		anim.Play("wakeUp");
	}

	public void backToSleep()
	{
		anim.Play("backToSleep");
	}

	public virtual void DashUp(float target = -1000)
	{
		dashAxis = new Vector2(0, 1);
		DashFromAxis(target);
	}
    /// <summary>
    /// Sets both AI and scripted directions so DashFromAxis dashes down whether or not the
    /// character is AI.
    /// </summary>
    public void DashDown(float target = -1000)
    {
		anim.AnimationCompleted = null;
        dashDirTo = dashAxis = new Vector2(0, -1);
        DashFromAxis(target);
    }

    public void resetUI(bool toSleepyState = false)
    {
        if (!toSleepyState)
        {
            if (dashing)
            {
                interruptDashOnHit(false);
            }
            vX = vY = 0;
        }
        spr.color = new Color(0, 0, 0, 1);
    }

    /// <summary>
    /// Menu jump toward target (current x when -1000). While rising, jump is re-pressed every frame
    /// for 4 to reach full height.
    /// </summary>
    public void JumpUI(float target = -1000)
    {
        if(dashing)
        {
            return;
        }
        if (target == -1000)
        {
            target = base.transform.position.x;
        }
        jumpTarget = target;
        jump();
        if (vY > 0)
        {
            pup.SetUpdate(jumpControlUI, "jumpControl", 0, false);
            pup.WaitToDo(unJump, 4);
        }
    }

    /// <summary>
    /// Auto-walk axis toward jumpTarget: 0.013 per unit of distance, zero within 0.2, held at ±0.2
    /// below 0.6, clamped to 1. Examples: 100 away gives 1, 30 gives 0.2, 10 gives 0.
    /// </summary>
    float checkTarget()
    {
        Vector3 myPos = transform.position;
        float axis = (jumpTarget - myPos.x) * .013f;

        if (jumpTarget == -1000)
        {
            axis = 0;
        }
        

        float abs = Mathf.Abs(axis);
        if (abs < .2f)
        {
            axis = 0;
        }
        else if (abs < .6f)
        {
            if (axis > 0)
            {
                axis = .2f;
            }
            else
            {
                axis = -.2f;
            }
        }

        return Mathf.Clamp(axis, -1, 1);
    }

    void unJump()
    {
        pup.SetUpdate(null, "jumpControl");
    }

    void jumpControlUI()
    {
        if (!dashing)
        {
            jump();
        }
    }

    /// <summary>
    /// Moves to target x unless it is the -1000 sentinel, then dashes.
    /// </summary>
    protected void DashFromAxis(float target = -1000)
    {
        if (target != -1000)
        {
            Vector3 pos = transform.position;
            transform.position = new Vector3(target, pos.y, pos.z);
        }
        dashBegin();
    }

    internal void hideDashLine()
    {
        myDashLine.renderer.enabled = false;        
    }
    
    /// <summary>
    /// Target hit in "Collector": raises the combo, syncs other characters' displays without
    /// handling its own broadcast, pays 50 + multiplier and refills the timer. Sound pitch rises
    /// 0.03 per step, capped at a multiplier of 30.
    /// </summary>
    internal void receiveTarget(Target target)
    {
        if(myMultiplierShower == null)
        {
            beginCombo();
        }
        multiplier++;
        pup.CancelListen("coordinateTargets", onCoordinateTarget);
        GameMaster.caller.Call("coordinateTargets");
        pup.Listen("coordinateTargets", onCoordinateTarget);
        getPoints(50 + multiplier);
        timer = maxTimer;
        myMultiplierShower.setMult(multiplier);
        myMultiplierShower.setTimer(timer / (float)maxTimer);
        AudioObject ao = AudioController.Play("env_targetimpact_000");
        if(ao != null)
        {
            int m = Mathf.Min(30, multiplier);
            ao.pitch = .75f + m * .03f;
        }
    }

    void onCoordinateTarget()
    {
        if (myMultiplierShower == null)
        {
            beginCombo();
        }
        myMultiplierShower.setMult(multiplier);
        myMultiplierShower.setTimer(timer / (float)maxTimer);
    }

    /// <summary>
    /// The combo display is stored in myGoat as well, so it follows the head or bubble like a goat;
    /// a non-null myMultiplierShower disables goat scoring and follower flipping.
    /// </summary>
    void beginCombo()
    {
        GameObject go = Pooled.instantiate("MultiplierCombo");
        myGoat = myMultiplierShower = go.GetComponent<MultiplierShower>();
        go.transform.position = topOfHead.position;
        if(myBubble)
        {
            myGoat.diff = 21;
            myGoat.beginFollow(myBubble.transform, true);
        }
        else
        {
            myGoat.beginFollow(topOfHead, true);

        }

        pup.SetUpdate(comboUpdate, "comboUpdate", 0, false);

    }
    /// <summary>
    /// Drains the combo timer, 0.72 per frame solo or 0.46 with more players, so a full 100 lasts
    /// about 139 or 218 frames; empty ends the combo.
    /// </summary>
    void comboUpdate()
    {
        if(timer > maxTimer)
        {
            timer = maxTimer;
        }


        if(myMultiplierShower)
        {
            myMultiplierShower.setTimer(timer / (float)maxTimer);
        }

        if(FPI.players.Count == 1)
        {
            timer -= .72f;
        }
        else
        {
            timer -= .46f;
        }
        if (timer <= 0)
        {
            endCombo();
        }
    }

    

    void endCombo()
    {
        multiplier = 0;
        pup.SetUpdate(null, "comboUpdate");
        myGoat.GetComponent<Pooled>().pool();
        myGoat = myMultiplierShower = null;
    }


    /// <summary>
    /// Drops the goat without stun, coins or bubble handling, resetting speed, size and carrier
    /// state directly.
    /// </summary>
    internal void loseTheGoat0()
    {
        hitGoatCollider = false;
        myGoat = null;
        hasTheGoat = false;
        gateCollider.enabled = false;
        ider.interestWithoutGoat = -1;
        ider.interestWithGoat = -300;
        theOneWithTheGoat = null;
        pup.GetTween("slowDown")?.Kill();
        cSpeed = normalSpeed;
        curSize = 1;

        if (myPowerup != null && myPowerup.type == "Aura")
        {
            myPowerup.onLand = activateAura3;
            myPowerup.diff = -20;
            myPowerup.beginFollow(topOfHead, false);
        }
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            isTheOneKnocking = false;
        }
        if(isBundled)
        {
            makeClones();
        }
    }


    internal float getDiff()
    {
        return diff;
    }

    /// <summary>
    /// Freezes everything for the cross explosion, brings the character in front at z 115, and
    /// broadcasts "crossExplosion" after 6.
    /// </summary>
    internal void stopAndComeInFront()
    {
        inBomb = true;
        vX = vY = 0;
        rigidbody.velocity = new Vector3();
        interruptDashOnHit(false, false);
        pup.SuspendWaitToDo();
        pup.SuspendUpdate();
        Vector3 pos = transform.position;
        explodingCross = true;
        pos.z = 115;
        transform.position = pos;
		pup.WaitToDo(()=>
		{
			currentAnim = "fall";
			anim.Play("fall");
        }, 1);
        forceUnground();
        pup.WaitToDo(()=>
		{
			GameMaster.caller.Call("crossExplosion");
        }, 6);
    }

    /// <summary>
    /// Token slot 0 and 1 use the goat fields so they update in LateUpdate; later tokens go to
    /// myOtherGoats.
    /// </summary>
    internal void AddFollow(FollowingToken followingToken, int ind)
    {
        if(ind == 0)
        {
            myGoat = followingToken;
        }
        else if(ind == 1)
        {
            myGoat2 = followingToken;
        }
        else
        {
            myOtherGoats.Add(followingToken);
        }
    }

    internal void blinkMyClones()
    {
        if (myClones == null)
        {
            return;
        }

        int i = myClones.Count;
        while (i-- > 0)
        {
            myClones[i].blink.Blink(100, 2);
        }
    }

    /// <summary>
    /// Eggs only count in "Explosive Goat", where the carried Powerup redraws its area.
    /// </summary>
    internal void addEgg()
    {
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            numEggs++;

            if(myGoat != null)
            {
                ((Powerup)myGoat).updateArea();
            }
        }
    }

    internal void removeMyBlock()
    {
        destructibleBlockTarget = null;
    }

    /// <summary>
    /// Hides the character during a teleport: no control, no collider, deactivated, and parked far
    /// away with all followers.
    /// </summary>
    internal virtual void getTeleported()
    {
        canControl = false;

        if(dashing)
        {
            interruptDashOnHit(false, false);
        }

        forceUnground();
        ider.disappear();
        collider.enabled = false;
        gameObject.SetActive(false);

        transform.position = new Vector3(0, 0, 100000);

        if (myGoat != null)
        {
            myGoat.transform.position = new Vector3(-10000, -10000);
        }
        if (myPowerup != null)
        {
            myPowerup.transform.position = new Vector3(-10000, -10000);
            myPowerup.teleporting = true;
        }
        if (myAura != null)
        {
            myAura.transform.position = new Vector3(-10000, -10000);
        }
        if(myDrill != null)
        {
            myDrill.transform.position = new Vector3(-10000, -10000);
        }
    }

    /// <summary>
    /// Reactivates after a teleport; collisions return after 3 and control after 10.
    /// </summary>
    internal virtual void unTeleport()
    {
        gameObject.SetActive(true);
        ider.appear();

        pup.WaitToDo(()=>
        {
            collider.enabled = true;
        }, 3);
        pup.WaitToDo(() =>
        {
            canControl = true;
        }, 10);
        if (myPowerup != null)
        {
            pup.WaitToDo(myPowerup.unteleport, 1);
        }
    }
}
