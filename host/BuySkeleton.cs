// The buy pages of the UI scene (scene data in Unity), blank: the buyLevel page with its countdown and its
// commands (O buys, A closes once the countdown is over), and the thanks page, which O or A closes.
using System.Collections.Generic;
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
        Skeleton.bind(buy, InputType.Confirm, "buyGame", InputType.Cancel, "onCloseBuyMaybe");
        Skeleton.bind(byName["sc_thanksForBuying"], InputType.Confirm, "onCloseBought", InputType.Cancel, "onCloseBought");
    }
}
