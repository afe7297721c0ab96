/*
 * Runs the game's front end as one object: boot, splash, settings, character, mode and level
 * select, the purchase prompts, the gameplay start and end hooks, and the end-of-match debriefs
 * with their medal awards. begin builds the UI links and hands off through a screen transition to
 * destroyStub and then begin2. begin2 restores saved settings and either runs screen adjustment or
 * goes straight to beginReal and the splash. Every menu screen slides one shared parallax
 * transform through moveParallax, and most timing runs on PuppetMaster frame delays and per-frame
 * updates stored under string keys, which later calls use to cancel or replace them. Other classes
 * read the static fields (sessionStats, players, points, charTeams, countdown), while instance
 * fields carry the progress of one screen or one debrief.
 */
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using tv.ouya.console.api;
using UnityEngine;

/// <summary>
/// The static helpers (continueDebrief, canEndDebrief, the collector purchase prompt) call back
/// into the object stored in the static instance field. Instance methods written for UI callbacks
/// take an optional UI argument, which most of them ignore.
/// </summary>
public class FPI
{
    /// <summary>
    /// Score per character for the game that just ended. beginGameEnd replaces it with an empty
    /// dictionary, and all three debriefs read it. In Explosive Goat mode, showDebrief multiplies
    /// the entry of each team's first character by 1000 before anything is shown.
    /// </summary>
    public static Dictionary<MainChar, int> points;
    /// <summary>
    /// True while a debrief is animating. endDebrief, endOnWinner and finishBombDebrief do nothing
    /// until canEndDebrief, FinalScore or a purchase-prompt close action sets it back to false.
    /// </summary>
    public bool debriefing;
    /// <summary>
    /// The score the debrief counters are showing now. HOTween animates this public field by its
    /// name "currentShown", so renaming it silently breaks those tweens.
    /// </summary>
    public int currentShown;
    /// <summary>
    /// System names of the levels offered on the carousel, rebuilt by updateShownLevels in the same
    /// order as the levels table.
    /// </summary>
    public static string[] levelsShown;
    /// <summary>
    /// Holds the highest single score in showDebrief and the sum of all scores in
    /// showDebriefCollector. Both of those methods and the methods they schedule read it as the
    /// value the counters climb to.
    /// </summary>
    private int bestScore;
    /// <summary>
    /// Lowest score times 0.75, used by onAllEntered2 as the bottom of the column height scale, so
    /// even the lowest scorer's column rises a little.
    /// </summary>
    private int worstScore;
    public static bool firstTimeGoat;
    /// <summary>
    /// Set once a floating goat has been spawned, so that createAFloatingGoatUI does not spawn a
    /// second one.
    /// </summary>
    public static bool isThereAFloatingGoat;
    public static FPI instance = new FPI();
    /// <summary>
    /// Menu destination code set by the navigation methods: 1 is the character/main menu, 2 is mode
    /// select, 3 is level select.
    /// </summary>
    public static int screenGoingTo;
    /// <summary>
    /// True when the round winner has reached numMatchesToWin. endDebrief and finishBombDebrief
    /// then end the whole match through endOnWinner instead of going on to another round.
    /// </summary>
    public static bool last;
    /// <summary>
    /// Created by init. Every other method assumes it already exists, so init must run before
    /// begin.
    /// </summary>
    public static SessionStats sessionStats;
    public static Shaker shaker;
    /// <summary>
    /// Transform of the MainInterfaceParallax page. moveParallax slides it along x (0 splash, -2000
    /// characters, -4000 modes, -6000 levels).
    /// </summary>
    private Transform mainInterface;
    /// <summary>
    /// LevelInfo of the level being played. The music choice, the collector debrief charts and
    /// tokens, and the particle colours all read it.
    /// </summary>
    public static LevelInfo currentInfo;
    /// <summary>
    /// Filled by calculateMedals: one list per player slot 0–3, each holding up to two medal names.
    /// </summary>
    public List<string>[] medalsToPlayers;
    /// <summary>
    /// Player numbers sorted in ascending order by getRank once a match is won.
    /// </summary>
    public List<int> ranks;
    /// <summary>
    /// Frame counter that throttles the counting sound in both debriefs. The sound plays when the
    /// counter drops below zero, and the counter is then reset to 3 or 4.
    /// </summary>
    private int loopTime;
    public static RewardStar star;
    /// <summary>
    /// When true, moveParallax jumps instead of tweening and the carousel appears at once. Paths
    /// that come back from gameplay set it true, and menu-to-menu paths set it false.
    /// </summary>
    private bool instantTransition;
    /// <summary>
    /// Logo shine sprite. onLogoShine turns it on and plays it, and deactivateShine turns it off
    /// again when its animation completes.
    /// </summary>
    private GameObject introShine;
    /// <summary>
    /// Set by beginReal. endAdjustment reads it to call beginReal only when the game boots into
    /// screen adjustment for the first time.
    /// </summary>
    private bool began;
    /// <summary>
    /// Cleared whenever mode select is entered. It lets gotoLevelSelectFromMode make the carousel's
    /// initial selection only once per visit.
    /// </summary>
    private bool alreadyLevel;
    private bool noMovieHere;
    /// <summary>
    /// Attract-movie index, cycled 1, 2, 3, 1 by attractModeEngage.
    /// </summary>
    private int movNum;
    /// <summary>
    /// True when the debrief just stored a new best score. It triggers the one-time high-score
    /// popup and lets endDebrief re-enable saving.
    /// </summary>
    private bool newHiScore;
    /// <summary>
    /// Whether this debrief records a best score. showDebrief sets it only for single-player
    /// Collector games, and the collector debrief sets it to true.
    /// </summary>
    private bool highScoreDebrief;
    /// <summary>
    /// Pitch of the counting sound. Each debrief resets it to 0.74 and raises it by 0.015 every
    /// time the sound plays, so the ticks climb as the score rises.
    /// </summary>
    private float pitch = 1f;
    /// <summary>
    /// Per player slot, a map from medal name to points. calculateMedals builds it and then lowers
    /// values as it compares players.
    /// </summary>
    public Dictionary<string, int>[] medalPoints;
    /// <summary>
    /// The dictionary that compare reads. It must be assigned to the right player's map before each
    /// Sort(compare), or that player's medals get sorted with another player's points.
    /// </summary>
    private Dictionary<string, int> currentMedalPoints;
    /// <summary>
    /// Joined player numbers, 1–4 for seats. addPlayer accepts -1 more than once, so the count may
    /// include several -1 entries.
    /// </summary>
    public static List<int> players = new List<int>();
    /// <summary>
    /// Minimum number of players not counted in computerBinds before the game can move past
    /// character select.
    /// </summary>
    private int numPlayersToBegin = 1;
    /// <summary>
    /// Set whenever the roster changes. gotoModeSelectFromCharScreen then starts one new session
    /// and clears it.
    /// </summary>
    private bool newGame;
    /// <summary>
    /// Set while the four-button combination is held on the character or level screens. Entering
    /// those screens clears it.
    /// </summary>
    public static bool unlockLocked = false;
    /// <summary>
    /// Frames the quit confirmation has been held, counted by isitPressingB. It is reset to zero
    /// each time that check starts.
    /// </summary>
    private float bTime;
    /// <summary>
    /// Language in effect when the settings page opened, compared on close by GAtrackLanguage.
    /// </summary>
    private Language lastLanguage;
    /// <summary>
    /// Set when the "random" entry was resolved to a real level. On the next level-select show,
    /// Caroussel2.putRandom runs and the flag is cleared.
    /// </summary>
    private bool random;
    /// <summary>
    /// Highest medal index already shown in the collector debrief, from -1 (none) up to 3. A
    /// crossing above it triggers showMedalAcquire.
    /// </summary>
    private int lastStep;
    /// <summary>
    /// The four medal thresholds for the current collector level: coopMedalScores when more than
    /// one player took part, medalScores otherwise.
    /// </summary>
    private int[] medalChart;
    private tk2dSprite debriefToken;
    /// <summary>
    /// Column y positions for the collector debrief: index 0 is the resting height, indices 1–4 are
    /// where each of the four medals is reached. updateDebriefCollector maps heights back to scores
    /// through these bands.
    /// </summary>
    private float[] medalHeights = new float[] { -900f, -673f, -534f, -393f, 11f };
    /// <summary>
    /// Final target y for the collector column, computed in onAllEnteredCollector2 and capped 20
    /// units above the top medal height.
    /// </summary>
    private float heightVal;
    /// <summary>
    /// Best score stored for the level before this collector game: the co-op best when more than
    /// one player took part, the solo best otherwise.
    /// </summary>
    private int hiScr;
    /// <summary>
    /// Frames left before a purchase prompt may be closed. descendCountdown decreases it once per
    /// frame, and onCloseBuyMaybe refuses to close while it is above zero.
    /// </summary>
    public static int countdown;
    /// <summary>
    /// Action run when the purchase prompt is closed without buying, or when the purchase is
    /// reported as already made.
    /// </summary>
    public static Action onCloseAskBuyGame;
    /// <summary>
    /// Action run when the thank-you page is closed. After a purchase it takes over the pending
    /// close action.
    /// </summary>
    public static Action onCloseAskBuyGameOnBought;
    /// <summary>
    /// The one "pressStart" prompt page that settings hid and will show again on close. If several
    /// were shown, the one with the lowest list index wins.
    /// </summary>
    private Page lastShown;
    /// <summary>
    /// Team value per player slot 1–4. orderTeams changes these into partner slot numbers, and slot
    /// 0 is not touched by that loop.
    /// </summary>
    public static int[] charTeams = new int[5];
    /// <summary>
    /// Frames Y has been held on the main interface, counted by checkY.
    /// </summary>
    private int timeY;
    /// <summary>
    /// Level table. begin2 adds any entry missing from the saved progression, updateShownLevels
    /// filters it for the carousel, and the collector debrief reads one of its two four-value score
    /// arrays. The "random" entry becomes a real level through Caroussel2.chooseRandom when
    /// gameplay starts.
    /// </summary>
    public static LevelInfo[] levels = new LevelInfo[] 
    {
        new LevelInfo("random","Random",new int[]{1000,4000,6000,9000},new int[]{1000,2000,3000,4000},true),
        new LevelInfo("level_01_toto","Toto Temple",new int[]{1250,3750,6500,10000},new int[]{4500,12000,19000,29000},false), 
        new LevelInfo("level_02_tigertrap","Tiger Trap Tantrum",new int[]{1250,3250,5750,9000},new int[]{4500,11000,16500,26500},false),
        new LevelInfo("level_03_mine","Mini Miney Moles",new int[]{750,3000,5250,8000},new int[]{4000,10500,16000,25500},true),
        new LevelInfo("level_04_jungle","Canopy Contraptions",new int[]{1000,3500,6000,9500},new int[]{4750,11500,17250,27500},true),
        new LevelInfo("level_05_underwater","Bubble Babble",new int[]{1000,3750,6250,9750},new int[]{4750,11750,17500,28000},true),
        new LevelInfo("level_06_volcano","Giga Geysers",new int[]{1500,4000,7000,11000},new int[]{5000,12500,18750,30000},true),
        new LevelInfo("level_13_BreedingNest","Breeding Nest",new int[]{1250,3750,6500,10000},new int[]{4500,12000,19000,29000},true),
    };
    
    /// <summary>
    /// Must run before begin, because begin2 and almost every later method use sessionStats.
    /// </summary>
    public void init()
    {
        sessionStats = new SessionStats();
    }

    /// <summary>
    /// First stage of boot: it links scene objects, blocks input and hands off to destroyStub
    /// through a screen transition. Input stays blocked until begin2 or the splash flow unblocks
    /// it.
    /// </summary>
    public void begin()
    {
        UI.getItem("whiteFlash").gameObject.SetActive(false);
        shaker = GameObject.Find("UI Cam Shaker").GetComponent<Shaker>();
        UI.getPage("MainInterfaceParallax").show(false, false);
        OuyaController.showCursor(false);
        mainInterface = UI.getPage("MainInterfaceParallax").transform;
        introShine = UI.getItem("IntroDeluxeShine");
        // Hides the shine again whenever its animation finishes, so onLogoShine can replay it from
        // an inactive state.
        introShine.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = deactivateShine;
        introShine.SetActive(false);
        ControllerPage.inputBlocked = true;
        UI.getItem("blackOutside").transform.position = new Vector3(0, 0, 0);
        // destroyStub runs once the transition calls back, and it continues the boot from there.
        UI.transitTo(destroyStub);
        // Two team slots, each holding the transforms for two places.
        TeamSelecter.teams = new Transform[][]{
            new Transform[]{    
                UI.getItem("team1-1").transform,
                UI.getItem("team1-2").transform,
            },
            new Transform[]{
                UI.getItem("team2-1").transform,
                UI.getItem("team2-2").transform           
            }
        };

        // Constructed without keeping a reference. OuyaShop.isGamePurchased and askForBuy are
        // later called statically.
        new OuyaShop();

        // Purchase results arrive as named events. These four listeners route them to the handlers
        // further down this class.
        Master.caller.Listen("alreadyBought", onGameAlreadyBought);
        Master.caller.Listen("BoughtGame", onGameBuy);
        Master.caller.Listen("purchaseCancelled", onCancelPurchase);
        Master.caller.Listen("buyFailure", onErrorPurchase);

        // The "FPI" argument selects the fixed menu dust colour instead of a per-level colour.
        setAllParticlesColor("FPI");
    }

    /// <summary>
    /// Per-frame check: holding Y on the main interface opens settings. The counter is reset on
    /// release or after opening.
    /// </summary>
    private void checkY()
    {
        if (UI.getPage("MainInterfaceParallax").shown)
        {
            if (MultiPlayerInterface.GetButtonStatic(ControllerButton.Y))
            {
                // The test runs before the increment, so settings open on the 62nd consecutive
                // frame of holding Y.
                if (timeY++ > 60)
                {
                    showSettings();
                    timeY = 0;
                }
            }
            else
            {
                timeY = 0;
            }
        }
    }

    /// <summary>
    /// Removes the scene's "Main Camera" if there is one, then waits 10 frames in the Interface
    /// state before begin2.
    /// </summary>
    private void destroyStub()
    {
        GameObject fuckoff = GameObject.Find("Main Camera");
        if (fuckoff)
        {
            UnityEngine.Object.Destroy(fuckoff);
        }
        PuppetMaster.WaitToDo(begin2, 10, ActiveState.Interface);
        
    }

