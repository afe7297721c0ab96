// Scene data of the UI scene for the join room, the mode select and the level select (Unity scene data),
// blank: the four rooms (sc_enterPlayer1-4 with their buttons, statue and checkmarks), the UI-mode goats (the
// MainChars prefabs with their Puppet in the Interface state) standing on a floor, the mode selecter with a
// GameMode child per mode and its button, the carousel and its arrow buttons, and the pages' Start commands.
// The menu pages sit 2000 apart, as FPI slides MainInterfaceParallax to -2000, -4000, -6000.
using System.Collections.Generic;
using UnityEngine;

public static class JoinSkeleton
{
    /// <summary>
    /// The order matters: index m names the selecter's child, picks the sprite "mode_bg_0" + (m +
    /// 1) and reads modeLimits[m].
    /// </summary>
    public static readonly string[] modes = { "Goat Chase", "Team Goat", "Explosive Goat", "Collector" };
    // minimum and maximum players, CPU allowed
    static readonly int[][] modeLimits = { new int[] { 2, 4, 1 }, new int[] { 4, 4, 1 }, new int[] { 2, 4, 1 }, new int[] { 1, 2, 0 } };

    /// <summary>
    /// Each page name looked up here must be in byName, or the dictionary indexer throws before the
    /// rest is built; the three menu screens end up at x 2000, 4000 and 6000.
    /// </summary>
    public static void build(Dictionary<string, Page> byName)
    {
        // Only the splash also takes Confirm, and all four go through the local bind so that they
        // share selection layer 5.
        bind(byName["pressStartSplash"], InputType.Start, "gotoCharSelect", InputType.Confirm, "gotoCharSelect");
        bind(byName["pressStartChars"], InputType.Start, "gotoModeSelectFromCharScreen");
        bind(byName["pressStartMode"], InputType.Start, "gotoLevelSelectFromMode");
        bind(byName["pressStartLevel"], InputType.Start, "BeginGameFromMainScreen");
        // the level select shares the layer of the pages opened over it (FPI.showGameParameters)
        Skeleton.bind(byName["sc_levelSelect"], InputType.Cancel, "pressBOnLevelSelect");

        // each "press start" belongs to its screen: it stops taking Start once the screen is gone
        byName["pressStartSplash"].transform.parent = byName["sc_splash"].transform;
        byName["pressStartChars"].transform.parent = byName["sc_mainMenu"].transform;
        byName["pressStartMode"].transform.parent = byName["sc_modeSelect"].transform;
        byName["pressStartLevel"].transform.parent = byName["sc_levelSelect"].transform;
        Transform join = byName["sc_mainMenu"].transform;
        // The join screen's children are placed relative to this offset, so moving it moves the
        // rooms and goats together.
        join.localPosition = new Vector3(2000, 0, 0);
        floor(join);
        for (int i = 1; i <= 4; i++)
        {
            // Four rooms at x 160, 480, 800 and 1120, each centred in its quarter of the 1280-wide
            // screen.
            float x = 160 + 320 * (i - 1);
            Transform room = Skeleton.node("room" + i, join, x, 0).transform;
            Skeleton.node("Statue", room, 0, -300).AddComponent<TotoStatue>().gameObject.AddComponent<tk2dSprite>();
            Skeleton.node("JoinCheckMarkBox", room, 0, -200).AddComponent<JoinCheckmark>();
            // The second checkmark box is a bare named node with no component.
            Skeleton.node("JoinCheckMarkBox2", room, 0, -200);
            GameObject r = Skeleton.node("sc_enterPlayer" + i, room, 0, 0);
            // Both buttons sit at y -585, the goats' height, 90 to either side of the room's
            // centre.
            button("button_enter", r.transform, -90);
            button("button_enter_cpu", r.transform, 90);
            Skeleton.node("bg", r.transform, 0, 0).AddComponent<SpriteRenderer>();
            r.AddComponent<CharSelectRoom>().myIndex = i;
            // The goat hangs off the join screen itself, not its room, but shares the room's x;
            // only these goats get the join flag.
            goat("MainChars/MainChar", join, i, x, true);
        }

        Transform mode = byName["sc_modeSelect"].transform;
        mode.localPosition = new Vector3(4000, 0, 0);
        goats(mode);
        Skeleton.node("backgroundMulti", mode, 0, 0).AddComponent<tk2dClippedSprite>();
        Skeleton.node("vsBlock", Skeleton.node("vs", mode, 0, 0).transform, 0, 0).AddComponent<tk2dClippedSprite>();
        GameObject selecter = Skeleton.node("modes", mode, 640, -100);
        selecter.AddComponent<Puppet>().activeState = ActiveState.Interface;
        for (int m = 0; m < modes.Length; m++)
        {
            // The modes stack 100 apart under the selecter, at local y 0, -100, -200 and -300.
            GameObject g = Skeleton.node(modes[m], selecter.transform, 0, -100 * m);
            Skeleton.node("background", g.transform, 0, 0).AddComponent<tk2dSprite>().SetSprite("mode_bg_0" + (m + 1));
            Skeleton.node("name", g.transform, 0, 0).AddComponent<tk2dSprite>().gameObject.AddComponent<TranslatorImage>();
            GameMode gm = g.AddComponent<GameMode>();
            // With the table above, Team Goat needs exactly four players and Collector takes one
            // or two with no CPU.
            gm.minimumPlayers = modeLimits[m][0];
            gm.maximumPlayers = modeLimits[m][1];
            gm.cpuAllowed = modeLimits[m][2] == 1;
        }
        // The selecter is added after the GameMode children exist.
        selecter.AddComponent<GameModeSelecter>();
        Skeleton.set(reacter<PhysicalButton>("button_mode", mode, 160, -480), "function", "selectNextMode");

        Transform level = byName["sc_levelSelect"].transform;
        level.localPosition = new Vector3(6000, 0, 0);
        goats(level);
        // Only button_left sets goLeft and only buttonSettings sets goUp; button_right keeps the
        // component's defaults.
        Skeleton.set(reacter<LevelSelectButton>("button_left", level, 80, -585), "goLeft", true);
        reacter<LevelSelectButton>("button_right", level, 240, -585);
        Skeleton.set(reacter<LevelSelectButton>("buttonSettings", level, 160, -480), "goUp", true);
        Page car = byName["caroussel"];
        car.gameObject.AddComponent<Puppet>().activeState = ActiveState.Interface;
        GameObject item = EngineLoop.prefab("carousselItem");
        item.AddComponent<Puppet>().activeState = ActiveState.Interface;
        item.AddComponent<ColorUnifier>();
        Skeleton.node("levelImg", item.transform, 0, 0).AddComponent<tk2dSprite>();
        Skeleton.node("levelName", item.transform, 0, 0).AddComponent<tk2dSprite>().gameObject.AddComponent<TranslatorImage>();
        Skeleton.node("myHiScore", Skeleton.node("levelHiScore", item.transform, 0, 0).transform, 0, 0).AddComponent<tk2dTextMesh>();
        item.AddComponent<CarousselItem>();
        // The carousel item prefab is handed over by the name originalSymbol rather than placed in
        // the page.
        Skeleton.set(car.gameObject.AddComponent<Caroussel2>(), "originalSymbol", item);
        Skeleton.node("complement", car.transform, 640, -650).AddComponent<CarousselComplement>();
        GameObject token = EffectPrefabs.pooled("CarousselComplementItem", ActiveState.Interface);
        Skeleton.node("goat", token.transform, 0, 0).AddComponent<MeshRenderer>();
        Skeleton.node("lock", Skeleton.node("token", token.transform, 0, 0).transform, 0, 0).AddComponent<lockedGraphic>();
        // Finds the "token" node created on the line above as the parent of "lock".
        token.transform.Find("token").gameObject.AddComponent<tk2dSprite>();
        token.AddComponent<CarousselComplementItem>();

        GameObject balloon = EffectPrefabs.pooled("FloatingGoatUI", ActiveState.Interface);
        Transform pack = Skeleton.node("pack", balloon.transform, 0, 0).transform;
        Skeleton.node("balloon", pack, 0, 0).AddComponent<MeshRenderer>().gameObject.AddComponent<tk2dSpriteAnimator>();
        tk2dSpriteAnimation[] cameos = new tk2dSpriteAnimation[3];
        string[] cameoNames = { "Goat", "GoatBomb", "Target" };
        for (int i = 0; i < cameos.Length; i++)
        {
            cameos[i] = EngineLoop.prefab("FloatingGoatUI/" + cameoNames[i]).AddComponent<tk2dSpriteAnimation>();
        }
        // The goat node starts on the first cameo library, "Goat".
        Skeleton.node("goat", pack, 0, 0).AddComponent<tk2dSprite>().gameObject.AddComponent<tk2dSpriteAnimator>().Library = cameos[0];
        Skeleton.set(balloon.AddComponent<BallonGoat>(), "cameoAnimationLibraries", cameos);
        GameObject pointer = EffectPrefabs.pooled("PlayerPointer", ActiveState.Generic);
        pointer.AddComponent<PlayerPointer>();
        GameObject team = EffectPrefabs.pooled("teamSelecter", ActiveState.Interface);
        team.AddComponent<tk2dSpriteAnimator>();
        team.AddComponent<TeamSelecter>();
        team.AddComponent<FollowingGoat>();
    }

