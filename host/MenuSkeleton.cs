// Scene data of the UI scene for the settings, the match rules pages, the attract page and the hold-Start
// meter: blank placeholders with the names FPI looks up, and the page commands that FPI's methods imply
// (ControllerPage triggers and ControllerSelectable functions, by FPI method name). Rows of a page stand
// 100 apart in y, as ControllerPage moves the highlight by position.
using System.Collections.Generic;
using UnityEngine;

public static class MenuSkeleton
{
    public static void build(Dictionary<string, Page> byName)
    {
        // "press Y for settings" on the title opens them; A closes them ("press A to go back" and the page).
        bind(byName["pressToSettings"], 1, null, InputType.Other1, "showSettings");
        bind(byName["pressBackSettings"], 2, null, InputType.Cancel, "closeSettings");
        bind(byName["bt_showCertificate"], 3, null, InputType.Other2, "showCertificate");
        Transform s = byName["sc_settings"].transform;
        ControllerSelectable sound = row(s, "sound", 0, null, true, null);
        GameObject language = row(s, "language", 1, null, true, "checkDirection").gameObject;
        language.AddComponent<tk2dSprite>();
        language.AddComponent<TranslatorImage>().spriteName = "language_ON";
        row(s, "showTuto", 2, "toggleShowRules", true, null);
        row(s, "adjustScreen", 3, "beginCamAdjustment", true, null);
        row(s, "resetSave", 4, "resetSave", false, null);
        bind(byName["sc_settings"], 0, sound, InputType.Confirm, "activateSelected", InputType.Cancel, "closeSettingsIfInterface");

        Transform c = byName["sc_settings_classicGame"].transform;
        ControllerSelectable first = rule(c, "matches", 0, "numMatchesToWin", 2, "checkDirectionMatches");
        rule(c, "points", 1, "numPointsToGet", 3000, "checkDirectionPoints");
        rule(c, "powers", 2, "powerupFrequency", 0, "checkDirectionPower");
        aiDiff(c, "aiDiff1_container", 3);
        row(c, "selectLevel", 4, "toggleChangeLevel", true, null);
        bind(byName["sc_settings_classicGame"], 0, first, InputType.Confirm, "activateSelected", InputType.Cancel, "closeClassicSettings");

        Transform e = byName["sc_settings_explosiveGame"].transform;
        ControllerSelectable mode = row(e, "gameModeExplosive", 0, "toggleGameModeHeadHunter", true, "checkDirectionGameMode");
        mode.gameObject.AddComponent<tk2dSprite>();
        mode.gameObject.AddComponent<Selecter>();
        new GameObject("bt_gameModeExplosive").AddComponent<MeshRenderer>().transform.parent = e;
        rule(e, "matchesExplosive", 1, "numMatchesToWinBomb", 3, "checkDirectionExplosMatch");
        rule(e, "matchesheadhunter", 1, "numMatchesToWinBombHeadHunt", 5, "checkDirectionMatchesHead").gameObject.name = "matchesExplosiveHeadHunt_container";
        aiDiff(e, "aiDiff2_container", 2);
        row(e, "selectLevelExplosive", 3, "toggleChangeLevelExplosive", true, null);
        new GameObject("bt_selectLevelExplosive").AddComponent<MeshRenderer>().transform.parent = e;
        bind(byName["sc_settings_explosiveGame"], 0, mode, InputType.Confirm, "activateSelected", InputType.Cancel, "closeExplosSettings");
        if (byName["sc_levelSelect"].transform.Find("gameSettingsButton") == null)
        {
            new GameObject("gameSettingsButton").AddComponent<tk2dSprite>().transform.parent = byName["sc_levelSelect"].transform;
        }

        byName["attract"].gameObject.AddComponent<MovieSelecter>();
        for (int i = 1; i <= 3; i++)
        {
            new GameObject("trailer" + i).transform.parent = byName["attract"].transform;
        }
        bind(byName["attract"], 5, null, InputType.Confirm, "quitTrailer", InputType.Start, "quitTrailer");
        new GameObject("holdBMeter1").AddComponent<Meter>().transform.parent = byName["sc_confirmQuit"].transform;
    }

    // A row the page's pad highlight reaches: select runs on Confirm; a row FPI highlights has its "<name>BG"
    // sprite; a row with a check command starts it (left/right) when highlighted, another row stops it
    // (ControllerPage highlights the new row before it unhighlights the old one).
    static ControllerSelectable row(Transform page, string name, int line, string select, bool bg, string check)
    {
        Transform t = page.Find(name);
        GameObject g = t != null ? t.gameObject : new GameObject(name);
        g.transform.parent = page;
        g.transform.localPosition = new Vector3(0, -100 * line, 0);
        if (g.GetComponent<UI>() == null)
        {
            g.AddComponent<UI>();
        }
        ControllerSelectable cs = g.AddComponent<ControllerSelectable>();
        List<string> on = new List<string>(), off = new List<string>();
        if (bg)
        {
            GameObject b = new GameObject(name + "BG");
            b.transform.parent = page;
            b.AddComponent<tk2dSprite>().SetSprite(name + "BG");
            on.Add("hilightMe");
            off.Add("unhilightMe");
        }
        on.Add(check ?? "uncheckDirection");
        cs.selectFunctions = select == null ? null : new string[] { select };
        cs.highlightFunctions = on.ToArray();
        cs.unhighlightFunctions = off.ToArray();
        return cs;
    }

    // A match rule: its "<name>_container" line (a SettingsItem on a sessionStats rule) and the "<name>"
    // selecter that FPI's check command moves.
    static ControllerSelectable rule(Transform page, string name, int line, string stat, int defaultValue, string check)
    {
        GameObject g = new GameObject(name + "_container");
        g.transform.parent = page;
        SettingsItem item = g.AddComponent<SettingsItem>();
        item.stat = stat;
        item.defaultValue = defaultValue;
        GameObject sel = new GameObject(name);
        sel.transform.parent = g.transform;
        sel.AddComponent<tk2dSprite>();
        sel.AddComponent<Selecter>();
        return row(page, g.name, line, null, false, check);
    }

    // The AI difficulty line: its SettingsItem steps sessionStats.aiDifficulty from 0 to 3 itself.
    static void aiDiff(Transform page, string name, int line)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = page;
        SettingsItem item = g.AddComponent<SettingsItem>();
        item.stat = "aiDifficulty";
        item.max = 3;
        row(page, name, line, null, false, null);
    }
    // The page's pad commands (Skeleton.bind), in its own selection layer, moving up and down its rows.
    static void bind(Page p, int layer, ControllerSelectable first, params object[] commands)
    {
        ControllerPage cp = Skeleton.bind(p, commands);
        Skeleton.set(cp, "navigation", InputType.Vertical);
        cp.selectionLayer = layer;
        cp.defaultButton = first;
    }
}
