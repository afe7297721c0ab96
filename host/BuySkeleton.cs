// The buy pages of the UI scene (scene data in Unity), blank: the buyLevel page with its countdown and its
// commands (O buys, A closes once the countdown is over), and the thanks page, which O or A closes.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class BuySkeleton
{
    public static void build(Dictionary<string, Page> byName)
    {
        Page buy = byName["buyLevel"];
        GameObject countdown = new GameObject("countdown");
        countdown.transform.parent = buy.transform;
        new GameObject("goOn").transform.parent = countdown.transform;
        countdown.AddComponent<CountDowner>();
        commands(buy, new List<InputType> { InputType.Confirm, InputType.Cancel }, new List<string> { "buyGame", "onCloseBuyMaybe" });
        commands(byName["sc_thanksForBuying"], new List<InputType> { InputType.Confirm, InputType.Cancel }, new List<string> { "onCloseBought", "onCloseBought" });
    }

    static void commands(Page p, List<InputType> triggers, List<string> functions)
    {
        ControllerPage cp = p.gameObject.AddComponent<ControllerPage>();
        BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(ControllerPage).GetField("commandTriggers", f).SetValue(cp, triggers);
        typeof(ControllerPage).GetField("commandFunctions", f).SetValue(cp, functions);
        p.gameObject.AddComponent<ControllerInterface>();
        p.gameObject.AddComponent<MultiPlayerInterface>();
    }
}