    // The joined goats of a page (its "selEnv"): each pad's goat and each CPU's.
    static void goats(Transform page)
    {
        // Every pad gets two goats, a human and a CPU, both named "goat" + p at the same x, giving
        // eight per page.
        Transform env = Skeleton.node("selEnv", page, 0, 0).transform;
        floor(page);
        for (int p = 1; p <= 4; p++)
        {
            goat("MainChars/MainChar", env, p, 160 + 320 * (p - 1), false);
            goat("MainChars/AI Char", env, p, 160 + 320 * (p - 1), false);
        }
    }

    static void floor(Transform page)
    {
        // Centred at y -620 and 40 high, so its top is at -600, just under the goats' y of -585.
        Skeleton.node("floor", page, 640, -620).AddComponent<BoxCollider>().size = new Vector3(1280, 40, 400);
    }

    // A UI-mode goat: the level's goat prefab, its Puppet in the Interface state, the sleeping art added.
    static void goat(string path, Transform parent, int player, float x, bool join)
    {
        GameObject g = (GameObject)Object.Instantiate(Resources.Load(path));
        g.name = "goat" + player;
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, -585, 0);
        g.GetComponent<Puppet>().activeState = ActiveState.Interface;
        g.GetComponent<MultiPlayerInterface>().myPlayer = player;
        MainChar m = g.GetComponent<MainChar>();
        m.charSelectScreen = join;
        List<tk2dSpriteAnimation> anims = new List<tk2dSpriteAnimation>(m.anims);
        // Fills the list up to nine by repeating the first four: from four entries it appends
        // anims[0], [1], [2], [3], then [0] again.
        while (anims.Count < 9)
        {
            anims.Add(anims[anims.Count % 4]);
        }
        m.anims = anims.ToArray();
        // Fonts and colours gain a fifth entry, which reads the first four from the prefab, so
        // these arrays need at least four items.
        m.fonts = new tk2dFontData[] { m.fonts[0], m.fonts[1], m.fonts[2], m.fonts[3], m.fonts[0] };
        m.colors = new Color[] { m.colors[0], m.colors[1], m.colors[2], m.colors[3], new Color(0.5f, 0.3f, 0.1f) };
    }

    // A button the goats dash into: a solid box with its Puppet.
    static T reacter<T>(string name, Transform parent, float x, float y) where T : Component
    {
        GameObject b = Skeleton.node(name, parent, x, y);
        b.AddComponent<Puppet>().activeState = ActiveState.Interface;
        // Not a trigger, so the button is a solid 40 by 40 box, as deep as the other colliders.
        b.AddComponent<BoxCollider>().size = new Vector3(40, 40, 400);
        return b.AddComponent<T>();
    }

    static void button(string name, Transform room, float x)
    {
        Skeleton.node("Manette", reacter<CharSelectButton>(name, room, x, -585).transform, 0, 0).AddComponent<tk2dSprite>();
    }
    // A page's pad commands (Skeleton.bind), in a selection layer of their own.
    static void bind(Page p, params object[] commands)
    {
        // The pages bound through here share selection layer 5, while sc_levelSelect is bound
        // through Skeleton.bind directly and is left out of it.
        Skeleton.bind(p, commands).selectionLayer = 5;
    }
}