    /// <summary>
    /// Second stage of boot: it applies saved sound, AI difficulty and language, registers
    /// camera-shake listeners, completes the saved level list, and starts achievements and
    /// missions.
    /// </summary>
    private void begin2()
    {
        // The settings page is switched on only long enough to push the saved sound balance into
        // its slider and apply it, then switched off again.
        UI.getPage("sc_settings").gameObject.SetActive(true);
        UI.getItem("sound").GetComponent<Slider>().changeValue(Master.stats.settingsStats.SoundBalance, true);
        sessionStats.aiDifficulty = Master.stats.settingsStats.aiDiff;
        setSound(UI.getItem("sound").GetComponent<Slider>());
        UI.getPage("sc_settings").gameObject.SetActive(false);
        // On the first run (no saved screen setting) the player adjusts the screen before anything
        // else. Input is unblocked so the adjustment can be confirmed, and endAdjustment then
        // calls beginReal.
        if (!Master.stats.progressionStats.setScreen)
        {
            began = false;
            ControllerPage.inputBlocked = false;
            beginCamAdjustment();
        }
        else
        {
            // Later runs reapply the saved camera zoom and go straight to the splash.
            shaker.GetComponentInChildren<AdjustmentCamera>().zoom(Master.stats.settingsStats.camAdj);
            beginReal();
        }
        // With no saved language, a French system language picks french and every other language
        // picks english.
        if (Master.stats.settingsStats.language == Language.undefined)
        {
            string sysLang = Application.systemLanguage.ToString().ToLower();
            if (sysLang == "french")
            {
                reverseSelectLanguage("french");
            }
            else
            {
                reverseSelectLanguage("english");
            }
        }
        else
        {
            reverseSelectLanguage(Master.stats.settingsStats.language.ToString());
        }
        // Menu music starts 100 frames later.
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.PlayMusic("menu");
        }, 100);
        // Asks for the purchase state. The answer comes back through the listeners registered in
        // begin.
        OuyaShop.isGamePurchased();

        UI.getItem("pop_Winner").GetComponent<Timeline>().caller.Listen("CamShake", shockCam2);
        UI.getItem("pop_finish").GetComponent<Timeline>().caller.Listen("CamShake", shockCam);
        UI.getItem("sc_splash").transform.FindChild("pop_introToto").GetComponent<Timeline>().caller.Listen("CamShake", shockCam2);

        // Saved progression keeps its existing entries. Any level in the table without a saved
        // entry is appended with its default state, so new levels reach old saves.
        List<LevelStats> levelList = new List<LevelStats>(Master.stats.progressionStats.levels);
        int c = levels.Length;
        // The table is walked from last to first, so missing levels are appended in reverse table
        // order.
        while (c-- > 0)
        {
            LevelInfo li = levels[c];
            string nom = li.systemName;
            int occ = Master.stats.progressionStats.levels.Length;
            bool foundIt = false;
            while (occ-- > 0)
            {
                if (Master.stats.progressionStats.levels[occ].systemName==nom)
                {
                    foundIt = true;
                    break;
                }
            }
            if (!foundIt)
            {
                levelList.Add(new LevelStats().Set(nom, li.defaultState));
            }
            
        }
        Master.stats.progressionStats.levels = levelList.ToArray();
        setAchievements();
    }

    /// <summary>
    /// Constructs five AchievementVO objects without keeping references, then starts the mission
    /// system.
    /// </summary>
    private void setAchievements()
    {
        new AchievementVO("DEFENSIVE STANCE", "Land 50 Shield pops", "killedBoss", "boss", 1);
        new AchievementVO("COMPLETED TOKEN", "Complete a token in training mode", "bombKill2", "bomb", 15);
        new AchievementVO("ALL SILVER", "All tokens are almost complete", "completedAllMissions", "mission_flag", 1);
        new AchievementVO("ALL GOLD", "All tokens are complete", "knight_round_table", "faster_speed_light2", 55);
        new AchievementVO("COUNTDOWN TO STARDOM", "Reach the stars!", "killedBoss", "faster_speed_light", 1);

        MissionMaster.startMissions();
    }

    /// <summary>
    /// Shakes both the UI camera and the gameplay camera. shockCam2 shakes only the UI one, a
    /// little weaker.
    /// </summary>
    private void shockCam()
    {
        shaker.shock(20,5f, 5f, 8, 0.5f);
        GameMaster.camShaker.shock(20, 5f, 5f, 8, 0.5f);
    }

    private void shockCam2()
    {
        shaker.shock(20,4f, 4f, 8, 0.5f);
    }

    /// <summary>
    /// Returns to the splash at once: the parallax is set to x 0 directly, and the splash pages
    /// come back after a single frame.
    /// </summary>
    public void goBackToSplashInstant(UI bt = null)
    {
        UI.getPage("sc_debriefWall").hide(true);
        UI.getPage("MainInterfaceParallax").show(false, false);
        mainInterface.position = new Vector3(0, 0, 0);
        
        UI.getPage("pressStartSplash").hide(true);
        UI.getPage("pop_introToto").hide(true);
        PuppetMaster.WaitToDo(splashInstant2, 1);
        ControllerPage.inputBlocked = true;
    }

    /// <summary>
    /// The slower return: the parallax slides to 0 and the splash pages come back after 80 frames.
    /// Input stays blocked until splashInstant2's delayed unblock runs.
    /// </summary>
    public void goBackToSplash(UI bt=null)
    {
        UI.getPage("MainInterfaceParallax").show(false, false);
        AudioController.Play("UI_Click_Return");
        moveParallax(0);
        
        UI.getPage("pressStartSplash").hide(true);
        UI.getPage("pop_introToto").hide(true);
        PuppetMaster.WaitToDo(splashInstant2, 80);
        ControllerPage.inputBlocked = true;
    }

    /// <summary>
    /// Shows the splash pages and the logo sound. Input is unblocked by beginCanControl 10 frames
    /// after its own 110-frame wait, about 120 frames in total, under the "unblockInput" key that
    /// other screens cancel or replace.
    /// </summary>
    private void splashInstant2()
    {
        PuppetMaster.WaitToDo(beginCanControl, 110, "unblockInput");
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("pressStartSplash").show(false, false);
			UI.getPage("pressToSettings").show(false, false);
        }, 110);
        UI.getPage("sc_splash").show(false, false);
        UI.getPage("pop_introToto").show(false, false);
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.Play("ui_logo_entire_001");
        }, 8);
        instantTransition = false;
    }

    /// <summary>
    /// Entry to the splash after boot or after screen adjustment. It syncs two settings toggles,
    /// listens for the logo shine, and starts the per-frame quit-button check.
    /// </summary>
    private void beginReal()
    {
        updateShowTutoButton();
		updateChangeLevelButton();
        began = true;
        UI.getPage("pop_introToto").GetComponent<Timeline>().caller.Listen("shine", onLogoShine);
        PuppetMaster.SetUpdate(checkIfAction, "checkIfAction");
        splashInstant2();
        noMovieHere = true;
    }

    /// <summary>
    /// Flips the saved tutorial flag. It is written to disk only when settings close or another
    /// save happens.
    /// </summary>
    public void toggleShowRules(UI bt = null)
    {
        Master.stats.settingsStats.showTuto = !Master.stats.settingsStats.showTuto;
        updateShowTutoButton();
        AudioController.Play("Jump");
    }

	public void toggleGameModeHeadHunter(UI bt = null)
	{
		sessionStats.headHunter = !sessionStats.headHunter;
		AudioController.Play("Jump");
		updateHeadHunterButton();
	}

	public void toggleChangeLevel(UI bt = null)
	{
		sessionStats.selectLevel = !sessionStats.selectLevel;
		AudioController.Play("Jump");
		updateChangeLevelButton();
	}

	public void toggleChangeLevelExplosive(UI bt = null)
	{
		sessionStats.selectLevelExplosive = !sessionStats.selectLevelExplosive;
		AudioController.Play("Jump");
		updateChangeLevelButtonExplosive();
	}

	/// <summary>
	/// Swaps which match-count row is visible and selectable: the head-hunter row when headHunter
	/// is on, the normal explosive row otherwise.
	/// </summary>
	private void updateHeadHunterButton()
	{
		// The page is switched on while its items change and its earlier active state is put back
		// afterwards, so updating a closed page never leaves it open. The three methods below
		// follow the same pattern.
		bool wasActive = UI.getPage("sc_settings_explosiveGame").gameObject.activeSelf;
		UI.getPage("sc_settings_explosiveGame").gameObject.SetActive(true);
		UI.getItem("bt_gameModeExplosive").renderer.enabled = sessionStats.headHunter;

		if(sessionStats.headHunter)
		{
			UI.getItem("matchesExplosiveHeadHunt_container").gameObject.SetActive(true);
			UI.getItem("matchesExplosiveHeadHunt_container").GetComponent<SettingsItem>().available = true;
			UI.getItem("matchesExplosive_container").GetComponent<SettingsItem>().available = false;
			UI.getItem("matchesExplosive_container").gameObject.SetActive(false);
		}
		else
		{
			UI.getItem("matchesExplosiveHeadHunt_container").GetComponent<SettingsItem>().available = false;
			UI.getItem("matchesExplosiveHeadHunt_container").gameObject.SetActive(false);
			UI.getItem("matchesExplosive_container").gameObject.SetActive(true);
			UI.getItem("matchesExplosive_container").GetComponent<SettingsItem>().available = true;
		}
		if(!wasActive)
		{
			UI.getPage("sc_settings_explosiveGame").gameObject.SetActive(false);
		}
	}

    private void updateChangeLevelButton()
    {
		bool wasActive = UI.getPage("sc_settings_classicGame").gameObject.activeSelf;
		UI.getPage("sc_settings_classicGame").gameObject.SetActive(true);
        UI.getItem("bt_selectLevel").renderer.enabled = sessionStats.selectLevel;
		if(!wasActive)
		{
			UI.getPage("sc_settings_classicGame").gameObject.SetActive(false);
		}
    }

	private void updateChangeLevelButtonExplosive()
	{
		bool wasActive = UI.getPage("sc_settings_explosiveGame").gameObject.activeSelf;
		UI.getPage("sc_settings_explosiveGame").gameObject.SetActive(true);
		UI.getItem("bt_selectLevelExplosive").renderer.enabled = sessionStats.selectLevelExplosive;
		if(!wasActive)
		{
			UI.getPage("sc_settings_explosiveGame").gameObject.SetActive(false);
		}
	}

    private void updateShowTutoButton()
    {
		bool wasActive = UI.getPage("sc_settings").gameObject.activeSelf;
		UI.getPage("sc_settings").gameObject.SetActive(true);
		UI.getItem("bt_showTuto").renderer.enabled = Master.stats.settingsStats.showTuto;
		if(!wasActive)
		{
			UI.getPage("sc_settings").gameObject.SetActive(false);
		}
    }
    
    /// <summary>
    /// Ends any gameplay in progress and plays the next attract movie two frames later.
    /// </summary>
    private void attractModeEngage()
    {
        if (GameMaster.helper != null)
        {
            GameMaster.endGameplay(true);
            UI.getPage("sc_debrief").hide(true);
        }
        // Cycles movNum as 1, 2, 3, 1.
        if ((++movNum) > 3)
        {
            movNum = 1;
        }
        PuppetMaster.WaitToDo(delegate
        {
            playMovie(movNum);
        }, 2);
    }

    /// <summary>
    /// Closes the player and level select screens, mutes all audio and cancels the pending
    /// "quitAuto" attract timer.
    /// </summary>
    public void onShowAttract(UI bt = null)
    {
        Master.caller.Call("hidePlayerSelect0");
        Master.caller.Call("hidePlayerSelect");
        Master.caller.Call("hideLevelSelect0");
        Master.caller.Call("hideLevelSelect");
        AudioController.SetGlobalVolume(0);
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("quitAuto");
    }

    /// <summary>
    /// Plays "&lt;p&gt;.mp4" full screen, where any input cancels it, and then returns to the
    /// splash through quitTrailer.
    /// </summary>
    private void playMovie(string p)
    {
        moveParallax(0);
        
        ControllerPage.inputBlocked = true;
        Handheld.PlayFullScreenMovie(p + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        quitTrailer(null);
    }

    /// <summary>
    /// If the attract page is already up, the current trailer is torn down first and then the
    /// chosen movie is selected.
    /// </summary>
    private void playMovie(int p)
    {
        moveParallax(0);
        if (UI.getPage("attract").shown)
        {
            quitTrailer(null);
        }
        UI.getPage("attract").show(false, false);
        UI.getPage("attract").GetComponent<MovieSelecter>().selectMovie(p);
    }

    /// <summary>
    /// Leaves attract mode: it hides the overlays, cancels pending movie and gameplay exits,
    /// restores volume, clears the roster, brings the bomb ranker back and returns to the splash.
    /// </summary>
    public void quitTrailer(UI bt = null)
    {
        UI.getPage("Spotlight").hide(true);
        UI.getPage("DarkBG").hide(true);
        // Hides coloredBG1 to coloredBG4.
        for (int k = 1; k < 5; k++)
        {
            UI.getPage("coloredBG" + k).hide(true);
        }
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("finishMovie");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("quitGameplay");
        AudioController.SetGlobalVolume(1);
        resetPlayers();
        ((BombModeRanker)GameRanker.bombInstance).comeBack();
        goBackToSplashInstant(null);
        AudioController.PlayMusic("menu");
    }

    public void flash(){
        UI.getPage("whiteFlash").show(false, false);
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("whiteFlash").hide(false);
        }, 20);
    }

    /// <summary>
    /// Schedules attract mode after 900 frames under the "quitAuto" key, which onShowAttract
    /// cancels.
    /// </summary>
    private void resetAttract(bool fromLoop = false)
    {
        int delay = 900;

        PuppetMaster.WaitToDo(delegate
        {
            attractModeEngage();
        }, delay, "quitAuto");
    }

    /// <summary>
    /// Makes each seat 4 down to 1 leave its character room, then clears the roster and the four
    /// selection flags.
    /// </summary>
    private void resetPlayers()
    {
        int p = 5;
        // The pre-decrement test stops before 0, so seats 4, 3, 2 and 1 are visited.
        while ((p=p-1)>0)
        {
            (UI.getItem("sc_enterPlayer"+p).GetComponent<CharSelectRoom>()).quit(false, false, false);
        }
        players = new List<int>();
        UIToto.selectedTotos = new bool[4];
    }

    /// <summary>
    /// Opens the screen-adjustment page, starts the colour-cycling panels, and starts the
    /// adjustment camera from the saved value.
    /// </summary>
    public void beginCamAdjustment(UI bt = null)
    {
        UI.getPage("sc_AdjustScreen").show(false, false);
        CyclingColorsPanel[] panels = UI.getItem("pageFlashh").GetComponentsInChildren<CyclingColorsPanel>();
        foreach (CyclingColorsPanel panel in panels)
        {
            panel.begin();
        }
        shaker.GetComponentInChildren<AdjustmentCamera>().start(Master.stats.settingsStats.camAdj);
    }

    /// <summary>
    /// Stores the confirmed camera value, marks the screen as set, saves, and reloads the stats 60
    /// frames later. On the first boot it then continues into beginReal.
    /// </summary>
    public void endAdjustment(UI bt = null)
    {
        foreach (CyclingColorsPanel panel in UI.getItem("pageFlashh").GetComponentsInChildren<CyclingColorsPanel>())
        {
            panel.end();
        }
        UI.getPage("sc_AdjustScreen").hide(false);
        Master.stats.settingsStats.camAdj = shaker.GetComponentInChildren<AdjustmentCamera>().confirm();
        Master.stats.progressionStats.setScreen = true;
        StatsCentral.save();
        PuppetMaster.WaitToDo(StatsCentral.load, 60);
        if (!began)
        {
            beginReal();
        }
    }

    /// <summary>
    /// Unblocks input after 10 frames, under the shared "unblockInput" key.
    /// </summary>
    private void beginCanControl()
    {
        PuppetMaster.WaitToDo(delegate
        {
            ControllerPage.inputBlocked = false;
        },10,"unblockInput");
    }

    /// <summary>
    /// AnimationCompleted handler: it hides the shine when its clip ends.
    /// </summary>
    private void deactivateShine(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        introShine.SetActive(false);
    }

    private void onLogoShine()
    {
        introShine.SetActive(true);
        introShine.GetComponent<tk2dSpriteAnimator>().Play();
    }

    private void checkIfAction()
    {
        checkQuit();
    }

    /// <summary>
    /// Quits the application on the frame the "quit" input button goes down.
    /// </summary>
    private void checkQuit()
    {
        if (Input.GetButtonDown("quit"))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Opens character select from the debrief wall. It starts a new session and blocks input for
    /// 140 frames under "unblockInput".
    /// </summary>
    public void gotoCharSelect(UI bt = null)
    {
        // Starts the per-frame check that sets unlockLocked while BY, RB, B and Back are held
        // together.
        PuppetMaster.SetUpdate(fuckoff, "fuckoff");
        AudioController.Play("UI_Click_Proceed");
        ControllerPage.inputBlocked = true;
        PuppetMaster.WaitToDo(delegate
        {
            ControllerPage.inputBlocked = false;
        }, 140, "unblockInput");
        sessionStats.newSession(false);
        gotoMainScreenT();
        UI.getPage("sc_debriefWall").hide(true);
        
    }

    /// <summary>
    /// Stops pausing and music, then restarts the level once the screen transition covers the view.
    /// </summary>
    public void restart(UI bt = null)
    {
        GameMaster.canPause = false;
        AudioController.PauseMusic(0);
		UI.transitTo(delegate 
		{
        	GameMaster.restart();
        	UI.getPage("sc_debrief").hide(true);
		});
    }

    /// <summary>
    /// Collector mode starts a fresh session on every start. gameObjectNumToDelete is 1 or 2,
    /// because the integer Random.Range excludes its upper bound.
    /// </summary>
    private void startLevel(string level)
    {
        if (sessionStats.currentMode == "Collector")
        {
            sessionStats.newSession(false);
        }
        UI.getPage("pressToSettings").hide(false);
        sessionStats.gameObjectNumToDelete = UnityEngine.Random.Range(1, 3);
        GameMaster.startLevel(level);
    }

    /// <summary>
    /// Shows the pause page, pauses music and the SFX category, and plays the pause sound.
    /// </summary>
    public void onPause()
    {
        UI.getPage("pressToSettings").show(false, false);
        UI.getPage("sc_pause").show(false, false);
        AudioController.PauseMusic(0);
        AudioController.PauseCategory("SFX", 0);
        AudioController.Play("ui_pause_000");
    }

    /// <summary>
    /// SFX, music and the music volume are restored five frames after the pause page closes, and
    /// the pause sound plays at once.
    /// </summary>
    public void onResume()
    {
        UI.getPage("sc_pause").hide(false);
        UI.getPage("pressToSettings").hide(false);
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.UnpauseCategory("SFX", 0);
            if ((bool)AudioController.GetCurrentMusic())
            {
                AudioController.GetCurrentMusic().Play(0);
            }
            AudioController.SetCategoryVolume("Music", AudioController.GetCategoryVolume("Music"));
        }, 5);
        AudioController.Play("ui_pause_000");
    }

    /// <summary>
    /// Called when the level is ready. Ranker modes drop the target layer, pick a ranker and start
    /// it. Collector hides every ranker and hands the target challenge to GameMaster. Either one
    /// starts five frames later.
    /// </summary>
    public void onGameReady()
    {
        beginGameplayForReal();
        UI.getPage("hud").show(false, false);
        if (sessionStats.currentMode!="Collector")
        {
            Master.caller.Call("resetRanker");
            UnityEngine.Object.Destroy(GameObject.Find("09_Targets_Layer"));
            GameRanker.decideWhichInstance();
            GameRanker.instance.gameObject.SetActive(true);
            TargetChallengeMode.instance.gameObject.SetActive(false);
            GoatPin.inst.hide(true);
            PuppetMaster.WaitToDo(GameRanker.instance.start, 5);
        }
        else
        {
            GameRanker.inst.gameObject.SetActive(false);
            GameRanker.teamInstance.gameObject.SetActive(false);
            GameRanker.bombInstance.gameObject.SetActive(false);
            TargetChallengeMode.instance.gameObject.SetActive(true);
            GameMaster.helper.targetMode = TargetChallengeMode.instance;
            PuppetMaster.WaitToDo(TargetChallengeMode.instance.start, 5);
        }
    }

    public void onEndGameplay()
    {
        UI.getPage("sc_pause").hide(false);
        GoatPin.inst.hide(true);
    }

    /// <summary>
    /// Clears old targets, then starts the level once the screen transition covers the view.
    /// </summary>
    public void beginGameplay(UI bt)
    {
        TargetChallengeMode.instance.clearTargets();
        UI.transitTo(beginGameplayT);        
    }

    /// <summary>
    /// Mode select to level select. Team Goat needs valid teams and a purchased game, and it turns
    /// the team values into partner slots. The settings button is updated for the chosen mode, the
    /// carousel is filled, and input is blocked until the screen opens.
    /// </summary>
    public void gotoLevelSelectFromMode(UI bt = null)
    {
        Master.caller.Call("gameModeSelected");

        // With invalid teams the call returns without any sound or screen change.
        if (sessionStats.currentMode == "Team Goat" && !TeamSelecter.goodTeams)
        {
            return;
        }
        if (sessionStats.currentMode == "Team Goat")
        {
            if (!Master.stats.progressionStats.unlockedGame)
            {
                pleaseBuyGameFromLevel();
                return;
            }
            Master.caller.Call("Set Teams");
            orderTeams();
        }
        if(sessionStats.currentMode == "Explosive Goat")
        {
            surveyExplos();
        }
        else
        {
            surveyClassic();
        }
        AudioController.Play("UI_Click_Proceed");
		
        updateShownLevels();
        // Stops the four-button check started on the character screen.
        PuppetMaster.SetUpdate(null, "fuckoff");
        CarousselComplement.inst.populate();
        // The carousel selects entry 1 only on the first entry since mode select. Returning from
        // gameplay keeps the current pick.
        if (!alreadyLevel)
        {
            alreadyLevel = true;
            Caroussel2.instance.SelectNew(1, true);
        }
        random = false;
        Master.caller.Call("gotoLevelSelect");
        // Shows currentInfo's entry on the carousel.
        CarousselComplement.inst.select(currentInfo, true);
        instantTransition = false;
        UIToto.selectionFinished();
        UIToto.numSelected = players.Count;
        ControllerPage.inputBlocked = true;
        UI.getPage("sc_levelSelect").show(false, false);
		UI.getPage("sc_modeSelect").hide(false);
        UI.getPage("caroussel").hide(true);
        screenGoingTo = 3;
        
    }

    /// <summary>
    /// Character select to mode select. Computer-controlled entries don't count toward the minimum,
    /// so at least numPlayersToBegin human players must have joined.
    /// </summary>
    public void gotoModeSelectFromCharScreen(UI bt = null)
    {
        if(players.Count-sessionStats.computerBinds.Count < numPlayersToBegin)
        {
            return;
        }
        // A new session starts only when the roster changed since the last one.
        if (newGame)
        {
            sessionStats.newSession(false);
            newGame = false;
        }
        sessionStats.compileComputerPlayers();
        alreadyLevel = false;
        AudioController.Play("UI_Click_Proceed");
        GameModeSelecter.inst.begin();
        instantTransition = false;
        UIToto.selectionFinished();
        UIToto.numSelected = players.Count;
        ControllerPage.inputBlocked = true;
        UI.getPage("sc_modeSelect").show(false, false);
        UI.getPage("sc_mainMenu").hide(false);
        screenGoingTo = 2;
        
    }

    /// <summary>
    /// B on level select: during a running non-Collector session it asks for a held confirmation
    /// before quitting, otherwise it returns straight to mode select.
    /// </summary>
    public void pressBOnLevelSelect(UI bt = null)
    {
        if(sessionStats.began && sessionStats.currentMode != "Collector")
        {
            bTime = 0;
            UI.getPage("sc_confirmQuit").show(false, false);
            PuppetMaster.SetUpdate(isitPressingB, "holdB itch");
        }
        else
        {
            gotoModeSelectFromLevel();
        }
    }

    /// <summary>
    /// B during pause opens the held quit confirmation, unless settings are open.
    /// </summary>
    public void pressBOnPause(UI bt = null)
    {
        if (UI.getPage("sc_settings").shown)
        {
            return;
        }
        bTime = 0;
        UI.getPage("sc_confirmQuit").show(false, false);
        PuppetMaster.SetUpdate(isitPressingB, "holdB itch");
    }

    public void blinkMe(UI bt)
    {
        UI.getPage("Spotlight").hide(false);
        showGoatScroll();
        
    }

    private void showGoatScroll()
    {
        UI.getPage("goatoverlay").show(false, false);
    }

    /// <summary>
    /// Per-frame check for the quit confirmation. The meter fills at bTime/80, and reaching 80
    /// frames quits to the level or mode screen. Letting go closes the confirmation with a sound.
    /// </summary>
    private void isitPressingB()
    {
        
        // The first 25 frames count whether or not Start is held, unless a settings page is open.
        // After that Start must be held, so a release before 80 frames cancels.
        if (MultiPlayerInterface.GetButtonStatic(ControllerButton.Start) || (bTime < 25 && !UI.getPage("sc_settings").shown && !UI.getPage("sc_settings_explosiveGame").shown && !UI.getPage("sc_settings_classicGame").shown))
        {
            bTime++;
            UI.getItem("holdBMeter1").GetComponent<Meter>().update(bTime / 80f);
            if(bTime>=80)
            {
				
                // Collector goes back to mode select from level select, or ends the game and opens
                // level select with menu music 30 frames later.
                if (sessionStats.currentMode == "Collector"){
                    if (UI.getPage("sc_levelSelect").shown){
						gotoModeSelectFromLevel();
					}else{
                    UI.transitTo(delegate 
					{
                        GameMaster.endGameplay(true);
                        UI.getPage("sc_debrief").hide(true);
                        PuppetMaster.WaitToDo(gotoLevelSelect, 1);
                        PuppetMaster.WaitToDo(delegate
                        {
                            AudioController.PlayMusic("menu");
                            ControllerPage.inputBlocked = false;
                            PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
                        }, 30, "quitGameplay");
					});
                    }
                }
                else
                {
                    // Works out to: start a new session unless the level-select flag for the
                    // current mode is on (selectLevelExplosive for Explosive Goat, selectLevel for
                    // the rest).
                    if ((sessionStats.currentMode != "Explosive Goat" || !sessionStats.selectLevelExplosive) && (sessionStats.currentMode == "Explosive Goat" || !sessionStats.selectLevel))
                    {
                        sessionStats.newSession(false);
                    }
                    if (UI.getPage("sc_levelSelect").shown){
						gotoModeSelectFromLevel();
					}else{
                    UI.transitTo(delegate 
					{
                        GameMaster.endGameplay(true);
                        UI.getPage("sc_debrief").hide(true);
                        PuppetMaster.WaitToDo(gotoLevelSelect, 1);
                        PuppetMaster.WaitToDo(delegate
                        {
                            AudioController.PlayMusic("menu");
                            ControllerPage.inputBlocked = false;
                            PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
                        }, 30, "quitGameplay");
					});
                    }
                }
                // Removes the meter page and clears this check's update, so it stops after one
                // quit.
                UI.getPage("sc_confirmQuit").hide(false);
                PuppetMaster.SetUpdate(null, "holdB itch");
            }
        }
        else
        {
            AudioController.Play("ui_pause_001");
            UI.getPage("sc_confirmQuit").hide(false);
            PuppetMaster.SetUpdate(null, "holdB itch");
        }
    }

    /// <summary>
    /// Back to mode select from level select, with a new session and the carousel's initial
    /// selection reset.
    /// </summary>
    public void gotoModeSelectFromLevel(UI bt=null)
    {
        alreadyLevel = false;
        sessionStats.newSession(false);
        AudioController.Play("UI_Click_Return");
        GameModeSelecter.inst.begin();
        instantTransition = false;
        UIToto.selectionFinished();
        UIToto.numSelected = players.Count;
        ControllerPage.inputBlocked = true;
        UI.getPage("sc_modeSelect").show(false, false);
        UI.getPage("sc_mainMenu").hide(false);
        screenGoingTo = 2;
        
    }

    /// <summary>
    /// Back to mode select after a finished match. The parallax jumps instead of sliding, and a
    /// floating goat is spawned if none exists.
    /// </summary>
    public void gotoModeSelectFromGame(UI bt = null)
    {
        UI.getPage("MainInterfaceParallax").show(false, false);
        alreadyLevel = false;
        sessionStats.newSession(false);
        GameModeSelecter.inst.begin();
        instantTransition = true;
        UIToto.selectionFinished();
        UIToto.numSelected = players.Count;
        ControllerPage.inputBlocked = true;
        UI.getPage("sc_modeSelect").show(false, false);
        UI.getPage("sc_mainMenu").hide(false);
        screenGoingTo = 2;
        createAFloatingGoatUI();
    }

    /// <summary>
    /// Opens settings: it remembers and hides the visible "pressStart" prompt, highlights the sound
    /// row, and on the main interface puts the game in the alternative interface state.
    /// closeSettings undoes each of these.
    /// </summary>
    public void showSettings(UI bt = null)
    {
        UI.getPage("sc_settings").show(false, false);
        UI.getPage("sc_confirmQuit").hide(false);
        lastLanguage = Master.stats.settingsStats.language;
        UI.getPage("DarkBG2").show(false, false);
        if (Master.stats.progressionStats.unlockedGame)
        {
            UI.getPage("bt_showCertificate").show(false, false);
        }
        UI.getPage("pressBackSettings").show(false, false);
        hilightMe(UI.getItem("sound").GetComponent<UI>());
         List<Page> pages = UI.getGroup("pressStart");
         lastShown = null;
         // Walks the group backwards. The last shown page found, which has the lowest index, is
         // the one kept in lastShown, while every shown page is hidden.
         int p = pages.Count;
         while(p-->0)
         {
             Page page = pages[p];
             if (page.shown)
             {
                 lastShown = page;
                 page.hide(false);
             }
         }
         if (UI.getPage("MainInterfaceParallax").shown)
         {
             GameMaster.gameState = ActiveState.InterfaceAlternative;
         }
         UI.getPage("pressToSettings").hide(false);
    }

    /// <summary>
    /// Uses the text after the last underscore of the button's name as a Language enum name. For
    /// example, a button named "bt_french" selects french. Enum.Parse throws if that text is not a
    /// Language member.
    /// </summary>
    public void selectLanguage(UI bt = null)
    {
        string str = bt.name;
        int l = str.LastIndexOf('_');
        str = str.Substring(l + 1, str.Length -  l-1);
        Master.stats.settingsStats.language = Translator.language = (Language)Enum.Parse(typeof(Language), str);
    }

    /// <summary>
    /// All of these register their handler under the same "checkDir" key, so only one setting
    /// listens to left/right at a time. uncheckDirection clears it.
    /// </summary>
    public void checkDirection(UI bt)
    {
        PuppetMaster.SetUpdate(checkDir, "checkDir");
        AudioController.Play("UI_Click_3");
    }

    public void checkDirectionPower(UI bt)
    {
        PuppetMaster.SetUpdate(checkDirPower, "checkDir");
    }

	public void checkDirectionExplosMatch(UI bt)
	{
		PuppetMaster.SetUpdate(checkDirExplosMatch, "checkDir");
	}

    public void checkDirectionPoints(UI bt)
    {
        PuppetMaster.SetUpdate(checkDirPoints, "checkDir");
    }

    public void checkDirectionMatches(UI bt)
    {
        PuppetMaster.SetUpdate(checkDirMatches, "checkDir");
    }

	public void checkDirectionGameMode(UI bt)
	{
		PuppetMaster.SetUpdate(checkDirGameMode, "checkDir");
	}
    public void checkDirectionMatchesHead(UI bt)
    {
        PuppetMaster.SetUpdate(checkDirMatchesHead, "checkDir");
    }

	/// <summary>
	/// The handlers below run every frame while registered. The stick x plus the d-pad x beyond
	/// ±0.6 moves the value one step per frame, and the clamp keeps it within two values, so
	/// holding a direction settles on that end.
	/// </summary>
	private void checkDirExplosMatch()
	{
		float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
		if (d > 0.6f)
		{
			sessionStats.numMatchesToWinBomb++;
		}
		else if (d < -0.6f)
		{
			sessionStats.numMatchesToWinBomb--;
		}
		// Range 2–3, shown on the selector as 0–1.
		sessionStats.numMatchesToWinBomb = Mathf.Clamp(sessionStats.numMatchesToWinBomb, 2, 3);
		UI.getItem("matchesExplosive").GetComponent<Selecter>().select(sessionStats.numMatchesToWinBomb - 2);
	}

    private void checkDirPower()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f)
        {
            sessionStats.powerupFrequency++;
        }
        else if (d < -0.6f)
        {
            sessionStats.powerupFrequency--;
        }
        // Range 0–1, shown on the selector as is.
        sessionStats.powerupFrequency = Mathf.Clamp(sessionStats.powerupFrequency, 0, 1);
        UI.getItem("powers").GetComponent<Selecter>().select(sessionStats.powerupFrequency);
    }

    private void checkDirMatches()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f)
        {
            sessionStats.numMatchesToWin++;
        }
        else if (d < -0.6f)
        {
            sessionStats.numMatchesToWin--;
        }
        // Range 2–3, shown on the selector as 0–1.
        sessionStats.numMatchesToWin = Mathf.Clamp(sessionStats.numMatchesToWin, 2, 3);
        UI.getItem("matches").GetComponent<Selecter>().select(sessionStats.numMatchesToWin - 2);
    }

    private void checkDirPoints()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f)
        {
            sessionStats.pointsToGetIndex++;
        }
        else if (d < -0.6f)
        {
            sessionStats.pointsToGetIndex--;
        }
        // The index is kept to 1–2 and picks the target from numPointsToGetArray. The selector
        // shows index minus 1, so index 2 shows as 1.
        sessionStats.pointsToGetIndex = Mathf.Clamp(sessionStats.pointsToGetIndex, 1, 2);
        sessionStats.numPointsToGet = sessionStats.numPointsToGetArray[sessionStats.pointsToGetIndex];
        UI.getItem("points").GetComponent<Selecter>().select(sessionStats.pointsToGetIndex - 1);
    }

	/// <summary>
	/// Right turns head-hunter on, left turns it off, and a neutral stick keeps the current value.
	/// </summary>
	private void checkDirGameMode()
	{
		float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
		if (d > 0.6f)
		{
			sessionStats.headHunter = true;
		}
		else if (d < -0.6f)
		{
			sessionStats.headHunter = false;
		}
		UI.getItem("gameModeExplosive").GetComponent<Selecter>().select(sessionStats.headHunter ? 1 : 0);
	}
    private void checkDirMatchesLastMan()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f)
        {
            sessionStats.numMatchesToWinBomb++;
        }
        else if (d < -0.6f)
        {
            sessionStats.numMatchesToWinBomb--;
        }
        // The clamp keeps 2–3, and the selector gets the value minus 1, which is 1–2.
        sessionStats.numMatchesToWinBomb = Mathf.Clamp(sessionStats.numMatchesToWinBomb, 2, 3);
        UI.getItem("matchesExplosive").GetComponent<Selecter>().select(sessionStats.numMatchesToWinBomb-1);
    }
    private void checkDirMatchesHead()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        if (d > 0.6f)
        {
            sessionStats.numMatchesToWinBombHeadHunt++;
        }
        else if (d < -0.6f)
        {
            sessionStats.numMatchesToWinBombHeadHunt--;
        }
        // Range 4–5, shown on the selector as 0–1.
        sessionStats.numMatchesToWinBombHeadHunt = Mathf.Clamp(sessionStats.numMatchesToWinBombHeadHunt, 4, 5);
        UI.getItem("matchesheadhunter").GetComponent<Selecter>().select(sessionStats.numMatchesToWinBombHeadHunt-4);
    }

    private void checkDir()
    {
        float d = MultiPlayerInterface.GetAxisStatic(ControllerAxis.LXAxis) + MultiPlayerInterface.GetAxisStatic(ControllerAxis.DPadX);
        // Right switches to french and left to english, each only when it changes the language, so
        // the sound plays once per actual change. The saved setting is updated too.
        if (d > 0.6f && Translator.language != Language.french)
        {
            AudioController.Play("Jump");
            Translator.language = Master.stats.settingsStats.language = Language.french;
        }
        else if (d < -0.6f && Translator.language == Language.french)
        {
            AudioController.Play("Jump");
            Translator.language = Master.stats.settingsStats.language = Language.english;
        }
    }

    /// <summary>
    /// Saves settings, stops direction input, clears the row highlights, brings back the remembered
    /// prompt, and on the main interface returns the game to the normal interface state.
    /// </summary>
    public void closeSettings(UI bt)
    {
        StatsCentral.save();
        uncheckDirection(bt);
        unhilightMe(UI.getItem("adjustScreen").GetComponent<UI>());
        unhilightMe(UI.getItem("showTuto").GetComponent<UI>());
        unhilightMe(UI.getItem("sound").GetComponent<UI>());
        unhilightMe(UI.getItem("language").GetComponent<UI>());
        UI.getPage("pressBackSettings").hide(false);
        UI.getPage("pressToSettings").show(false, false);
        UI.getPage("bt_showCertificate").hide(false);
        UI.getPage("DarkBG2").hide(false);
        UI.getPage("DarkBG3").hide(false);
        GAtrackLanguage();
        if (lastShown != null)
        {
            lastShown.show(false, false);
        }
        if (UI.getPage("MainInterfaceParallax").shown)
        {
            GameMaster.gameState = ActiveState.Interface;
        }
    }

    public void uncheckDirection(UI bt)
    {
        PuppetMaster.SetUpdate(null, "checkDir");
    }

    /// <summary>
    /// Sets only the translator's language, not the saved setting. The string must exactly match a
    /// Language member name.
    /// </summary>
    public void reverseSelectLanguage(string str)
    {
        Translator.language = (Language)Enum.Parse(typeof(Language), str);
    }

    /// <summary>
    /// Swaps the matching "&lt;name&gt;BG" sprite to its "_sel" variant, for example "x" becomes
    /// "x_sel". The trailing-'l' test skips sprites already ending in "_sel".
    /// </summary>
    public void hilightMe(UI bt)
    {
        tk2dSprite s = UI.getItem(bt.name + "BG").GetComponent<tk2dSprite>();
        string spritename = s.GetCurrentSpriteDef().name;
        if (spritename[spritename.Length - 1] != 'l')
        {
            s.SetSprite(spritename + "_sel");
        }
    }

    /// <summary>
    /// The reverse of hilightMe: a sprite whose name ends in 'l' loses everything from its last
    /// underscore on, so "x_sel" becomes "x".
    /// </summary>
    public void unhilightMe(UI bt)
    {
        tk2dSprite s = UI.getItem(bt.name + "BG").GetComponent<tk2dSprite>();
        string spritename = s.GetCurrentSpriteDef().name;
        if (spritename[spritename.Length - 1] == 'l')
        {
            s.SetSprite(spritename.Substring(0, spritename.LastIndexOf('_')));
        }
    }

    private void fuckoff()
    {
        // All four buttons must be held in the same frame.
        if((MultiPlayerInterface.GetButtonStatic(ControllerButton.BY) && MultiPlayerInterface.GetButtonStatic(ControllerButton.RB) && MultiPlayerInterface.GetButtonStatic(ControllerButton.B) && MultiPlayerInterface.GetButtonStatic(ControllerButton.Back)))
        {
            unlockLocked = true;
        }
    }

    public void onSoundSliderChange(Slider bt)
    {
        setSound(bt);
        AudioController.Play("Jump");
    }

    /// <summary>
    /// A single balance slider mixes two master categories. Above 0.5, music is full and effects
    /// fade; for example 0.75 gives effects 0.5. Below 0.5, effects are full and music fades; for
    /// example 0.25 gives music 0.5. Exactly 0.5 gives both full. The percent is saved too.
    /// </summary>
    public void setSound(Slider bt)
    {
        Master.stats.settingsStats.SoundBalance = bt.percent;
        float sound = 0;
        float music = 0;
        if (bt.percent > 0.5f)
        {
            music = 1;
            sound = (1 - bt.percent) * 2;
        }
        else if (bt.percent< 0.5f)
        {
            sound = 1;
            music = bt.percent * 2;
        }
        else
        {
            music = sound = 1;
        }
        AudioController.SetCategoryVolume("SFXmaster", sound);
        AudioController.SetCategoryVolume("BGMmaster", music);
    }

    /// <summary>
    /// A level is offered when its saved state is below 1, and in Collector mode also when it is
    /// below 2. Walking backwards and inserting at the front keeps the table order.
    /// </summary>
    private void updateShownLevels()
    {
        List<string> shown = new List<string>();
        int o = levels.Length;
        while (o-- > 0){
			
            if (Caroussel2.inf(levels[o].systemName).myStat().levelState < 1 || (sessionStats.currentMode == "Collector" && Caroussel2.inf(levels[o].systemName).myStat().levelState < 2))
            {
                shown.Insert(0, levels[o].systemName);
            }
        }
        levelsShown = shown.ToArray();
    }

    /// <summary>
    /// Level select back to character select. Input is blocked for 120 frames, and the pending
    /// "hidePlayerSelect" job is cancelled so the character page stays up.
    /// </summary>
    public void GotoCharSelectFromLevel(UI bt = null)
    {
        unlockLocked = false;
        AudioController.Play("UI_Click_Return");
        PuppetMaster.SetUpdate(fuckoff, "fuckoff");
        ControllerPage.inputBlocked = true;
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("hidePlayerSelect");
        PuppetMaster.WaitToDo(delegate
        {
            ControllerPage.inputBlocked = false;
        }, 120, "unblockInput");
        UI.getPage("sc_levelSelect").hide(false);
        instantTransition = false;
        UI.getPage("sc_mainMenu").show(false, false);
        gotoMainScreenT();
        screenGoingTo = 1;
    }

    /// <summary>
    /// Runs as level select appears. It restores the random slot if one was resolved, and shows the
    /// settings button only before a session has started and outside Collector mode. It moves the
    /// parallax to -6000 and shows the carousel, either at once or 15 frames later depending on
    /// instantTransition.
    /// </summary>
    public void onShowLevelSelect(UI page)
    {
        if (random)
        {
            Caroussel2.putRandom();
            random = false;
        }
        if (sessionStats.currentMode == "Collector" || sessionStats.began)
        {
            UI.getItem("buttonSettings").SetActive(false);
        }
        else
        {
            UI.getItem("buttonSettings").SetActive(true);
        }
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("hideLevelSelect");
        ControllerPage.inputBlocked = true;
        // Unblocks input and shows the start prompt after 120 frames under "unblockInput". The
        // second, unkeyed copy still shows the prompt if another screen cancels that key.
        PuppetMaster.WaitToDo(delegate
        {
            ControllerPage.inputBlocked = false;
            UI.getPage("pressStartLevel").show(false, false);
        }, 120, "unblockInput");
		
		PuppetMaster.WaitToDo(delegate{
			UI.getPage("pressStartLevel").show(false, false);
		}, 120);
        
        Master.caller.Call("hidePillars");
        screenGoingTo = 3;
        moveParallax(-6000);
        CarousselComplement.inst.update();
        UI.getPage("sc_debriefWall").hide(true);
        UI.getPage("sc_debrief").hide(true);
        if (instantTransition)
        {
            UI.getPage("caroussel").show(true, false);
        }
        else
        {
            PuppetMaster.WaitToDo(delegate
            {
                UI.getPage("caroussel").show(false, false);
            }, 15);
        }
    }

    /// <summary>
    /// Mode select appearing: it cancels a pending level-select hide and slides the parallax to
    /// -4000.
    /// </summary>
    public void onShowGameMode(UI page)
    {
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("hideLevelSelect");
        screenGoingTo = 2;
        moveParallax(-4000);
        UI.getPage("sc_debriefWall").hide(true);
        UI.getPage("sc_debrief").hide(true);
    }

    /// <summary>
    /// Instant mode sets the x position and activates the characters at once. Otherwise input is
    /// blocked for 130 frames while a 2.1-second EaseInOutBack tween under "parallax" moves the
    /// interface, and the characters are activated when it completes.
    /// </summary>
    public void moveParallax(float to)
    {
        Master.caller.Call("transitBeginExit");
        Master.caller.Call("transitBeginEnter");
        if (instantTransition)
        {
            mainInterface.position = new Vector3(to, 0, 0);
            activateTotos();
        }
        else
        {
            ControllerPage.inputBlocked = true;
            PuppetMaster.WaitToDo(delegate
            {
                ControllerPage.inputBlocked = false;
            }, 130, "unblockInput");
            PuppetMaster.getStaticPuppet(ActiveState.Interface).Tween(mainInterface, 2.1f,
                new TweenParms().Prop("position", new Vector3(to, 0, 0))
                .Ease(EaseType.EaseInOutBack, 0.7f)
                .OnComplete(activateTotos), "parallax");
        }
    }

    /// <summary>
    /// The carousel is hidden twice: first animated, then with instantTransition as the hide flag.
    /// </summary>
    public void onHideLevelSelect(UI page)
    {
        UI.getPage("caroussel").hide(false);
        Master.caller.Call("transitBeginExit");
        UI.getPage("caroussel").hide(instantTransition);
    }

    /// <summary>
    /// Plays the dash-up move for each selected character.
    /// </summary>
    private void allCharsDashUp()
    {
        int o = UIToto.totos.Length;
        while (o-- > 0)
        {
            if (UIToto.selectedTotos[o])
            {
                UIToto.totos[o].dashUp();
            }
        }
    }

    /// <summary>
    /// Runs behind the screen transition to start gameplay. It resets the per-game counters and
    /// target challenge, resolves the "random" entry to a real level (remembered in random), starts
    /// the level and hides the menus.
    /// </summary>
    private void beginGameplayT()
    {
        OrbMaybe.numOrbs = 0;
        firstTimeGoat = true;
        Master.caller.Call("transitEndExit");
        MainChar.topPlayerSkillzPts = 0;
        TargetChallengeMode.instance.reset();
        UI.getPage("sc_pause").hide(true);
		UI.getPage("sc_mainMenu").hide(false);
		if(Caroussel2.currentlySelectedLevel.systemName == "random")
		{
			Caroussel2.chooseRandom();
			random = true;
		}
        startLevel(Caroussel2.currentlySelectedLevel.systemName);
        UI.getPage("hud").show(false, false);
        // Gameplay returns to the menus without the parallax slide.
        instantTransition = true;
        UI.getPage("MainInterfaceParallax").hide(false);
        UI.getPage("sc_levelSelect").hide(true);
    }

    public bool playerIsAdded(int player)
    {
        return players.Contains(player);
    }

    /// <summary>
    /// Adds a seat number to the roster. Seats 1–4 are refused when already present, but -1 may be
    /// added repeatedly. When enough human players have joined, the start prompt is shown.
    /// </summary>
    public void addPlayer(int player, bool instant = false)
    {
        if (players.Contains(player) && player!=-1)
        {
            return;
        }
        players.Add(player);
        newGame = true;
        if (!instant)
        {
            AudioController.Play("ui_select");
        }
        if (player > 0)
        {
            UIToto.selectedTotos[player - 1] = true;
        }
        if(players.Count-sessionStats.computerBinds.Count >= numPlayersToBegin)
        {
            UI.getPage("pressStartChars").show(false, false);
        }
    }

    /// <summary>
    /// Any removal starts a new session. The start prompt is hidden once the human count drops
    /// below the minimum.
    /// </summary>
    public void removePlayer(int player, bool instant = false, bool CPU = false)
    {
        if (!players.Contains(player))
        {
            return;
        }
        newGame = true;
		sessionStats.newSession(false);
        players.Remove(player);
        AudioController.Play("ui_deselect");
        if (player > 0)
        {
            UIToto.selectedTotos[player - 1] = false;
        }
        if (players.Count-sessionStats.computerBinds.Count < numPlayersToBegin)
        {
            UI.getPage("pressStartChars").hide(false);
        }
    }

    public void beginGameplayForReal()
    {
        GameMaster.beginGameplay();
    }

    /// <summary>
    /// Start on level select. Locked levels without a purchase open the purchase prompt, and a
    /// "comingSoon" entry is ignored. Otherwise the thumbnail flashes, music pauses, input is
    /// blocked, and gameplay begins 30 frames later.
    /// </summary>
    public void BeginGameFromMainScreen(UI page)
    {
        if (Caroussel2.currentlySelectedLevel.lockedIfLocked && !Master.stats.progressionStats.unlockedGame)
        {
			pleaseBuyGameFromLevel();
            return;
        }
        if (Caroussel2.currentlySelectedLevel.systemName == "comingSoon")
        {
            return;
        }
        bTime = 0;
        UI.getPage("sc_confirmQuit").hide(false);
        AudioController.Play("Percussion_Stinger");
        AudioController.PauseMusic(0);
        Master.caller.Call("transitBeginExit");
        Master.caller.Call("flashMyAwesomeSelectedThumb");
        AudioController.Play("Percussion_Stinger");
        PuppetMaster.WaitToDo(delegate
        {
            beginGameplay(page);
        }, 30);
        ControllerPage.inputBlocked = true;
    }

    public void buyGame(UI bt)
    {
        OuyaShop.askForBuy();
    }

    private void onErrorPurchase()
    {
        Debug.Log("ERROR on purchase");
    }

    private void onCancelPurchase()
    {
        Debug.Log("Cancel Purchase");
    }

    /// <summary>
    /// Purchase confirmed: it ends any countdown, moves the pending close action to the thank-you
    /// page, swaps the prompt for that page, and saves.
    /// </summary>
    private void onGameBuy()
    {
        countdown = 0;
        finishCountdown();
        onCloseAskBuyGameOnBought = onCloseAskBuyGame;
        onCloseAskBuyGame = null;
        UI.getPage("buyLevel").hide(false);
        UI.getPage("sc_thanksForBuying").show(false, false);
        StatsCentral.save();
    }

    /// <summary>
    /// Shows the thank-you page on demand after purchase. Its close action hides both pages again.
    /// </summary>
    public void showCertificate(UI bt = null)
    {
        if(!Master.stats.progressionStats.unlockedGame)
        {
            return;
        }
        UI.getPage("DarkBG3").show(false, false);
        UI.getPage("sc_thanksForBuying").show(false, false);
        onCloseAskBuyGameOnBought = delegate {
            UI.getPage("DarkBG3").hide(false);
            UI.getPage("sc_thanksForBuying").hide(false);
        };
    }

    /// <summary>
    /// Already-bought reply: it closes the prompt and runs the pending close action straight away.
    /// </summary>
    private void onGameAlreadyBought()
    {
        finishCountdown();
        UI.getPage("buyLevel").hide(false);
        UI.getPage("DarkBG2").hide(false);
        if (onCloseAskBuyGame != null)
        {
            onCloseAskBuyGame();
        }
    }

    /// <summary>
    /// Debrief purchase prompt: closing is refused for 300 frames, counted down every frame and
    /// also forced to finish by a 300-frame timer, both under "countdown".
    /// </summary>
    public void pleaseBuyGameFromDebrief()
    {
        onCloseAskBuyGame = continueDebrief;
        countdown = 300;
        PuppetMaster.WaitToDo(finishCountdown, countdown, "countdown");
		
		PuppetMaster.getStaticPuppet(ActiveState.Generic).SetUpdate(descendCountdown, "countdown");
		UI.getPage("DarkBG2").show(false, false);
		UI.getPage("buyLevel").show(false, false);
    }

    /// <summary>
    /// Same as above for the collector debrief, except that closing only lets the debrief end and
    /// shows the collector start prompt.
    /// </summary>
    private void pleaseBuyGameFromDebriefCollector()
    {
        onCloseAskBuyGame = delegate
        {
            instance.debriefing = false;
            UI.getPage("pressStart2Collector").show(false, false);
        };
        countdown = 300;
        PuppetMaster.WaitToDo(finishCountdown, countdown, "countdown");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).SetUpdate(descendCountdown, "countdown");
        UI.getPage("DarkBG2").show(false, false);
		UI.getPage("buyLevel").show(false, false);
    }

    /// <summary>
    /// Level-screen purchase prompt: with a countdown of 0 it can be closed at once, and closing
    /// puts the game back in the normal interface state.
    /// </summary>
    private void pleaseBuyGameFromLevel()
    {
        GameMaster.gameState = ActiveState.InterfaceAlternative;
        onCloseAskBuyGame = returnInterface;
        countdown = 0;
        UI.getPage("DarkBG2").show(false, false);
		PuppetMaster.getStaticPuppet(ActiveState.Generic).SetUpdate(descendCountdown, "countdown");
		UI.getPage("buyLevel").show(false, false);
    }

    private void returnInterface()
    {
        GameMaster.gameState = ActiveState.Interface;
    }

    /// <summary>
    /// End-of-match prompt with a 600-frame wait. It doesn't show DarkBG2, unlike the other
    /// prompts.
    /// </summary>
    internal static void pleaseBuyGameFromFinalDebrief()
    {
        onCloseAskBuyGame = continueDebrief;
        countdown = 600;
		PuppetMaster.getStaticPuppet(ActiveState.Generic).SetUpdate(descendCountdown, "countdown");
        PuppetMaster.WaitToDo(finishCountdown, countdown, "countdown");
		UI.getPage("buyLevel").show(false, false);
    }

    /// <summary>
    /// Per-frame step. The test runs before the decrement, so it calls finishCountdown on the frame
    /// it finds countdown at 0 or below.
    /// </summary>
    private static void descendCountdown()
    {
        if (countdown-- <= 0)
        {
            finishCountdown();
        }
    }

    /// <summary>
    /// Zeroes the counter and cancels both the timer and the per-frame step under "countdown", so
    /// whichever of them finishes first ends both.
    /// </summary>
    private static void finishCountdown()
    {
        countdown = 0;
        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("countdown");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).SetUpdate(null, "countdown");
        Master.caller.Call("endCountdown");
    }

    /// <summary>
    /// Without a purchase the debrief is ended right away. With one, the player may continue by
    /// pressing start.
    /// </summary>
    private static void continueDebrief()
    {
        if (!Master.stats.progressionStats.unlockedGame)
        {
            instance.debriefing = false;
            instance.endDebrief(null);
        }
        else
        {
            canEndDebrief();
        }
    }

    /// <summary>
    /// Closing is allowed only after the countdown ends and while a close action is pending. The
    /// button's own page and DarkBG2 are then hidden before the action runs.
    /// </summary>
    public void onCloseBuyMaybe(UI bt)
    {
        if (countdown <= 0 && onCloseAskBuyGame != null)
        {
            UI.getPage("DarkBG2").hide(false);
            bt.GetComponent<Page>().hide(false);
            onCloseAskBuyGame();
        }
    }

    public void onCloseBought(UI bt)
    {
        if (onCloseAskBuyGameOnBought != null)
        {
            UI.getPage("DarkBG2").hide(false);
            bt.GetComponent<Page>().hide(false);
            onCloseAskBuyGameOnBought();
        }
    }

    /// <summary>
    /// Turns team values into partner slot numbers. Slots holding 0 all get the index of the first
    /// such slot, slots holding -1 become 0, and any other value joins the group labelled by the
    /// first such slot. For example {_, 0, 1, -1, 0} becomes {_, 1, 2, 0, 1}.
    /// </summary>
    private void orderTeams()
    {
        int p = 0;
        int t1 = 0;
        int t2 = 0;
        while ((++p) < charTeams.Length)
        {
            if (charTeams[p] == 0)
            {
                if (t1 == 0)
                {
                    t1 = p;
                }
                charTeams[p] = t1;
            }
            else if (charTeams[p] == -1)
            {
                charTeams[p] = 0;
            }
            else
            {
                if (t2 == 0)
                {
                    t2 = p;
                }
                charTeams[p] = t2;
            }
        }
    }

    private void cantAccessLevel()
    {
        Master.caller.Call("flashMyAwesomeSelectedThumb");
    }

    /// <summary>
    /// The volcano level outside Collector starts with "gameplayIntro", and every other case plays
    /// "gameplay". Any exception, such as one from currentInfo being null, is caught and no music
    /// change happens.
    /// </summary>
    public static void playGameMusic()
    {
        try
        {
            if (currentInfo.systemName == "level_06_volcano" && sessionStats.currentMode != "Collector")
            {
                AudioController.PlayMusic("gameplayIntro");
            }
            else
            {
                AudioController.PlayMusic("gameplay");
            }
        }
        catch (Exception)
        {
        }
    }

    public void gotoMainScreen(UI bt)
    {
        UI.transitTo(gotoMainScreenT);
        AudioController.PlayMusic("menu");
    }

    /// <summary>
    /// Shows the main menu. It clears the unlock flag and restarts the four-button check, resets
    /// per-player luck and skill, and moves the parallax to -2000. The splash is hidden 120 frames
    /// later, and the start prompt is shown then if enough players remain.
    /// </summary>
    private void gotoMainScreenT(){
		unlockLocked = false;
		PuppetMaster.SetUpdate(fuckoff, "fuckoff");
        UI.getPage("MainInterfaceParallax").show(false, false);
        UI.getPage("sc_debriefWall").hide(true);
        UI.getPage("DarkBG").hide(true);
        UI.getPage("sc_pause").hide(true);
        UI.getPage("sc_mainMenu").show(false, false);
        sessionStats.playerLuck = new float[4];
        sessionStats.playerSkill = new float[4];
        UI.getPage("pressStartChars").hide(true);
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("sc_splash").hide(false);
            UI.getPage("pop_introToto").hide(true);
            // This check counts all roster entries, including computer players, unlike addPlayer
            // and removePlayer.
            if (players.Count >= numPlayersToBegin)
            {
                UI.getPage("pressStartChars").show(false, false);
            }
        }, 120);
        screenGoingTo = 1;
        createAFloatingGoatUI();
        moveParallax(-2000);
    }

    /// <summary>
    /// Spawns one pooled floating goat under the parallax page and starts its entry animation.
    /// </summary>
    public void createAFloatingGoatUI()
    {
        if (!isThereAFloatingGoat)
        {
            GameObject ballonGoat = Pooled.instantiate("FloatingGoatUI");
            ballonGoat.transform.parent = UI.getItem("MainInterfaceParallax").transform;
            ballonGoat.GetComponent<BallonGoat>().timeToMoveIn();
            isThereAFloatingGoat = true;
        }
    }
    /// <summary>
    /// Called when the parallax stops: it ends the transition and tells the characters to activate.
    /// </summary>
    private void activateTotos()
    {
        Master.caller.Call("transitEndExit");
        Master.caller.Call("ActivateTotos");
    }

    public void resetSave(UI bt)
    {
        Master.resetSave();
    }

    public void quit(UI bt)
    {
        Application.Quit();
    }

    public void onFailure()
    {
        compileGameStats();
        showDied();
        
    }

    private void compileGameStats()
    {
    }

    /// <summary>
    /// Leaves gameplay for level select. Gameplay ends now, level select opens one frame later, and
    /// menu music plus unblocked input come 40 frames later under "quitGameplay".
    /// </summary>
    public void quitGameplay(UI bt = null)
    {
        UI.getPage("pressToSettings").show(false, false);
        instantTransition = true;
        GameMaster.endGameplay(true);
        UI.getPage("sc_debrief").hide(true);
		PuppetMaster.WaitToDo(gotoLevelSelect, 1);
        AudioController.PauseMusic(0);
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.PlayMusic("menu");
            ControllerPage.inputBlocked = false;
            PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
        }, 40, "quitGameplay");
        UI.getPage("pop_hiScore").hide(true);
    }

    /// <summary>
    /// Rebuilds level select after gameplay, and shows the character tokens two frames later under
    /// "showTokens".
    /// </summary>
    private void gotoLevelSelect()
    {
        createAFloatingGoatUI();
        UI.getPage("sc_debriefWall").hide(true);
        UI.undarken(true);
        UI.getPage("MainInterfaceParallax").show(false, false);
        UI.getPage("sc_pause").hide(false);
        UI.getPage("pop_go").hide(true);
        PuppetMaster.WaitToDo(delegate
        {
            Master.caller.Call("showTotosTokens");
        }, 2, "showTokens");
        UI.getPage("sc_levelSelect").show(false, false);
		UI.getPage("sc_mainMenu").hide(false);
        
        screenGoingTo = 3;
    }

    /// <summary>
    /// Tears down gameplay and goes to the main menu, with menu music and unblocked input 40 frames
    /// later.
    /// </summary>
    private void gotoMainScreenT2()
    {
        UI.getPage("sc_debriefWall").hide(true);
        AudioController.PauseMusic(0);
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.PlayMusic("menu");
            ControllerPage.inputBlocked = false;
            PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
        }, 40);
        GameMaster.endGameplay(true);
        UI.getPage("sc_debrief").hide(true);
        UI.getPage("hud").hide(false);
        gotoMainScreenT();
    }

    private void gotoMainPageT()
    {
        GameMaster.endGameplay(true);
        UI.getPage("sc_debrief").hide(true);
        UI.getPage("hud").hide(false);
        UI.getPage("sc_debriefWall").hide(true);
    }

    /// <summary>
    /// Hides the HUD group and opens the debrief chosen by decideNextDebriefScreen.
    /// </summary>
    internal void showDied()
    {
        UI.hideGroup("hud", false);
        decideNextDebriefScreen();
    }

    public void hideParent(UI bt)
    {
        UI.hideParent(bt.gameObject);
    }

    public void closeMe(UI bt)
    {
        bt.GetComponent<Page>().hide(false);
    }

    public void closeSettingsIfInterface(UI bt)
    {
        closeMe(bt);
    }

    private void GAtrackLanguage()
    {
        if (lastLanguage != Master.stats.settingsStats.language)
        {
        }
    }

    /// <summary>
    /// Closes the page only while the game is paused.
    /// </summary>
    public void closeSettingsIfPause(UI bt)
    {
        if (PuppetMaster.gameState == ActiveState.Pause)
        {
            closeMe(bt);
        }
    }

    public void ingamePopupAppear(UI bt = null)
    {
        GameMaster.gameState = ActiveState.PauseAlternative;
    }

    public void ingamePopupDisappear(UI bt = null)
    {
        GameMaster.gameState = ActiveState.Play;
    }

    public void pause(UI bt)
    {
        GameMaster.askPause();
    }

    public void resume(UI bt)
    {
        GameMaster.askResume();
    }

    public void decideNextDebriefScreen(){
        normalDebrief();
    }

    private void normalDebrief()
    {

        UI.getPage("sc_debrief").show(false, false);
         
    }
    /// <summary>
    /// Collector debrief. It sums every score into bestScore, records a new level best, picks the
    /// medal chart, and places the column below its resting height. It then waits for "allEntered",
    /// with the token set to the best medal from the previous best score.
    /// </summary>
    internal void showDebriefCollector()
    {
        newHiScore = false;
        // Takes one stealing cross and one magnet off the session totals; showDebrief does the
        // same.
        sessionStats.stealingCross--;
        sessionStats.magnets--;
        highScoreDebrief = true;
        pitch = 0.74f;
        UI.getPage("pressStart2Collector").hide(true);
        Master.caller.Call("undoColumns");
        UI.getPage("sc_debriefCollector").show(false, false);

        bestScore = 0;
        foreach (KeyValuePair<MainChar, int> kvp in points)
        {
            bestScore += kvp.Value;
        }
        DebriefColumn col = DebriefColumnCollector.instance;
        Vector3 pos = col.transform.position;
        // Starts at -1021, below medalHeights[0] (-900), so onAllEnteredCollector can slide it up
        // to rest.
        pos.y = -1021f;
        col.transform.position = pos;
        col.gameObject.SetActive(true);
        col.reset();
        debriefToken = UI.getPage("sc_debriefCollector").transform.FindChild("writings/token").GetComponent<tk2dSprite>();
        tk2dTextMesh pointsLab = UI.getPage("sc_debriefCollector").transform.FindChild("writings/points").GetComponent<tk2dTextMesh>();
        pointsLab.text = UI.spacify(0) + "pts";

        // The previous best is the co-op best when more than one player took part, the solo best
        // otherwise. The new score is stored in the same slot.
        hiScr = 0;
        if (players.Count > 1)
        {
            hiScr = currentInfo.myStat().coopBestScore;
        }
        else
        {
            hiScr = currentInfo.myStat().bestScore;
        }

        if (bestScore > hiScr)
        {
			
            if (players.Count > 1)
            {
                currentInfo.myStat().coopBestScore = bestScore;
            }
            else
            {
                currentInfo.myStat().bestScore = bestScore;
            }
            
            newHiScore = true;
            if (newHiScore)
            {
                StatsCentral.save();
            }
        }

        if (players.Count > 1)
        {
            medalChart = currentInfo.coopMedalScores;
        }
        else
        {
            medalChart = currentInfo.medalScores;
        }
        // Finds the highest medal, 0–2, whose threshold the previous best reached, or -1 for none.
        // For example, with thresholds {1250, 3750, 6500, 10000} a previous best of 5000 gives 1.
        lastStep = medalChart.Length - 1;
        while (lastStep-- > 0)
        {
            if (hiScr >= medalChart[lastStep])
            {
                break;
            }
        }
        currentShown = 0;
        // The debrief climb starts when the column pages report they have entered.
        Master.caller.Listen("allEntered", onAllEnteredCollector);
        debriefing = true;
        changeDebriefToken(lastStep, true);
        // Sends the starting medal index as text to the "updateParts" listeners.
        Master.caller.Call("updateParts", lastStep.ToString());
        UI.getPage("sc_debriefCollector").transform.FindChild("writings").SendMessage("onShow",false);
    }

    /// <summary>
    /// One-shot handler: it slides the column to -900 in 0.88 s and starts the climb 60 frames
    /// later.
    /// </summary>
    private void onAllEnteredCollector()
    {
        Master.caller.CancelListen("allEntered", onAllEnteredCollector);
        DebriefColumn section = DebriefColumnCollector.instance;
        Vector3 pos = section.transform.position;
        pos.y = -900;
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 0.88f,
                new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutCubic), "column");
        PuppetMaster.WaitToDo(onAllEnteredCollector2, 60, "allEntered2");
        
    }
    /// <summary>
    /// Works out how high the collector column climbs for bestScore and starts the climb tween.
    /// updateDebriefCollector turns the column's height back into a displayed score on every
    /// update.
    /// </summary>
    private void onAllEnteredCollector2()
    {
        DebriefColumn section = DebriefColumnCollector.instance;
        // A zero score drops the column 250 units with EaseInBack instead of climbing.
        if (bestScore == 0)
        {
            PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 1.30f,
                new TweenParms().Prop("position", new Vector3(section.transform.position.x, section.transform.position.y-250, section.transform.position.z)).Ease(EaseType.EaseInBack)
                .OnUpdate(updateDebriefCollector).OnComplete(finishRaiseCollector), "debriefTween2");
            return;
        }
        // The climb takes 2 s plus up to 2 s in proportion to the top threshold, and 1 s more
        // beyond it. For example, 5000 against 10000 gives 3 s.
        float timeToTween = 2f + 2f * Mathf.Min(1f, (float)bestScore / medalChart[3]);
        if (bestScore > medalChart[3])
        {
            timeToTween += 1f;
        }
        // Counts thresholds strictly exceeded, 0–4, or -1 when none is. For example, 5000 against
        // {1250, 3750, 6500, 10000} stops at index 1 and gives 2.
        int currentStep = medalChart.Length;
        while ((currentStep = currentStep - 1) >= 0)
        {
            if (bestScore > medalChart[currentStep])
            {
                currentStep++;
                break;
            }
        }
        // Score above the last passed threshold. With 5000 and step 2 that is 5000 - 3750 = 1250.
        float comparedScore = bestScore - (currentStep>0?medalChart[currentStep - 1]:0);
        float comparedMedalScore;
        float comparedMedalHeight;
        if (currentStep >= medalChart.Length)
        {
            // Beyond the top medal, each 1000 points adds 100 units of height.
            comparedMedalScore = 1000;
            comparedMedalHeight = 100;
        }
        else
        {
            // Size of the current band in points and in height. For step 2 that is 6500 - 3750 =
            // 2750 points across medalHeights[3] - medalHeights[2] = 141 units. For -1 it is the
            // first threshold across medalHeights[1] - medalHeights[0].
            comparedMedalScore = medalChart[Mathf.Max(currentStep, 0)] - (currentStep > 0 ? medalChart[currentStep - 1] : 0);
            comparedMedalHeight = medalHeights[Mathf.Max(currentStep + 1, 1)] - medalHeights[currentStep>0?currentStep:0];
        }
        float heightFromMedal = (comparedScore / comparedMedalScore) * comparedMedalHeight;
        // Start of the band plus the share of its height; 1250 / 2750 × 141 ≈ 64 gives about -470.
        // The cap at medalHeights[4] + 20 (31) stops very high scores from climbing past the top.
        heightVal = Mathf.Min(medalHeights[Mathf.Max(currentStep, 0)] + heightFromMedal, medalHeights[4]+20);
        // The shake starts 17 frames in under "beginDebrief", so suspendClimb can hold it while a
        // medal is shown.
        PuppetMaster.WaitToDo(delegate()
        {
            section.GetComponentInChildren<ShakerPuppet>().shake(-1, 0, 0, 10, 0.8f);
            PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.GetComponentInChildren<ShakerPuppet>(), timeToTween,
                new TweenParms().Prop("intensityX", 0.6f).Prop("vibrationsPerSecond", 8), "shakeUpdateStats");
        }, 17, "beginDebrief");

        // The climb tween under "debriefTween2" updates the counter on every step and calls
        // finishRaiseCollector when done.
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, timeToTween,
                new TweenParms().Prop("position", new Vector3(section.transform.position.x, heightVal, section.transform.position.z)).Ease(EaseType.EaseOutSine)
                .OnUpdate(updateDebriefCollector).Delay(0.3f)
                .OnComplete(finishRaiseCollector), "debriefTween2");
    }

    /// <summary>
    /// One frame after the climb ends: the exact total is shown, the shaking stops with a small
    /// shock, and FinalScore runs. A total below the first threshold fires "loseStance".
    /// </summary>
    private void finishRaiseCollector()
    {        
        PuppetMaster.WaitToDo(delegate()
        {
            tk2dTextMesh pointsLab = UI.getPage("sc_debriefCollector").transform.FindChild("writings/points").GetComponent<tk2dTextMesh>();
            DebriefColumn section = DebriefColumnCollector.instance;
            pointsLab.text = UI.spacify(bestScore);
            if (bestScore > 0)
            {
                PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("shakeUpdateStats").Kill();
            }
            section.GetComponentInChildren<ShakerPuppet>().stopShake();
            section.GetComponentInChildren<ShakerPuppet>().shock(15, 0.4f, 2f, 8, 0.5f);
            FinalScore(bestScore);
            if (bestScore < medalChart[0])
            {
                Master.caller.Call("loseStance");
            }
        }, 1);
    }

    /// <summary>
    /// Turns the column's current height into a displayed score. It finds the medal band the column
    /// is in, takes its fraction of that band's height, and applies it to the matching score band.
    /// For example, at -470 in the band from -534 to about -470, with scores 3750 to 5000, the
    /// fraction is 1 and the display shows 5000.
    /// </summary>
    private void updateDebriefCollector()
    {
        DebriefColumn section = DebriefColumnCollector.instance;
        
        float cH = section.transform.position.y;
        int dexH = medalHeights.Length;
        // Highest band start the column is above, from 4 down to 1, or 0 when it is below them
        // all.
        while ((dexH = dexH - 1) > 0)
        {
            if(cH > medalHeights[dexH])
            {
                break;
            }
        }
        // The band's top is the next medal height or heightVal, whichever is lower, so the last
        // band partly climbed still maps to the full score.
        float topHHere = (dexH >= medalHeights.Length-1 ? heightVal : Mathf.Min(heightVal, medalHeights[dexH + 1]));
        float botHHere = medalHeights[dexH];
        float deltaH = topHHere - botHHere;
        float h0ToDeltaHProp = (cH - botHHere) / deltaH;
        // Height bands are shifted one place from score bands: band d of medalHeights matches the
        // score range from medalChart[d-1] to medalChart[d], and score 0 below the first
        // threshold.
        dexH--;
        float topScoreHere = (dexH >= medalChart.Length - 1 ? bestScore : Mathf.Min(bestScore, medalChart[dexH+1]));
        float botScoreHere = (dexH < 0 ? 0 : medalChart[dexH]);
        float deltaScore = topScoreHere - botScoreHere;
        float score = botScoreHere + h0ToDeltaHProp * deltaScore;
        tk2dTextMesh pointsLab = UI.getPage("sc_debriefCollector").transform.FindChild("writings/points").GetComponent<tk2dTextMesh>();
        pointsLab.text = UI.spacify(Mathf.Min((int)score, bestScore));
        // Index of the highest medal whose height the column has reached, or -1 for none.
        int medalDex = medalChart.Length;
        while (medalDex -- > 0)
        {
            Vector3 pos = section.transform.position;
            if (pos.y >= medalHeights[medalDex+1])
            {
                break;
            }
        }
        // On crossing a new medal height the counter snaps to that threshold and the medal
        // sequence plays. lastStep keeps each medal from firing twice.
        if (medalDex > lastStep)
        {
            lastStep = medalDex;
            pointsLab.text = UI.spacify(medalChart[medalDex]);
            showMedalAcquire(medalDex);
        }
        // The counting tick plays on every sixth update here (reset to 4), getting higher each
        // time.
        if (loopTime-- < 0)
        {
            loopTime = 4;
            AudioController.Play("ui_debriefcalc").audio.pitch = pitch;
            pitch += 0.015f;
        }
        checkIfHiScore((int)score);
    }

    /// <summary>
    /// Shows the high-score popup once, when the running count passes the previous best. A previous
    /// best of 0 never triggers it.
    /// </summary>
    private void checkIfHiScore(int p)
    {
        if (p > hiScr && newHiScore && hiScr!=0)
        {
            newHiScore = false;
            UI.getPage("pop_hiScore").show(false, false);
        }
    }

    /// <summary>
    /// Reaching the top medal (3) stops the climb and launches the rocket sequence. The lower
    /// medals pause the climb, join the medal parts, wait for the token update, and resume after 80
    /// frames. Each medal plays its own part sound, numbered medalLevel + 1.
    /// </summary>
    private void showMedalAcquire(int medalLevel)
    {
        if (medalLevel == 3)
        {
            suspendClimb();
            PuppetMaster.WaitToDo(delegate {
                Master.caller.Call("unite", medalLevel.ToString());
            }, 30);
            PuppetMaster.WaitToDo(igniteRocket2, 60);
        }
        else
        {
            suspendClimb();
            Master.caller.Call("unite", medalLevel.ToString());
            Master.caller.Listen("updateTargetToken", changeDebriefToken0);
            PuppetMaster.WaitToDo(continueClimb, 80);
        }
        AudioController.Play("ui_practicedebrief_part" + (medalLevel + 1) + "_000");
    }
    
    /// <summary>
    /// Top-medal sequence: strong shakes, the column flies 1200 units up over 6 s after a 1.5 s
    /// delay, and the counter runs from the top threshold to bestScore alongside it.
    /// finishRaiseCollector runs at the end.
    /// </summary>
    private void igniteRocket2()
    {
        currentShown = medalChart[3];
        DebriefColumnCollector section = DebriefColumnCollector.instance;
        PuppetMaster.WaitToDo(delegate
        {
            shaker.shake(310, 1, 1, 8, 0.8f);
            GameMaster.camShaker.shake(310, 1, 1, 8, 0.8f);
        }, 80);
        section.GetComponentInChildren<ShakerPuppet>().shake(-1, 0, 0, 10, 0.8f);
        section.GetComponentInChildren<ShakerPuppet>().shock(30, 4, 1, 10, 0.5f);
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.GetComponentInChildren<ShakerPuppet>(), 1.5f,
            new TweenParms().Prop("intensityX", 1f).Prop("intensityY",1f).Prop("vibrationsPerSecond", 8), "shakeUpdateStats");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.GetComponentInChildren<ShakerPuppet>(), 0.5f,
            new TweenParms().Prop("intensityX", 0.6f).Prop("intensityY", 0).Delay(1.5f).Prop("vibrationsPerSecond", 8), "shakeUpdateStats2");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 6f,
            new TweenParms().Prop("position", section.transform.position + new Vector3(0, 1200, 0)).Delay(1.5f).Ease(EaseType.EaseInQuart), "raiseRocket");
        PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(this, 6f, new TweenParms().Prop("currentShown", bestScore).Delay(1.5f).Ease(EaseType.EaseInQuart)
            .OnUpdate(continueDisplayOnPropel).OnComplete(finishRaiseCollector), "raisePoints");
        PuppetMaster.WaitToDo(section.propel, 90);
    }

    /// <summary>
    /// Tween update for the rocket count. It shows the animated value, capped at the real total,
    /// and checks it against the previous best.
    /// </summary>
    private void continueDisplayOnPropel(TweenEvent p_callbackData)
    {
        tk2dTextMesh pointsLab = UI.getPage("sc_debriefCollector").transform.FindChild("writings/points").GetComponent<tk2dTextMesh>();
        pointsLab.text = UI.spacify(Mathf.Min(currentShown, bestScore));
        checkIfHiScore(currentShown);
    }

    /// <summary>
    /// One-shot listener: it applies the medal index it receives as text, then stops listening.
    /// </summary>
    private void changeDebriefToken0(string medalLevel)
    {
        changeDebriefToken(int.Parse(medalLevel), false);
        Master.caller.CancelListen("updateTargetToken", changeDebriefToken0);
    }

    /// <summary>
    /// The token sprite name is built from the level's system name and medalLevel + 1 behind "_00";
    /// for example, index 2 gives the suffix "_003". The instant flag has no effect.
    /// </summary>
    private void changeDebriefToken(int medalLevel, bool instant)
    {
        debriefToken.SetSprite("debrief_token_" + currentInfo.systemName + "_00" + (medalLevel + 1));
    }

    /// <summary>
    /// Pauses whichever climb tweens exist by key, suspends the pending shake start, and gives the
    /// column a short shock. continueClimb resumes the same set.
    /// </summary>
    private void suspendClimb()
    {
        Tweener tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("shakeUpdateStats");
        if (tween != null)
        {
            tween.Pause();
        }
        tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("debriefTween");
        if (tween != null)
        {
            tween.Pause();
        }
        tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("debriefTween2");
        if (tween != null)
        {
            tween.Pause();
        }
        PuppetMaster.getStaticPuppet(ActiveState.Generic).SuspendWaitToDo("beginDebrief");
        DebriefColumnCollector.instance.GetComponentInChildren<ShakerPuppet>().pause();
        DebriefColumnCollector section = DebriefColumnCollector.instance;
        section.GetComponentInChildren<ShakerPuppet>().shock(15,1f, 5f, 8, 0.5f);
    }

    private void continueClimb()
    {
        Tweener tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("shakeUpdateStats");
        if (tween != null)
        {
            tween.Play();
        }
        tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("debriefTween");
        if (tween != null)
        {
            tween.Play();
        }
        tween = PuppetMaster.getStaticPuppet(ActiveState.Generic).GetTween("debriefTween2");
        if (tween != null)
        {
            tween.Play();
        }
        PuppetMaster.getStaticPuppet(ActiveState.Generic).ResumeWaitToDo("beginDebrief");
        DebriefColumnCollector.instance.GetComponentInChildren<ShakerPuppet>().resume();
    }

    /// <summary>
    /// Score debrief for Goat modes. It prepares one column per scoring character with its counter
    /// at 0, finds the highest score and 75% of the lowest, and waits for "allEntered". A new level
    /// best is stored only in single-player Collector games.
    /// </summary>
    internal void showDebrief()
    {
        AudioController.PauseMusic(0);
        newHiScore = false;
        sessionStats.stealingCross--;
        sessionStats.magnets--;
        highScoreDebrief = sessionStats.currentMode == "Collector" && players.Count == 1;
        pitch = 0.74f;
        UI.getPage("pressStart2").hide(true);
        Master.caller.Call("undoColumns");
        UI.getPage("sc_debrief").show(false, false);

        bestScore = 0;
        worstScore = 1000000;
        if (FPI.sessionStats.currentMode=="Explosive Goat")
        {
            foreach (KeyValuePair<int, MainChar[]> kvp in GameRanker.instance.mainChars)
            {
                // Explosive scores count rounds, so they are scaled by 1000 to fit the same
                // counter and height scale.
                points[kvp.Value[0]] *= 1000;
            }
        }
        foreach (KeyValuePair<MainChar, int> kvp in points)
        {
            // Each character's column belongs to the seat of its allegiance leader, so team
            // members share that seat's column.
            DebriefColumn col = UIToto.totos[GameRanker.instance.allegianceMaster(kvp.Key.allegiance).mpmyPlayer - 1].column;
            col.gameObject.SetActive(true);
            col.index = kvp.Key.mp.myPlayer - 1;
            col.reset();
            tk2dTextMesh pointsLab = col.columnWriting.FindChild("points").GetComponent<tk2dTextMesh>();
            pointsLab.font = kvp.Key.myFont;
            pointsLab.text = UI.spacify(0) + "pts";
            pointsLab.Commit();
            bestScore = Mathf.Max(kvp.Value, bestScore);
            worstScore = Mathf.Min(kvp.Value, worstScore);
        }
        // Using 75% of the lowest score as the floor keeps the lowest column above the base height
        // in onAllEntered2.
        worstScore = (int)(worstScore * 0.75f);
        if (highScoreDebrief && bestScore > currentInfo.myStat().bestScore)
        {
            currentInfo.myStat().bestScore = bestScore;
            newHiScore = true;
        }
        
        currentShown = 0;
        Master.caller.Listen("allEntered", onAllEntered);
        debriefing = true;
    }

    /// <summary>
    /// One-shot handler: it starts the count 60 frames later under "allEntered2".
    /// </summary>
    private void onAllEntered()
    {
        Master.caller.CancelListen("allEntered", onAllEntered);
        PuppetMaster.WaitToDo(onAllEntered2, 60, "allEntered2");
    }

    /// <summary>
    /// Starts each column shaking after 16 frames, tweens the shared counter, and raises each
    /// column to a height set by its score.
    /// </summary>
    private void onAllEntered2()
    {
        foreach (KeyValuePair<MainChar, int> kvp in points)
        {
            DebriefColumn section = UIToto.totos[kvp.Key.mpmyPlayer - 1].column;
            section.GetComponentInChildren<Puppet>().WaitToDo(delegate()
            {
                section.GetComponentInChildren<ShakerPuppet>().shake(-1, 0, 0, 10, 0.8f);
                section.GetComponentInChildren<Puppet>().Tween(section.GetComponentInChildren<ShakerPuppet>(), 3f,
                    new TweenParms().Prop("intensityX", 0.6f).Prop("vibrationsPerSecond", 8), "shakeUpdateStats");
            }, 16);
        }
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            // The counter runs to bestScore + 1, in 2.4 s for Explosive and 3 s otherwise. Since
            // it passes every score, updateDebrief's "currentShown > score" test also fires for
            // the top scorer.
            PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(this, 2.4f,
                new TweenParms().Prop("currentShown", bestScore + 1)
                .Ease(EaseType.EaseOutSine)
                .Delay(0.32f)
                .OnUpdate(updateDebrief), "debriefTween");
        }
        else
        {
            PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(this, 3f,
                new TweenParms().Prop("currentShown", bestScore + 1)
                    .Ease(EaseType.EaseOutSine)
                .Delay(0.32f)
                .OnUpdate(updateDebrief), "debriefTween");
        }
        foreach (KeyValuePair<MainChar, int> kvp in points)
        {
            DebriefColumn section = UIToto.totos[kvp.Key.mpmyPlayer - 1].column;
            // Maps the score range onto y -790 to -480. For example, with scores 3000 and 1000 the
            // floor is 750: 3000 goes to -480 and 1000 to about -756.
            float toHeight = -790 + ((float)(kvp.Value - worstScore) / (bestScore - worstScore)) * (1100 - 790);
            if (FPI.sessionStats.currentMode == "Explosive Goat")
            {
                // The top score rises for the full duration. Lower scores take a proportional
                // share, for example 1 s for 1000 out of 3000 in the 3 s version, so every column
                // arrives as the counter reaches it.
                if (kvp.Value >= this.bestScore)
                {
                    AudioController.Play("ui_debrief_end_000");
                    PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 2.4f,
                    new TweenParms().Prop("position", new Vector3(section.transform.position.x, toHeight, section.transform.position.z)).
                        Ease(EaseType.EaseOutSine)
                            .Delay(0.3f), kvp.Key.mp.myPlayer + "debriefTween");
                }
                else
                {
                    PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 2.4f * ((float)kvp.Value / this.bestScore),
                        new TweenParms().Prop("position", new Vector3(section.transform.position.x, toHeight, section.transform.position.z)).
                        Ease(EaseType.EaseOutSine)
                            .Delay(0.3f), kvp.Key.mp.myPlayer + "debriefTween");
                }
            }
            else
            {
                PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.transform, 3f * ((float)kvp.Value / this.bestScore),
                        new TweenParms().Prop("position", new Vector3(section.transform.position.x, toHeight, section.transform.position.z)).
                        Ease(EaseType.EaseOutSine)
                            .Delay(0.3f), kvp.Key.mp.myPlayer + "debriefTween");
            }
        }
    }

    /// <summary>
    /// Tween update: it shows each column's count capped at its score. When the count passes a
    /// score for the first time, that column stops shaking, its number pops, and the winner or
    /// total sound is handled.
    /// </summary>
    private void updateDebrief(TweenEvent p_callbackData)
    {
        foreach (KeyValuePair<MainChar, int> kvp in points)
        {
            DebriefColumn section = UIToto.totos[kvp.Key.mpmyPlayer - 1].column;
            tk2dTextMesh pointsLab = section.columnWriting.FindChild("points").GetComponent<tk2dTextMesh>();
            pointsLab.text = UI.spacify(Mathf.Min(currentShown, kvp.Value)) + "pts";
            Vector3 pos = section.transform.position;
            section.transform.position = pos;
            // alreadyFinishedPoints is set on the character, so each finishes once per debrief.
            if (currentShown > kvp.Value && !kvp.Key.alreadyFinishedPoints)
            {
                kvp.Key.alreadyFinishedPoints = true;
                section.GetComponentInChildren<Puppet>().GetTween("shakeUpdateStats").Kill();
                section.GetComponentInChildren<ShakerPuppet>().stopShake();
                section.GetComponentInChildren<ShakerPuppet>().shock(15, 0.4f, 2f, 8, 0.5f);
                section.columnWriting.FindChild("points").transform.localScale = new Vector3(2f, 2f, 1f);
                PuppetMaster.getStaticPuppet(ActiveState.Generic).Tween(section.columnWriting.FindChild("points").transform, 0.33f,
                        new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).
                Ease(EaseType.EaseOutSine), "tweenForPoints" + kvp.Key.mp.myPlayer);
                if (FPI.sessionStats.currentMode != "Collector")
                {
                    // Outside Collector, the top score calls Winner once for each character
                    // holding it.
                    if (kvp.Value == bestScore)
                    {
                        Winner(UIToto.totos[kvp.Key.mpmyPlayer - 1]);
                    }
                    else if (FPI.sessionStats.currentMode != "Explosive Goat")
                    {
                        AudioController.Play("TotalPoints2");
                    }
                }
                else if (kvp.Value == TargetChallengeMode.instance.bestScore)
                {
                    FinalScore(worstScore);
                }
                else if (FPI.sessionStats.currentMode != "Explosive Goat")
                {
                    AudioController.Play("TotalPoints2");
                }
            }
            pointsLab.Commit();
        }

        // Ticks on every fifth update here (reset to 3), with no sound in Explosive mode, although
        // the pitch still rises.
        if (loopTime-- < 0)
        {
            loopTime = 3;
            if (FPI.sessionStats.currentMode!="Explosive Goat"){
            AudioController.Play("ui_debriefcalc").audio.pitch = pitch;
            }
            pitch += 0.015f;
        }
        
    }

    /// <summary>
    /// Plays the total sound. Without a purchase it opens the collector purchase prompt after 45
    /// frames, and with one it lets the debrief end. The carousel is refreshed either way.
    /// </summary>
    private void FinalScore(int worstScore)
    {
        AudioController.Play("TotalPoints");
        if (!Master.stats.progressionStats.unlockedGame)
        {
            PuppetMaster.WaitToDo(delegate {
                instance.pleaseBuyGameFromDebriefCollector();
            }, 45, "delayBuyPopUp");
        }
        else
        {
            instance.debriefing = false;
            UI.getPage("pressStart2Collector").show(false, false);
        }
        Caroussel2.instance.updateAll();
    }

    private void delayedPopUpPleaseBuyGameFromDebriefCollector()
    {
        instance.pleaseBuyGameFromDebriefCollector();
    }

    /// <summary>
    /// Explosive winner display for the top-ranked seat at the screen centre (640, 360). Ending is
    /// allowed 180 frames later.
    /// </summary>
    public void WinnerBomb()
    {
        int target = GameRanker.instance.ranks[0];
        explodeInConfettisOrWhatever(target, new Vector2(640,360));
        showWinnerBG(target);
        PuppetMaster.WaitToDo(canEndDebrief, 180);
    }

    /// <summary>
    /// Round winner. Explosive mode marks the winner's stats and shows fireworks. Other modes spawn
    /// a reward star over the column, and once the winner has numMatchesToWin rounds they mark the
    /// winning team, award medals and rank the players.
    /// </summary>
    public void Winner(UIToto uiToto)
    {
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            // Seats map to stat slots through playerBind, and a seat with no binding (-1) gets no
            // stats update.
            int p2p = System.Array.IndexOf(sessionStats.playerBind, uiToto.myIndex+1);
            if (p2p > -1)
            {
                sessionStats.playerStats[p2p].hasWon = true;
            }
            explodeInConfettisOrWhatever(uiToto.myIndex, uiToto.transform.position);
            showWinnerBG(uiToto.myIndex);
            PuppetMaster.WaitToDo(canEndDebrief, 180);
            return;
        }
        AudioController.Play("TotalPoints");
        GameObject star = Pooled.instantiate("rewardStar");
        FPI.star = star.GetComponent<RewardStar>();
        Vector3 newStarPos = uiToto.transform.position;
        newStarPos.z += 10;
        newStarPos.x = uiToto.column.transform.position.x;
        star.transform.position = newStarPos;
        
        uiToto.Win();
        int playerTrueBind = System.Array.IndexOf(sessionStats.playerBind, uiToto.mainChar.mp.myPlayer);
        // Uses the winner's round tally to decide whether the match is over.
        last = UIToto.points[playerTrueBind].Count == sessionStats.numMatchesToWin;
        star.GetComponent<RewardStar>().show();
        star.GetComponent<RewardStar>().myValue = UIToto.points[uiToto.myIndex].Count;
        star.GetComponent<RewardStar>().myIndex = uiToto.myIndex;
        if (last)
        {
            // A seat with no binding stops here, before medals and ranks are computed.
            int tempI = System.Array.IndexOf(sessionStats.playerBind,uiToto.myIndex+1);
            if (tempI == -1)
            {
                return;
            }
            PlayerStats ps = sessionStats.playerStats[tempI];
            int tempX = PointsOrb.chars.Length;
            // Every character sharing the winner's allegiance is marked as having won, so whole
            // teams win together.
            while (tempX-- > 0)
            {
                MainChar mc = PointsOrb.chars[tempX];
                if (mc.allegiance == ps.character.allegiance)
                {
                    sessionStats.playerStats[mc.mp.myPlayer - 1].hasWon = true;
                }
            }
            calculateMedals();
            ranks = new List<int>(players.ToArray());
            ranks.Sort(getRank);
        }
    }

    /// <summary>
    /// Ascending comparison by rounds × 4000 + points. For example, 2 rounds with 1500 points
    /// (9500) ranks after 1 round with 3000 points (7000).
    /// </summary>
    private int getRank(int x, int y)
    {
        return UIToto.points[x - 1].Count * 4000 + (int)(sessionStats.playerStats[x - 1].pointsTotal) - (UIToto.points[y - 1].Count * 4000 + (int)(sessionStats.playerStats[y - 1].pointsTotal));
    }

    /// <summary>
    /// Lets the debrief end and shows the start prompt.
    /// </summary>
    public static void canEndDebrief()
    {
        instance.debriefing = false;
        UI.getPage("pressStart2").show(false, false);
    }

    /// <summary>
    /// Start pressed after a score debrief. Collector goes back to level select, a won match ends
    /// through endOnWinner, level-select mode returns to level select, and otherwise the next round
    /// restarts. Nothing happens while debriefing is true.
    /// </summary>
    public void endDebrief(UI bt)
    {
        if (!debriefing)
        {
            UI.getPage("Spotlight").hide(false);
            if (newHiScore)
            {
                newHiScore = false;
                // A new best lets StatsCentral save again from here.
                StatsCentral.canSave = true;
            }
            AudioController.Play("UI_Click_Proceed");
            if (sessionStats.currentMode == "Collector")
            {
				UI.transitTo(delegate {
                	quitGameplay(bt);
				});
            }
            else
            {
                if (last)
                {
                    endOnWinner(bt);
                    return;
                }
                else if (sessionStats.selectLevel)
                {
					UI.transitTo(delegate 
					{
                    GameMaster.endGameplay(true);
                    UI.getPage("sc_debrief").hide(true);
                    PuppetMaster.WaitToDo(gotoLevelSelect, 1);
                    PuppetMaster.WaitToDo(delegate
                    {
                        AudioController.PlayMusic("menu");
                        ControllerPage.inputBlocked = false;
                        PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
                    }, 30, "quitGameplay");
					});
                }
                else
                {
                    restart();
                }
            }
            UI.getPage("pressStart2").hide(false);
        }
    }

    public void selectNextMode()
    {
        GameModeSelecter.inst.selectNext();
    }

    /// <summary>
    /// Closes a finished match behind a transition. It clears the winner overlays, ends gameplay,
    /// and opens mode select a frame later. A second new session, menu music and unblocked input
    /// come 30 frames later.
    /// </summary>
    public void endOnWinner(UI page)
    {
        if (!debriefing)
        {
            ControllerPage.inputBlocked = true;
            sessionStats.newSession(false);
            UI.getPage("pressStart2").hide(false);
            UI.transitTo(delegate
            {
                AudioController.PauseMusic(0);
                AudioController.Stop("ui_winner_2");
                UI.getPage("goatoverlay").hide(false);
                UI.getPage("coloredBG1").hide(false);
                UI.getPage("coloredBG2").hide(false);
                UI.getPage("coloredBG3").hide(false);
                UI.getPage("coloredBG4").hide(false);
				UI.getPage("pressToSettings").show(false,false);
                GameMaster.endGameplay(true);
                UI.getPage("sc_debrief").hide(true);
                PuppetMaster.WaitToDo(delegate
                {
					gotoModeSelectFromGame();
                }, 1);
                PuppetMaster.WaitToDo(delegate
                {
                    sessionStats.newSession(false);
                    AudioController.PlayMusic("menu");
                    ControllerPage.inputBlocked = false;
                    PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
                }, 30, "quitGameplay");
            });
        }
    }

    /// <summary>
    /// Shows the button's child "arrow" page 36 frames later. The button must not be null.
    /// </summary>
    public void showMyArrow(UI bt=null)
    {
        PuppetMaster.WaitToDo(delegate
        {
            bt.transform.FindChild("arrow").GetComponent<Page>().show(false, false);
        }, 36);
    }
    public void hideMyArrow(UI bt)
    {
        bt.transform.FindChild("arrow").GetComponent<Page>().hide(true);
    }

    /// <summary>
    /// Clears per-character scores before the game-end flow fills them again.
    /// </summary>
    internal void beginGameEnd()
    {
        points = new Dictionary<MainChar, int>();
    }

    public static void OnBigWinner(int myIndex)
    {
    }

    /// <summary>
    /// Go popup: "pop_blow" for Explosive, "pop_go_collector" for Collector, and "pop_go" 15 frames
    /// later for the other modes.
    /// </summary>
    internal void showGo()
    {
        if (sessionStats.currentMode == "Explosive Goat")
        {
            UI.getPage("pop_blow").show(false, false);
        }
        else if (sessionStats.currentMode == "Collector")
        {
            UI.getPage("pop_go_collector").show(false, false);
        }
        else
        {
            PuppetMaster.WaitToDo(delegate
            {
                UI.getPage("pop_go").show(false, false);
            }, 15);
        }
    }

    /// <summary>
    /// Hides every go popup and starts the gameplay music 32 frames later, and allows pausing after
    /// 60 frames, both scheduled with ActiveState.Play.
    /// </summary>
    public void hideGoAfterTime(UI page = null)
    {
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("pop_go").hide(false);
            UI.getPage("pop_go_collector").hide(false);
            UI.getPage("pop_blow").hide(false);
            playGameMusic();
        }, 32, ActiveState.Play);
        PuppetMaster.WaitToDo(delegate
        {
            GameMaster.canPause = true;
        }, 60, ActiveState.Play);
    }

    internal void teamsAreNotGood()
    {
        UI.getPage("pressStartMode").hide(false);
    }

    internal void teamsAreGood()
    {
        UI.getPage("pressStartMode").show(false, false);
    }

    public void nothing(UI bt)
    {

    }

    /// <summary>
    /// Awards up to two medals per player. First it builds per-player stats and a shared average
    /// (teams are merged in Team Goat). Next it scores each medal, lowers scores that another
    /// player beats, and penalises a second goat medal. Finally it gives out medals in rounds.
    /// </summary>
    public void calculateMedals()
    {
        // 25 medal names. isBad marks seven of them as negative medals.
        string[] medalNames = new string[]{
            "comeback king", 
            "goat defender", 
            "altar breaker", 
            "shepherd", 
            "moneygrubber", 
            "coin chaser", 
            "unscathed", 
            "bomb expert", 
            "unstoppable", 
            "empowered",
            "real leader",
            "skill saw", 
            "shield addict",
            "airborne",
            "fast traveler",
            "hyperactive", 
            "interceptor", 
            "early picker",
            "talk to the face", 
            "bullied",
            "shield?",
            "grounded", 
            "headbanger", 
            "sleepy",
            "powerless"
        };
        medalPoints = new Dictionary<string, int>[4]{
            new Dictionary<string, int>(),
            new Dictionary<string, int>(),
            new Dictionary<string, int>(),
            new Dictionary<string, int>()
        };

        // Collects the shared averages that the per-player scores are compared against.
        PlayerStats average = new PlayerStats();
        // Reset so the shepherd maximum counts only this match.
        PlayerStats.maxGoatTime = 0;
        List<string>[] medalRanks = new List<string>[4]{
            new List<string>(),
            new List<string>(),
            new List<string>(),
            new List<string>()
        };
        // Team partners already merged into their representative, so later steps skip them.
        List<int> ignorePlayer = new List<int>();
        // Partner seat for each seat, or 0 if none, so a medal won by one partner is copied to the
        // other.
        int[] corrPlayerTrue = new int[5] { 0, 0, 0, 0, 0 };
        if (sessionStats.currentMode == "Team Goat")
        {
            foreach (int p in players)
            {
                // A seat counts as its team's representative when the playerBind position of its
                // team value, plus one, equals the seat.
                if (System.Array.IndexOf(sessionStats.playerBind, charTeams[p]) + 1 == p)
                {
                    int k = -1;
                    // Looks for another slot whose team value maps back to this seat the same way.
                    // That slot is the partner.
                    while ((++k) < charTeams.Length)
                    {
                        if (System.Array.IndexOf(sessionStats.playerBind, charTeams[k]) + 1 == p && k != p)
                        {
                            break;
                        }
                    }
                    // With no partner found, k becomes p and the seat is merged with itself, so
                    // its values stay unchanged.
                    if (k == charTeams.Length)
                    {
                        k = p;
                    }
                    else
                    {
                        corrPlayerTrue[p] = k;
                        corrPlayerTrue[k] = p;
                        ignorePlayer.Add(k);
                    }
                    compileMedalStatsTeam(p, k, medalNames, average);
                }
            }
        }
        else
        {
            foreach (int p in players)
            {
                if (!ignorePlayer.Contains(p))
                {
                    compileMedalStats(p, medalNames, average);
                }
            }
        }
        // Scores every medal for each non-ignored seat. Positive scores and all bad medals go into
        // that seat's ranking list.
        foreach (int p in players)
        {
            if (!ignorePlayer.Contains(p))
            {
                compileMedalPoints(p, medalNames, average, medalRanks[p - 1]);
            }
        }
        // Lowers a seat's medal scores where others score higher. Seats run in roster order, and
        // each one's lowered values are what later seats compare against, so the order changes
        // results.
        foreach (int p in players)
        {
            if (!ignorePlayer.Contains(p))
            {
                compareMedalPointsForPlayer(p - 1);
            }
        }
        // Sorts each ranking from highest score to lowest. currentMedalPoints is set first because
        // compare reads it.
        foreach (int player in players)
        {
            if (!ignorePlayer.Contains(player))
            {
                currentMedalPoints = medalPoints[player - 1];
                medalRanks[player - 1].Sort(compare);
            }
        }
        // Applies the goat-medal penalty, which depends on order, then sorts again.
        foreach (int player in players)
        {
            if (!ignorePlayer.Contains(player))
            {
                checkPointsMod(player, medalRanks[player - 1]);
                currentMedalPoints = medalPoints[player - 1];
                medalRanks[player - 1].Sort(compare);
            }
        }
        logStats(medalRanks);
        // Two medals per counted seat means two selection rounds per seat.
        int perp = (players.Count - ignorePlayer.Count) * 2;
        medalsToPlayers = new List<string>[4] { 
            new List<string>(),
            new List<string>(),
            new List<string>(),
            new List<string>()
            };
        // Each round gives one medal to the seat whose top medal stands out most.
        while (perp-- > 0)
        {
            int[] mmps = new int[4];
            // Unused seats start far below any real score, and seats that already have two medals
            // get an even lower value, so neither can win a round.
            mmps[0] = -10000;
            mmps[1] = -10000;
            mmps[2] = -10000;
            mmps[3] = -10000;
            foreach (int p in players)
            {
                if (!ignorePlayer.Contains(p))
                {
                    int pd = p - 1;
                    if (medalsToPlayers[(pd)].Count < 2)
                    {
                        if (medalRanks[pd].Count > 1)
                        {
                            // Lead value = 2 × top − second. For example, top 80 and second 50
                            // give 110, which beats a seat with only one medal at 70.
                            mmps[pd] = medalPoints[pd][medalRanks[pd][0]]
                            + medalPoints[pd][medalRanks[pd][0]]
                            - medalPoints[pd][medalRanks[pd][1]];
                        }
                        else
                        {
                            mmps[pd] = medalPoints[pd][medalRanks[pd][0]];
                        }
                    }
                    else
                    {
                        mmps[pd] = -100000;
                    }
                }
            }
            int maxMp = Mathf.Max(new int[4] { mmps[0], mmps[1], mmps[2], mmps[3] });
            // Ties go to the lowest seat, because IndexOf returns the first match.
            int biggestPoint = System.Array.IndexOf(mmps, maxMp);
            string medalWinning = medalRanks[biggestPoint][0];
            // If the best lead is zero or below and the medal is not a bad one, the whole award
            // stops; bad medals are still handed out.
            if (maxMp <= 0)
            {
                if (!isBad(medalWinning))
                {
                    return;
                }
            }
            // The medal is taken out of every ranking, so each medal goes to one seat (plus its
            // partner).
            foreach (int p in players)
            {
                if (medalRanks[p - 1].Contains(medalWinning))
                {
                    medalRanks[p - 1].Remove(medalWinning);
                }
            }
            medalsToPlayers[biggestPoint].Add(medalWinning);
            if (corrPlayerTrue[biggestPoint + 1] != 0)
            {
                medalsToPlayers[corrPlayerTrue[biggestPoint + 1] - 1].Add(medalWinning);
            }
        }
    }

    /// <summary>
    /// Goes down a sorted ranking and takes 25 points from a goat defender or shepherd medal that
    /// comes after the other one, so holding both costs the lower one.
    /// </summary>
    private void checkPointsMod(int player, List<string> rankedMedals)
    {
        int iterator = -1;
        List<string> prevMedals = new List<string>();
        while ((++iterator) < rankedMedals.Count)
        {
            string medal = rankedMedals[iterator];
            if (medal == "goat defender" || medal == "shepherd")
            {
                if (prevMedals.Contains("goat defender") || prevMedals.Contains("shepherd"))
                {
                    medalPoints[player - 1][medal] -= 25;
                }
            }
            prevMedals.Add(medal);
        }
    }

    /// <summary>
    /// Writes every player's raw stats, then their ranked medal scores, to the Unity log.
    /// </summary>
    private void logStats(List<string>[] medalRanks)
    {
        foreach (int p in players){
            int pp = p - 1;
            PlayerStats ps = sessionStats.playerStats[pp];
            Debug.Log(""+p+": \n" +
                PlayerStats.totalTime + "\n" +
                (int)ps.comebackFinal + "\n" +
                (int)ps.repelledOnGoat + "\n" +
                (int)ps.repelledNotOnGoat + "\n" +
                (int)ps.effectiveRepel + "\n" +
                (int)ps.shieldAttempt + "\n" +
                (int)ps.firstGoatGet + "\n" +
                (int)ps.goatGet + "\n" +
                (int)ps.goatTime + "\n" +
                (int)ps.timeOnGround + "\n" +
                (int)ps.dashingTime + "\n" +
                (int)ps.hitOnWall + "\n" +
                (int)ps.hyperactive + "\n" +
                (int)ps.coinGet + "\n" +
                (int)ps.coinStolenFromMagnet + "\n" +
                (int)ps.coinGotYoung + "\n" +
                (int)ps.badMagnetCoins + "\n" +
                (int)ps.receivedBadMagnet + "\n" +
                (int)ps.receivedSlow + "\n" +
                (int)ps.bombs + "\n" +
                (int)ps.caughtByBomb + "\n" +
                (int)ps.caughtWithBomb + "\n" +
                (int)ps.crosses + "\n" +
                (int)ps.caughtByCross + "\n" +
                (int)ps.caughtWithCross + "\n" +
                (int)ps.touchedSomeoneWithShield + "\n" +
                (int)ps.gotTouchedBySomeoneWithShield + "\n" +
                (int)ps.SeekerRepelled + "\n" +
                (int)ps.slowPoints + "\n" +
                (int)ps.powerupsTaken + "\n" +
                (int)ps.expeditionForce + "\n" +
                (int)ps.crownHunter + "\n" +
                (int)ps.timeBeignFirst
                );
        }
        foreach (int p in players)
        {
            int pp = p - 1;
            List<string> mr = medalRanks[pp];
            string message = "player "+pp;
            int k = -1;
            while ((++k) < mr.Count)
            {
                message += "\n" + mr[k] + "= " + medalPoints[pp][mr[k]];
            }
            Debug.Log(message);
        }
    }

    /// <summary>
    /// For each of the player's medals, every other slot with a higher score for it lowers this
    /// player's score by 2·√difference. For example, 40 against 56 loses 2·√16 = 8, leaving 32.
    /// </summary>
    private void compareMedalPointsForPlayer(int player){
        List<string> keys = new List<string>(medalPoints[player].Keys);
        foreach(string s in keys){
            int others = 4;
            while(others-->0)
            {
                int val;
                if(others!=player && medalPoints[others].TryGetValue(s, out val))
                {
                    if(val > medalPoints[player][s])
                    {
                        medalPoints[player][s] -= (int)(Mathf.Sqrt(medalPoints[others][s] - medalPoints[player][s]) * 2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closes the dialog, ends the running session and goes back to mode select.
    /// </summary>
    public void goBackToModeAnyway(UI bt)
    {
        sessionStats.began = false;
        hideParent(bt);
        gotoModeSelectFromLevel();
    }

    /// <summary>
    /// Descending by currentMedalPoints, which must be set to the right player's map before
    /// sorting.
    /// </summary>
    private int compare(string x, string y)
    {
        return currentMedalPoints[y] - currentMedalPoints[x];
    }

    /// <summary>
    /// Merges the partner's stats into the representative's PlayerStats by halving the pair's
    /// total, and adds half of that to the average. With two teams, the average field becomes the
    /// mean of the two team values.
    /// </summary>
    private void compileMedalStatsTeam(int player, int player2, string[] medals, PlayerStats average)
    {
        PlayerStats ps = sessionStats.playerStats[player - 1];
        PlayerStats ps2 = sessionStats.playerStats[player2 - 1];
        int iterator = medals.Length;
        while (iterator-- > 0)
        {
            string medal = medals[iterator];
            if (medal =="real leader")
            {
                // The real-leader average is not summed. It becomes the leader time of the winning
                // side.
                ps.timeBeignFirst += ps2.timeBeignFirst;
                ps.timeBeignFirst *= 0.5f;
                if (ps.hasWon)
                {
                    average.timeBeignFirst = ps.timeBeignFirst;
                }
            }
            else if (medal == "comeback king")
            {
                ps.comebackFinal += ps2.comebackFinal;
                ps.comebackFinal *= 0.5f;
                average.comebackFinal += ps.comebackFinal / 2f;
            }
            else if (medal == "bullied")
            {
                // Bullied weighs hits taken: repels count once, bombs 4, crosses 5, slows 3, bad
                // magnets 2, and expedition force 0.007 per unit. The total is truncated to an
                // integer.
                ps.bullyStats = (int)(ps.repelledOnGoat + ps.repelledNotOnGoat + ps.caughtByBomb * 4 + ps.caughtByCross * 5
                    + ps.expeditionForce * 0.007f + ps.gotTouchedBySomeoneWithShield + ps.receivedSlow * 3 + ps.receivedBadMagnet * 2);
                ps.bullyStats += (int)(ps2.repelledOnGoat + ps2.repelledNotOnGoat + ps2.caughtByBomb * 4 + ps2.caughtByCross * 5
                    + ps2.expeditionForce * 0.007f + ps2.gotTouchedBySomeoneWithShield + ps2.receivedSlow * 3 + ps2.receivedBadMagnet * 2);
                ps.bullyStats *= 0.5f;
                average.bullyStats += ps.bullyStats / 2f;
            }
            else if (medal == "goat defender")
            {
                ps.effectiveRepel += ps2.effectiveRepel;
                ps.effectiveRepel *= 0.5f;
                average.effectiveRepel += ps.effectiveRepel / 2f;
            }
            else if (medal == "shield addict")
            {
                ps.shieldAttempt += ps2.shieldAttempt;
                ps.shieldAttempt *= 0.5f;
                average.shieldAttempt += ps.shieldAttempt / 2f;
            }
            else if (medal == "shield?")
            {
            }
            else if (medal == "altar breaker")
            {
                ps.firstGoatGet += ps2.firstGoatGet;
                ps.firstGoatGet *= 0.5f;
                average.firstGoatGet += ps.firstGoatGet / 2f;
            }
            else if (medal == "shepherd")
            {
                ps.goatTime += ps2.goatTime;
                ps.goatTime *= 0.5f;
                average.goatTime += ps.goatTime / 2f;
                PlayerStats.maxGoatTime = (int)Mathf.Max(ps.goatTime, PlayerStats.maxGoatTime);
            }
            else if (medal == "moneygrubber")
            {
                ps.coinGet += ps2.coinGet;
                ps.coinGet *= 0.5f;
                average.coinGet += ps.coinGet / 2f;
            }
            else if (medal == "early picker")
            {
                ps.coinGotYoung += ps2.coinGotYoung;
                ps.coinGotYoung *= 0.5f;
                average.coinGotYoung += ps.coinGotYoung / 2f;
            }
            else if (medal == "interceptor")
            {
                ps.coinStolenFromMagnet += ps2.coinStolenFromMagnet;
                ps.coinStolenFromMagnet *= 0.5f;
                average.coinStolenFromMagnet += ps.coinStolenFromMagnet / 2f;
            }
            else if (medal == "coin chaser")
            {
                ps.badMagnetCoins += ps2.badMagnetCoins;
                ps.badMagnetCoins *= 0.5f;
                average.badMagnetCoins += ps.badMagnetCoins / 2f;
            }
            else if (medal == "talk to the face")
            {
                ps.SeekerRepelled += ps2.SeekerRepelled;
                ps.SeekerRepelled *= 0.5f;
                average.SeekerRepelled += ps.SeekerRepelled / 2f;
            }
            else if (medal == "unscathed")
            {
                ps.caughtByExplosive = ps.caughtByBomb + ps.caughtByCross;
                ps.caughtByExplosive += ps2.caughtByBomb + ps2.caughtByCross;
                ps.caughtByExplosive *= 0.5f;
                average.caughtByExplosive += ps.caughtByExplosive / 2f;
            }
            else if (medal == "bomb expert")
            {
                ps.caughtWithExplosive = ps.caughtWithBomb + ps.caughtWithCross;
                ps.caughtWithExplosive += ps2.caughtWithBomb + ps2.caughtWithCross;
                ps.caughtWithExplosive *= 0.5f;
                average.caughtWithExplosive += ps.caughtWithExplosive / 2f;

                ps.explosives = ps.bombs + ps.crosses;
                ps.explosives += ps2.bombs + ps2.crosses;
                // Explosives are summed, not averaged, so the average holds the total across both
                // teams.
                average.explosives += ps.explosives;
            }
            else if (medal == "empowered")
            {
                ps.powerupsTaken += ps2.powerupsTaken;
                ps.powerupsTaken *= 0.5f;
                average.powerupsTaken += ps.powerupsTaken / 2f;
            }
            else if (medal == "powerless")
            {
            }
            else if (medal == "unstoppable")
            {
                ps.slowPoints += ps2.slowPoints;
                ps.receivedSlow += ps2.receivedSlow;
                ps.slowPoints *= 0.5f;
                average.slowPoints += (ps.slowPoints / 2f);
                ps.receivedSlow *= 0.5f;
                average.receivedSlow += (ps.receivedSlow / 2f);
            }
            else if (medal == "skill saw")
            {
                ps.touchedSomeoneWithShield += ps2.touchedSomeoneWithShield;
                ps.touchedSomeoneWithShield *= 0.5f;
                average.touchedSomeoneWithShield += ps.touchedSomeoneWithShield / 2f;
            }
            else if (medal == "airborne")
            {
                ps.timeOnGround += ps2.timeOnGround;
                ps.timeOnGround *= 0.5f;
                average.timeOnGround += ps.timeOnGround / 2f;
            }
            else if (medal == "grounded")
            {
            }
            else if (medal == "hyperactive")
            {
                ps.hyperactive += ps2.hyperactive;
                ps.hyperactive *= 0.5f;
                average.hyperactive += ps.hyperactive / 2f;
            }
            else if (medal == "sleepy")
            {
            }
            else if (medal == "fast traveler")
            {
                ps.dashingTime += ps2.dashingTime;
                ps.dashingTime *= 0.5f;
                average.dashingTime += ps.dashingTime / 2f;
            }
            else if (medal == "headbanger")
            {
                ps.hitOnWall += ps2.hitOnWall;
                ps.hitOnWall *= 0.5f;
                average.hitOnWall += ps.hitOnWall / 2f;
            }
        }
    }

    /// <summary>
    /// Adds each player's share to the averages: its stat divided by the roster size. It also fills
    /// the combined bully and explosive stats on the player.
    /// </summary>
    private void compileMedalStats(int player, string[] medals, PlayerStats average)
    {
        PlayerStats ps = sessionStats.playerStats[player - 1];
        int totalPlayers = players.Count;
        int iterator = medals.Length;
        while (iterator-- > 0)
        {
            string medal = medals[iterator];
            if (medal == "real leader")
            {
                if (ps.hasWon)
                {
                    // The real-leader average is overwritten with a winner's lead time, not
                    // averaged.
                    average.timeBeignFirst = ps.timeBeignFirst;
                }
            }
            else if (medal == "comeback king")
            {
                // Evaluated left to right as (comebackFinal / players) × 2, so this average is
                // twice the mean.
                average.comebackFinal += ps.comebackFinal / totalPlayers*2;
            }
            else if (medal == "bullied")
            {
                ps.bullyStats = (int)(ps.repelledOnGoat + ps.repelledNotOnGoat + ps.caughtByBomb * 4 + ps.caughtByCross * 5 + ps.expeditionForce * 0.007f
                    + ps.gotTouchedBySomeoneWithShield + ps.receivedSlow * 3 + ps.receivedBadMagnet * 2);
                average.bullyStats += ps.bullyStats / totalPlayers;
            }
            else if (medal == "goat defender")
            {
                average.effectiveRepel += ps.effectiveRepel / totalPlayers;
            }
            else if (medal == "shield addict")
            {
                average.shieldAttempt += ps.shieldAttempt / totalPlayers;
            }
            else if (medal == "shield?")
            {
            }
            else if (medal == "altar breaker")
            {
                average.firstGoatGet += ps.firstGoatGet / totalPlayers;
            }
            else if (medal == "shepherd")
            {
                average.goatTime += ps.goatTime / totalPlayers;
                PlayerStats.maxGoatTime = (int)Mathf.Max(ps.goatTime, PlayerStats.maxGoatTime);
            }
            else if (medal == "moneygrubber")
            {
                average.coinGet += ps.coinGet / totalPlayers;
            }
            else if (medal == "early picker")
            {
                average.coinGotYoung += ps.coinGotYoung / totalPlayers;
            }
            else if (medal == "interceptor")
            {
                average.coinStolenFromMagnet += ps.coinStolenFromMagnet / totalPlayers;
            }
            else if (medal == "coin chaser")
            {
                average.badMagnetCoins += ps.badMagnetCoins / totalPlayers;
            }
            else if (medal == "talk to the face")
            {
                average.SeekerRepelled += ps.SeekerRepelled / totalPlayers;
            }
            else if (medal == "unscathed")
            {
                ps.caughtByExplosive = ps.caughtByBomb + ps.caughtByCross;
                average.caughtByExplosive += ps.caughtByExplosive / totalPlayers;
            }
            else if (medal == "bomb expert")
            {
                ps.caughtWithExplosive = ps.caughtWithBomb + ps.caughtWithCross;
                average.caughtWithExplosive += ps.caughtWithExplosive / totalPlayers;

                ps.explosives = ps.bombs + ps.crosses;
                // Summed, not divided, so the "unscathed" comparison uses the total explosives
                // collected.
                average.explosives += ps.explosives;
            }
            else if (medal == "empowered")
            {
                average.powerupsTaken += ps.powerupsTaken / totalPlayers;
            }
            else if (medal == "powerless")
            {
            }
            else if (medal == "unstoppable")
            {
                average.slowPoints += ps.slowPoints / totalPlayers;
                average.receivedSlow += ps.receivedSlow / totalPlayers;
            }
            else if (medal == "skill saw")
            {
                average.touchedSomeoneWithShield += ps.touchedSomeoneWithShield / totalPlayers;
            }
            else if (medal == "airborne")
            {
                average.timeOnGround += ps.timeOnGround / totalPlayers;
            }
            else if (medal == "grounded")
            {
            }
            else if (medal == "hyperactive")
            {
                average.hyperactive += ps.hyperactive / totalPlayers;
            }
            else if (medal == "sleepy")
            {
            }
            else if (medal == "fast traveler")
            {
                average.dashingTime += ps.dashingTime / totalPlayers;
            }
            else if (medal == "headbanger")
            {
                average.hitOnWall += ps.hitOnWall / totalPlayers;
            }
        }
    }

    /// <summary>
    /// Scores each medal for one player from their stats against the averages, then keeps the
    /// positive ones and every bad medal. Most formulas combine how far above the average the
    /// player is (propTemp) with how far above a time-scaled target (targetTimeProp).
    /// </summary>
    private void compileMedalPoints(int player, string[] medals, PlayerStats average, List<string> rankings)
    {
        PlayerStats ps = sessionStats.playerStats[player - 1];
        Dictionary<string, int> pointBox = medalPoints[player - 1];
        int totalPlayers = players.Count;
        int iterator = medals.Length;
        float propTemp=0;
        float totalTime = PlayerStats.totalTime;
        float gameCoeff = 3125f;
        // Scales targets by match length: a total time of 6250 gives 2. The goat defender target,
        // for example, then needs more than 2 × 2 = 4 effective repels.
        float parentCoeff = totalTime / gameCoeff;
        float targetTimeProp = 0;
        while (iterator-- > 0)
        {
            int medalPoint;
            string medal = medals[iterator];
            medalPoint = 0;
            if (medal == "real leader")
            {
                // Only non-winners who were first at least as long as the winner can earn this.
                if (!ps.hasWon && ps.timeBeignFirst >= average.timeBeignFirst)
                {
                    medalPoint = (int)(60 + ((ps.timeBeignFirst - average.timeBeignFirst) / (totalTime)) * 350);
                }
            }
            else if (medal == "comeback king")
            {
                if (ps.comebackFinal > 0)
                {
                    medalPoint = (int)(50 + ps.comebackFinal/parentCoeff*3);
                }
            }
            else if (medal == "bullied")
            {
                propTemp = ps.bullyStats / average.bullyStats - 1;
                if (propTemp > 0)
                {
                    // For example, twice the average bully stat (propTemp 1) with a bully stat of
                    // 10 and parentCoeff 2 gives (int)(-56 + 220 + 5) - 50 = 119 before the
                    // bad-medal penalty.
                    medalPoint = (int)(-56 + propTemp * 220 + ps.bullyStats/parentCoeff)-50;
                }
            }
            else if (medal == "goat defender")
            {
                propTemp = ps.effectiveRepel / average.effectiveRepel - 1;
                targetTimeProp = ps.effectiveRepel/(parentCoeff*2)-1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    // Also rewards the share of shield attempts that were effective, and winners
                    // lose 10.
                    medalPoint = (int)(10 + propTemp * 55 + (ps.effectiveRepel / ps.shieldAttempt) * 36 + targetTimeProp * 10);
                    if (ps.hasWon)
                    {
                        medalPoint -= 10;
                    }
                }
            }
            else if (medal == "shield addict")
            {
                propTemp = ps.shieldAttempt / average.shieldAttempt - 1;
                targetTimeProp = ps.shieldAttempt / (parentCoeff * 5) - 1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    // The effective share is subtracted here, so this medal prefers many
                    // ineffective shield attempts.
                    medalPoint = (int)(-35 + propTemp * 280 + targetTimeProp * 10 - (ps.effectiveRepel / ps.shieldAttempt) * 37);
                }
            }
            else if (medal == "shield?")
            {
                propTemp = ps.shieldAttempt / average.shieldAttempt - 1;
                targetTimeProp = ps.shieldAttempt / (parentCoeff * 8f) - 1;
                if (propTemp < 0)
                {
                    medalPoint = -30-(int)(propTemp * 150 + targetTimeProp * 20);
                }
            }
            else if (medal == "altar breaker")
            {
                propTemp = ps.firstGoatGet / average.firstGoatGet - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(-10 + ps.firstGoatGet/PlayerStats.numGames*70 + (ps.firstGoatGet - average.firstGoatGet)*20);
                }
            }
            else if (medal == "shepherd")
            {
                propTemp = ps.goatTime / average.goatTime - 1;
                targetTimeProp = ps.goatTime / PlayerStats.maxGoatTime - 0.89f;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    // For example, goat time 50 against an average of 30 and a maximum of 55 gives
                    // 10 + 333 + 9 = 352. A winner gets 352 / 4 - 10 = 78. Only players within 89%
                    // of the longest goat time qualify.
                    medalPoint = (int)(10 + propTemp * 500 + targetTimeProp*500);
                    if (ps.hasWon)
                    {
                        medalPoint = medalPoint / 4 - 10;
                    }
                }
            }
            else if (medal == "moneygrubber")
            {
                propTemp = ps.coinGet / average.coinGet - 1;
                if (propTemp > 0)
                {
                    // For example, 30 coins against an average of 20 gives -15 + 0.5 × 370 = 170,
                    // and a winner gets 170 / 1.5 = 113.
                    medalPoint = (int)(-15 + propTemp * 370);
                    if (ps.hasWon)
                    {
                        medalPoint = (int)(medalPoint / 1.5f);
                    }
                }
            }
            else if (medal == "early picker")
            {
                propTemp = ps.coinGotYoung / average.coinGotYoung - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(propTemp*120+(ps.coinGotYoung/ps.coinGet)*100);
                }
            }
            else if (medal == "interceptor")
            {
                propTemp = ps.coinStolenFromMagnet / average.coinStolenFromMagnet - 1;
                targetTimeProp = ps.coinStolenFromMagnet/(parentCoeff*50)-1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    medalPoint = (int)(44 + propTemp*25+targetTimeProp*15);
                }
            }
            else if (medal == "coin chaser")
            {
                propTemp = ps.badMagnetCoins / average.badMagnetCoins - 1;
                targetTimeProp = ps.badMagnetCoins / (parentCoeff * 30) - 1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    medalPoint = (int)(30 + propTemp * 11+targetTimeProp*21);
                }
            }
            else if (medal == "talk to the face")
            {
                propTemp = ps.SeekerRepelled / average.SeekerRepelled - 1;
                targetTimeProp = ps.SeekerRepelled / (parentCoeff / 2) - 1;
                if (propTemp > 0 && targetTimeProp > 0)
                {
                    medalPoint = (int)(45 + propTemp * 25 + targetTimeProp * 25);
                }
            }
            else if (medal == "unscathed")
            {
                float exPlosiveDeficiency = average.explosives - ps.explosives;
                targetTimeProp = ps.SeekerRepelled / parentCoeff - 1;
                // Needs at least two explosives fewer than average, and at most half that deficit
                // in explosive hits taken.
                if (ps.caughtByExplosive <= exPlosiveDeficiency / 2 && exPlosiveDeficiency >= 2)
                {
                    medalPoint = (int)(70+propTemp*37+(exPlosiveDeficiency - ps.caughtByExplosive) * 38 * average.caughtByExplosive / (ps.caughtByExplosive + 1) / totalPlayers);
                }
            }
            else if (medal == "bomb expert")
            {
                propTemp = ps.caughtWithExplosive - average.caughtWithExplosive - 1;
                targetTimeProp = ps.caughtWithExplosive / parentCoeff - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(40 + propTemp * 27.0f+targetTimeProp*27.0f);
                }
            }
            else if (medal == "empowered")
            {
                propTemp = ps.powerupsTaken / average.powerupsTaken - 1;
                targetTimeProp = ps.powerupsTaken / parentCoeff - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(10 + propTemp*85+targetTimeProp*13);
                }
            }
            else if (medal == "powerless")
            {
                propTemp = ps.powerupsTaken / average.powerupsTaken - 1;
                targetTimeProp = ps.powerupsTaken / (parentCoeff*1.5f) - 1;
                if (propTemp < 0 && targetTimeProp<0)
                {
                    // Negated because both proportions are negative here, so fewer power-ups than
                    // average gives a larger score.
                    medalPoint = -(int)(-50 + (propTemp*12) + targetTimeProp * 8);
                }
            }
            else if (medal == "unstoppable")
            {
                propTemp = ps.slowPoints / average.slowPoints - 1;
                targetTimeProp = ps.slowPoints / (parentCoeff * 100) - 1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    medalPoint = (int)(35 + propTemp*60+targetTimeProp*40-(ps.receivedSlow / average.receivedSlow - 1)*15);
                }
            }
            else if (medal == "skill saw")
            {
                propTemp = ps.touchedSomeoneWithShield / average.touchedSomeoneWithShield - 1;
                targetTimeProp = ps.touchedSomeoneWithShield / parentCoeff - 1;
                if (propTemp > 0 && targetTimeProp>0)
                {
                    medalPoint = (int)(50 + (propTemp * 25)+targetTimeProp*25);
                }
            }
            else if (medal == "airborne")
            {
                propTemp = ps.timeOnGround / average.timeOnGround - 1;
                if (propTemp < 0)
                {
                    // Less ground time than average scores positive; for example, 40 against 50
                    // gives 28.
                    medalPoint = -(int)(propTemp * 140);
                }
            }
            else if (medal == "grounded")
            {
                propTemp = ps.timeOnGround / average.timeOnGround - 1;
                if (propTemp > 0)
                {
                    medalPoint = -55+(int)(propTemp * 110);
                }
            }
            else if (medal == "hyperactive")
            {
                propTemp = ps.hyperactive / average.hyperactive - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(propTemp * 70);
                }
            }
            else if (medal == "sleepy")
            {
                propTemp = ps.hyperactive / average.hyperactive - 1;
                if (propTemp < 0)
                {
                    medalPoint = -60-(int)(propTemp * 90);
                }
            }
            else if (medal == "fast traveler")
            {
                propTemp = ps.dashingTime / average.dashingTime - 1;
                targetTimeProp = ps.dashingTime / (parentCoeff*650) - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(propTemp * 100+targetTimeProp*5);
                }
            }
            else if (medal == "headbanger")
            {
                propTemp = ps.hitOnWall / average.hitOnWall - 1;
                if (propTemp > 0)
                {
                    medalPoint = (int)(-50 + propTemp * 70);
                }
            }
            // Positive scores are kept. Bad medals are always kept with 100 taken off, so a bad
            // medal with no raw score enters at -100 and is only given out in the final round.
            if ((medalPoint > 0 && !float.IsNaN(medalPoint)) || isBad(medal))
            {
            
                if (isBad(medal))
                {
                    medalPoint -= 100;
                }
                pointBox.Add(medal, medalPoint);
                rankings.Add(medal);
            }
        }
    }

    /// <summary>
    /// The seven negative medals, which are kept in rankings even without a positive score.
    /// </summary>
    private bool isBad(string medalName)
    {
        return medalName == "sleepy" || medalName == "grounded" || medalName =="shield?" || medalName == "bullied" || medalName == "airborne" || medalName == "unscathed" || medalName == "powerless";
    }

    internal void showDebrief0()
    {
        UI.getPage("sc_debriefWall").show(false, false);
    }

    /// <summary>
    /// Tells the debrief columns how many to lower (one per player, or two in Team Goat), then
    /// lowers the pillars.
    /// </summary>
    internal static void showMedals()
    {
        DebriefColumn.toLower = players.Count;
        if (sessionStats.currentMode == "Team Goat")
        {
            DebriefColumn.toLower = 2;
        }
        Master.caller.Call("lowerPillars");
    }

    /// <summary>
    /// Shows the medals, and 120 frames later lets the debrief end if the game is purchased.
    /// </summary>
    internal static void showMedalsForReal()
    {
        Master.caller.Call("showMedals");
        if (Master.stats.progressionStats.unlockedGame)
        {
            PuppetMaster.WaitToDo(canEndDebrief, 120);
        }
        else
        {
            PuppetMaster.WaitToDo(canContinue, 120);
        }
    }

    private static void canContinue()
    {
    }

    internal static void hideHud()
    {
        UI.getPage("hud").hide(false);
    }

    /// <summary>
    /// Winner backdrop for a seat: it flashes, shows that seat's coloured background, and sets the
    /// "win_pN" sprite. The seat's playerBind position plus one goes to "finishStance" after 15
    /// frames, and the sound and winner popup come after 20.
    /// </summary>
    internal void showWinnerBG(int myIndex)
    {
        UI.getPage("whiteFlash").show(false, false);
        UI.getPage("coloredBG" + (myIndex + 1)).show(false, false);
        UI.getPage("DarkBG").hide(true);
        Master.caller.Call("CastShadow");
        PuppetMaster.WaitToDo(delegate {
            Master.caller.Call("finishStance", (System.Array.IndexOf(sessionStats.playerBind, myIndex + 1) + 1).ToString());
        }, 15);
        UI.getItem("finish").GetComponent<TranslatorImage>().SetSprite("win_p" + (myIndex + 1));
        PuppetMaster.WaitToDo(delegate
        {
            AudioController.Play("ui_winner_2");
        }, 20);
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("pop_Winner").show(false, false);
        }, 20);
    }

    /// <summary>
    /// Explosive debrief: the ranker zooms in now, and the placeholder page appears 49 frames
    /// later.
    /// </summary>
    internal void showDebriefBomb()
    {
        ((BombModeRanker)GameRanker.instance).zoomIn();
        PuppetMaster.WaitToDo(showDebriefBomb2, 49);
        UI.getPage("DarkBG").show(false, false);
    }
    private void showDebriefBomb2()
    {
        UI.getPage("sc_noPageForBomb").show(false, false);
    }

    /// <summary>
    /// Start pressed after an Explosive debrief. It brings the ranker back, then ends the match,
    /// returns to level select, or restarts, just as endDebrief does for the other modes.
    /// </summary>
    public void finishBombDebrief(UI bt=null)
    {
        if (!debriefing)
        {
            UI.getPage("sc_noPageForBomb").hide(false);
            ((BombModeRanker)GameRanker.instance).comeBack();
            if (last)
            {
                endOnWinner(bt);
            }
            else if (sessionStats.selectLevelExplosive)
            {
				UI.transitTo(delegate 
				{
				GameMaster.endGameplay(true);
                UI.getPage("sc_debrief").hide(true);
                PuppetMaster.WaitToDo(gotoLevelSelect, 1);
                PuppetMaster.WaitToDo(delegate
                {
                    AudioController.PlayMusic("menu");
                    ControllerPage.inputBlocked = false;
                    PuppetMaster.getStaticPuppet(ActiveState.Generic).CancelWaitToDo("unblockInput");
                }, 30, "quitGameplay");
				});
            }
            else
            {
                restart();
            }
            UI.getPage("pressStart2").hide(false);
        }
    }

    internal void showDebriefBombFinal()
    {
        showDebrief();
    }
    

    /// <summary>
    /// Shows the winner backdrop, then fires six pooled fireworks between frames 1 and 150. The
    /// winner popup's timeline is stopped at frame 75 and replayed at 130 to match the later
    /// bursts.
    /// </summary>
    internal static void explodeInConfettisOrWhatever(int myIndex, Vector3 transpos)
    {
        instance.showWinnerBG(myIndex);
        Vector3 pos = transpos+new Vector3(0,30,0);
        PuppetMaster.WaitToDo(delegate
        {
            Pooled.instantiate("particles/fireworkExpl2").GetComponent<FireworkExplosion>().explode(pos + new Vector3(0, 20, -50));
        }, 1);
        PuppetMaster.WaitToDo(delegate
        {
            // The second burst sits two thirds of the way toward the winner and one third toward
            // the fixed point (640, -342, -250), plus an offset.
            Pooled.instantiate("particles/fireworkExpl").GetComponent<FireworkExplosion>().explode((pos * 2 + new Vector3(640, -342, -250)) / 3 + new Vector3(60, 100, -50));
        }, 20);
        PuppetMaster.WaitToDo(delegate
        {
            Pooled.instantiate("particles/fireworkExpl").GetComponent<FireworkExplosion>().explode(new Vector3(640, -342, -250) + new Vector3(-60, 70, 50));
        }, 70);

        PuppetMaster.WaitToDo(delegate
        {
            Pooled.instantiate("particles/fireworkExpl3").GetComponent<FireworkExplosion>().explode(new Vector3(640, -342, -250) + new Vector3(-100, -30, -50));
        }, 120);
        PuppetMaster.WaitToDo(delegate
        {
            Pooled.instantiate("particles/fireworkExpl3").GetComponent<FireworkExplosion>().explode(new Vector3(640, -342, -250) + new Vector3(120, 50, -50));
        }, 130);
        PuppetMaster.WaitToDo(delegate
        {
            Pooled.instantiate("particles/fireworkExpl2").GetComponent<FireworkExplosion>().explode(new Vector3(640, -342, -250) + new Vector3(0, 20, -50));
        }, 150);
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("pop_Winner").GetComponent<Timeline>().Stop();
        }, 75);
        PuppetMaster.WaitToDo(delegate
        {
            UI.getPage("pop_Winner").GetComponent<Timeline>().Play();
        }, 130);
    }

    public void showGameParameters0()
    {
        UI.getPage("sc_levelSelect").GetComponent<ControllerPage>().disable();
    }
	/// <summary>
	/// Opens the settings page for the current mode and syncs its toggles and AI difficulty. It
	/// hides and remembers the visible start prompt, as showSettings does, and puts the interface
	/// in its alternative state.
	/// </summary>
	internal void showGameParameters()
	{
        UI.getPage("sc_levelSelect").gameObject.GetComponent<ControllerPage>().enable();
        if (FPI.sessionStats.currentMode == "Explosive Goat")
        {
            UI.getPage("sc_settings_explosiveGame").show(false, false);
            updateChangeLevelButtonExplosive();
            updateHeadHunterButton();
            UI.getItem("aiDiff2_container").GetComponent<SettingsItem>().set(Master.stats.settingsStats.aiDiff);
            unhilightMe(UI.getItem("gameModeExplosive").GetComponent<UI>());
            unhilightMe(UI.getItem("selectLevelExplosive").GetComponent<UI>());
        }
        else
        {
            UI.getPage("sc_settings_classicGame").show(false, false);
            UI.getItem("aiDiff1_container").GetComponent<SettingsItem>().set(Master.stats.settingsStats.aiDiff);
            unhilightMe(UI.getItem("selectLevel").GetComponent<UI>());
            updateChangeLevelButton();
        }
        UI.getPage("sc_confirmQuit").hide(false);
        UI.getPage("DarkBG2").show(false, false);
        List<Page> pages = UI.getGroup("pressStart");
        lastShown = null;
        int p = pages.Count;
        while (p-- > 0)
        {
            Page page = pages[p];
            if (page.shown)
            {
                lastShown = page;
                page.hide(false);
            }
        }
        if (UI.getPage("MainInterfaceParallax").shown)
        {
            GameMaster.gameState = ActiveState.InterfaceAlternative;
        }
        UI.getPage("pressToSettings").hide(false);
	}

    /// <summary>
    /// Closes classic settings: it refreshes the settings button, restores the prompt and state,
    /// and saves the session's AI difficulty as the default.
    /// </summary>
    public void closeClassicSettings(UI bt = null)
    {
        uncheckDirection(bt);
        surveyClassic();
        UI.getPage("sc_settings_classicGame").hide(false);
        UI.getPage("pressToSettings").show(false, false);
        UI.getPage("DarkBG2").hide(false);
        UI.getPage("DarkBG3").hide(false);
        if (lastShown != null)
        {
            lastShown.show(false, false);
        }
        if (UI.getPage("MainInterfaceParallax").shown)
        {
            GameMaster.gameState = ActiveState.Interface;
        }
        Master.stats.settingsStats.aiDiff = sessionStats.aiDifficulty;
        StatsCentral.save();
    }
    /// <summary>
    /// The settings button shows its plain sprite only when matches, points and power-ups are all
    /// at their defaults and level select is off. Otherwise it uses the "2" sprite.
    /// </summary>
    private void surveyClassic()
    {
        if (UI.getItem("matches_container").GetComponent<SettingsItem>().isAtDefault() 
            && UI.getItem("points_container").GetComponent<SettingsItem>().isAtDefault() 
            && UI.getItem("powers_container").GetComponent<SettingsItem>().isAtDefault()
            && !sessionStats.selectLevel)
        {
            UI.getItem("gameSettingsButton").GetComponent<tk2dSprite>().SetSprite("gamesettings_button");
        }
        else
        {
            UI.getItem("gameSettingsButton").GetComponent<tk2dSprite>().SetSprite("gamesettings_button2");
        }
    }

    public void closeExplosSettings(UI bt = null)
    {
        uncheckDirection(bt);
        surveyExplos();
        UI.getPage("sc_settings_explosiveGame").hide(false);
        UI.getPage("pressToSettings").show(false, false);
        UI.getPage("DarkBG2").hide(false);
        UI.getPage("DarkBG3").hide(false);
        if (lastShown != null)
        {
            lastShown.show(false, false);
        }
        if (UI.getPage("MainInterfaceParallax").shown)
        {
            GameMaster.gameState = ActiveState.Interface;
        }
        Master.stats.settingsStats.aiDiff = sessionStats.aiDifficulty;
        StatsCentral.save();
    }
    private void surveyExplos()
    {
        // In Explosive mode the plain sprite needs head-hunter on, its match count at default, and
        // level select off.
        if (UI.getItem("matchesExplosiveHeadHunt_container").GetComponent<SettingsItem>().isAtDefault() && !sessionStats.selectLevelExplosive && sessionStats.headHunter)
        {
            UI.getItem("gameSettingsButton").GetComponent<tk2dSprite>().SetSprite("gamesettings_button");
        }
        else
        {
            UI.getItem("gameSettingsButton").GetComponent<tk2dSprite>().SetSprite("gamesettings_button2");
        }
    }

    /// <summary>
    /// Sets the shared drill and smoke particle colour. The "FPI" caller gets the fixed menu
    /// colour, which equals the level_01_toto colour (238, 168, 116 out of 255). Any other caller
    /// gets the colour of currentInfo's level, with that same colour as the fallback for names not
    /// listed.
    /// </summary>
    public void setAllParticlesColor(string fromWhere)
    {
        if (fromWhere != "FPI")
        {
            switch (currentInfo.systemName)
            {
                case "level_01_toto":   DrillParticle.theColor = SmokeParticle.theColor = new Color(238f/255, 168f/255, 116f/255);
                    break;
                case "level_02_tigertrap":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(178f / 255, 103f / 255, 103f / 255);
                    break;
                case "level_03_mine":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(201f / 255, 139f / 255, 91f / 255);
                    break;
                case "level_04_jungle":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(255 / 255f, 190f/255, 109f/255);
                    break;
                case "level_05_underwater":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(0.8f, 255f / 255f, 209f / 255);
                    break;
                case "level_06_volcano":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(122f / 255, 84f / 255, 15f / 255);
                    break;
                case "level_13_BreedingNest":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(163f / 255, 200f / 255, 231f / 255);
                    break;
                case "level_10_teleport":
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(255 / 255f, 237f/255, 201f/255);
                    break;
                default:
                    DrillParticle.theColor = SmokeParticle.theColor = new Color(238f / 255, 168f / 255, 116f / 255);
                    break;
                
            }
        }
        else
        {
            DrillParticle.theColor = SmokeParticle.theColor = new Color (0.933333361f, 0.6588235f, 0.454901964f);
        }

    }
}
