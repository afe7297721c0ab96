/*
 * Every element's Awake records it in elements, and records it by GameObject name in items and, if
 * it is a Page, in pages. begin runs once: it calls FPI.init, then defers start, which waits until
 * some element has registered. start then deactivates the unshown pages and calls FPI.begin.
 * Lookups by name return null and log an error on a miss. Pages run their FPI commands through
 * callFPI. They also ask react and overrides whether a UIReaction takes over their own activation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// An element of the UI scene (page, button, widget) and the registry of them all by GameObject name.
// Elements register in Awake (the UI scene is built active, then begin() hides the pages that are not
// shown); the UI scene is kept across level loads. Page commands are FPI methods called by name.
public class UI : MonoBehaviour
{
    /// <summary>
    /// Set by any element's Awake; start keeps retrying until it is true.
    /// </summary>
    public static bool exists;
    public static Camera Cam;
    public static float midX = 640;
    public bool intercepted;

    private static List<UI> elements = new List<UI>();
    private static Dictionary<string, Page> pages = new Dictionary<string, Page>();
    private static Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();
    private static bool begun;
    internal static bool dark;
    private static int transitFrames = 20;

    protected virtual void Awake()
    {
        exists = true;
        elements.Add(this);
        GameObject known;
        // The first object with a given name keeps the entry; a later one of the same name takes
        // it only once the first is destroyed.
        if (!items.TryGetValue(name, out known) || known == null)
        {
            items[name] = gameObject;
        }
        Page page = this as Page;
        Page knownPage;
        if (page != null && (!pages.TryGetValue(name, out knownPage) || knownPage == null))
        {
            pages[name] = page;
        }
        // Keeps the whole root hierarchy alive across level loads, not just this element.
        DontDestroyOnLoad(transform.root.gameObject);
    }

    // Starts the menus: FPI.init() now, then (once the UI scene is built and started) the pages that are
    // not shown are hidden and FPI.begin() runs.
    public static void begin()
    {
        if (begun)
        {
            return;
        }
        // Set before FPI.init, so a call to begin made during init returns here.
        begun = true;
        FPI.instance.init();
        PuppetMaster.WaitToDo(start, 0);
    }

    private static void start()
    {
        if (!exists)
        {
            // Re-queued on the Generic puppet each time until an element exists.
            PuppetMaster.WaitToDo(start, 0);
            return;
        }
        foreach (UI u in elements.ToArray())
        {
            Page p = u as Page;
            if (p != null && !p.shown)
            {
                // Only pages with shown false are deactivated; pages marked shown in the scene
                // stay active.
                p.gameObject.SetActive(false);
            }
        }
        GameObject camHolder = GameObject.Find("UI Cam Shaker");
        // A camera that is already set is kept.
        if (Cam == null && camHolder != null)
        {
            Cam = camHolder.GetComponentInChildren<Camera>();
        }
        FPI.instance.begin();
    }

    public static Page getPage(string n)
    {
        Page p;
        if (pages.TryGetValue(n, out p) && p != null)
        {
            return p;
        }
        Debug.LogError("UI: no page " + n);
        return null;
    }

    public static GameObject getItem(string n)
    {
        GameObject go;
        if (items.TryGetValue(n, out go) && go != null)
        {
            return go;
        }
        // On a miss, searches depth-first under each registered element and caches the first match
        // under n.
        foreach (UI u in elements)
        {
            if (u == null)
            {
                continue;
            }
            Transform t = find(u.transform, n);
            if (t != null)
            {
                items[n] = t.gameObject;
                return t.gameObject;
            }
        }
        Debug.LogError("UI: no item " + n);
        return null;
    }

    private static Transform find(Transform t, string n)
    {
        // Pre-order: the node itself, then its children in index order.
        if (t.name == n)
        {
            return t;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform r = find(t.GetChild(i), n);
            if (r != null)
            {
                return r;
            }
        }
        return null;
    }

    public static List<Page> getGroup(string n)
    {
        List<Page> l = new List<Page>();
        foreach (UI u in elements)
        {
            Page p = u as Page;
            // A page appears in the list once even if it was registered twice.
            if (p != null && p.group == n && !l.Contains(p))
            {
                l.Add(p);
            }
        }
        return l;
    }

    public static void hideGroup(string n, bool instant = false)
    {
        foreach (Page p in getGroup(n))
        {
            p.hide(instant);
        }
    }

    // The page that holds go (go itself when it is a page).
    public static Page getParent(GameObject go)
    {
        Transform t = go.transform;
        // Climbs to the root; null when no ancestor carries a Page.
        while (t != null)
        {
            Page p = t.GetComponent<Page>();
            if (p != null)
            {
                return p;
            }
            t = t.parent;
        }
        return null;
    }

    public static void hideParent(GameObject go)
    {
        Page p = getParent(go);
        if (p != null)
        {
            p.hide(false);
        }
    }

    // Darkens the screen, calls f when it is dark, then lightens it again.
    public static void transitTo(Action f)
    {
        // With transitFrames at 20, f runs 20 frames after this call and dark clears 20 frames
        // after that.
        dark = true;
        PuppetMaster.WaitToDo(delegate
        {
            f();
            PuppetMaster.WaitToDo(delegate
            {
                undarken(false);
            }, transitFrames);
        }, transitFrames);
    }

    public static void undarken(bool instant)
    {
        // Only clears the flag; instant makes no difference here.
        dark = false;
    }

    public static void callFromString(string s)
    {
        callFPI(s, null);
    }

    internal static void callFPI(string function, object arg)
    {
        if (string.IsNullOrEmpty(function))
        {
            return;
        }
        // Only a public instance method of FPI matches, by exact name; an overloaded name makes
        // GetMethod throw.
        MethodInfo m = typeof(FPI).GetMethod(function);
        if (m == null)
        {
            Debug.LogError("UI: no FPI command " + function);
            return;
        }
        ParameterInfo[] ps = m.GetParameters();
        object[] args = new object[ps.Length];
        // Only the first parameter can get arg, and only when the types fit. The rest are passed
        // null, which reflection turns into the default for value types.
        if (ps.Length > 0 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg))
        {
            args[0] = arg;
        }
        m.Invoke(FPI.instance, args);
    }

    // 1234567 -> "1 234 567"
    public static string spacify(int n)
    {
        // The long cast keeps Math.Abs from overflowing on int.MinValue. For -1234567, s is
        // "1234567"; after two passes r is " 234 567" and s is "1", giving "-1 234 567".
        string s = Math.Abs((long)n).ToString();
        string r = "";
        while (s.Length > 3)
        {
            r = " " + s.Substring(s.Length - 3) + r;
            s = s.Substring(0, s.Length - 3);
        }
        return (n < 0 ? "-" : "") + s + r;
    }

    // Sent by a page (or FPI) when the element appears / disappears: runs its UIReactions.
    void onShow(bool instant)
    {
        react(false, instant);
    }

    void onHide(bool instant)
    {
        react(true, instant);
    }

    internal bool react(bool onHide, bool instant)
    {
        // Every matching reaction runs; the result is true if any of them asks to override.
        bool overridden = false;
        foreach (UIReaction r in GetComponents<UIReaction>())
        {
            if (r.reactOnHide == onHide)
            {
                r.onCalled(gameObject, instant);
                overridden |= r.overrideBaseBehavior;
            }
        }
        return overridden;
    }

    internal bool overrides(bool onHide)
    {
        // Runs nothing. Page.show calls it before SetActive so that an overriding reaction can
        // keep the page inactive.
        foreach (UIReaction r in GetComponents<UIReaction>())
        {
            if (r.reactOnHide == onHide && r.overrideBaseBehavior)
            {
                return true;
            }
        }
        return false;
    }
}
