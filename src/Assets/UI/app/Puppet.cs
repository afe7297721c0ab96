using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

// Per-object scheduler: named per-frame updates, frame-counted waits, HOTween tweens by id and
// Listen on the Caller of its state. Updates and waits run only while its activeState runs
// (see PuppetMaster.runs); its tweens are paused while it does not. The waits of a puppet whose object is
// off still count down and run, stepped by the Generic puppet (an egg orb grows back, OrbEgg.growBack).
// The int argument orders updates and waits (lower first); the bool says whether the job is
// stepped in Update (true, the default) or in FixedUpdate, with the physics (false).
public class Puppet : MonoBehaviour
{
    /// <summary>
    /// Checked every step through PuppetMaster.runs; changing it moves the puppet's updates, waits
    /// and tweens to another state's run/hold.
    /// </summary>
    public ActiveState activeState = ActiveState.Play;

    /// <summary>
    /// Shared by all puppets; a state with no Caller, or a null one, falls back to Master.caller.
    /// </summary>
    private static Dictionary<ActiveState, Caller> callers = new Dictionary<ActiveState, Caller>();
    /// <summary>
    /// Puppets whose object is off; OnDisable adds and OnEnable/OnDestroy remove, so only the
    /// Generic puppet steps their waits.
    /// </summary>
    private static List<Puppet> asleep = new List<Puppet>();
    // set on PuppetMaster's Generic puppet, which steps the asleep ones
    internal bool stepsAsleep;

    private class Job
    {
        public Action f;
        public string id;
        public int order;
        public bool onUpdate;
        public int frames;
        public bool suspended;
        /// <summary>
        /// Set when a job is replaced, cancelled or run, so the snapshot a step is looping over
        /// skips it.
        /// </summary>
        public bool dead;
    }

    [NonSerialized]
    private List<Job> updates = new List<Job>();
    [NonSerialized]
    private List<Job> waits = new List<Job>();
    [NonSerialized]
    private Dictionary<string, Tweener> tweens = new Dictionary<string, Tweener>();
    [NonSerialized]
    private List<Tweener> otherTweens = new List<Tweener>();
    [NonSerialized]
    private List<Tweener> heldTweens = new List<Tweener>();
    /// <summary>
    /// Starts true, so the first Update of a puppet whose state does not run pauses its tweens.
    /// </summary>
    [NonSerialized]
    private bool wasRunning = true;

    public static void SetCaller(ActiveState s, Caller c)
    {
        callers[s] = c;
    }

    private Caller getCaller()
    {
        Caller c;
        if (callers.TryGetValue(activeState, out c) && c != null)
        {
            return c;
        }
        return Master.caller;
    }

    public void Listen(string ev, Action f)
    {
        getCaller().Listen(ev, f);
    }

    public void CancelListen(string ev, Action f)
    {
        getCaller().CancelListen(ev, f);
    }

    #region updates
    public void SetUpdate(Action f, string id, bool onUpdate)
    {
        SetUpdate(f, id, 0, onUpdate);
    }

    public void SetUpdate(Action f, string id = null, int order = 0, bool onUpdate = true)
    {
        Job j = null;
        foreach (Job u in updates)
        {
            // With an id, the update of that id is replaced; without one, only an unnamed update
            // with the same delegate is.
            if (id != null ? u.id == id : (u.id == null && f != null && u.f == f))
            {
                j = u;
                break;
            }
        }
        if (j != null)
        {
            j.dead = true;
            updates.Remove(j);
        }
        // A null action only cancels the update that matched.
        if (f == null)
        {
            return;
        }
        j = new Job();
        j.f = f;
        j.id = id;
        j.order = order;
        j.onUpdate = onUpdate;
        insert(updates, j);
    }

    public void CancelUpdate(string id = null)
    {
        remove(updates, id);
    }

    public void SuspendUpdate(string id = null)
    {
        suspend(updates, id, true);
    }

    public void ResumeUpdate(string id = null)
    {
        suspend(updates, id, false);
    }
    #endregion

    #region waits
    /// <summary>
    /// frames 0 runs on the next step of its kind; frames 2 skips two steps and runs on the third.
    /// </summary>
    public void WaitToDo(Action f, int frames = 0, string id = null, int order = 0, bool onUpdate = true)
    {
        // Only named waits replace each other; unnamed ones pile up.
        if (id != null)
        {
            remove(waits, id);
        }
        if (f == null)
        {
            return;
        }
        Job j = new Job();
        j.f = f;
        j.id = id;
        j.order = order;
        j.onUpdate = onUpdate;
        j.frames = frames;
        insert(waits, j);
    }

    public void WaitToDo(Action<object[]> f, int frames, string id, int order, bool onUpdate, object[] parms)
    {
        WaitToDo(delegate
        {
            f(parms);
        }, frames, id, order, onUpdate);
    }

    public void CancelWaitToDo(string id = null)
    {
        remove(waits, id);
    }

    public void SuspendWaitToDo(string id = null)
    {
        suspend(waits, id, true);
    }

    public void ResumeWaitToDo(string id = null)
    {
        suspend(waits, id, false);
    }
    #endregion

    #region tweens
    public Tweener Tween(object target, float duration, TweenParms parms, string id)
    {
        Tweener old;
        // A new tween under an id kills the running one of that id.
        if (id != null && tweens.TryGetValue(id, out old) && old != null)
        {
            old.Kill();
            heldTweens.Remove(old);
        }
        Tweener t = HOTween.To(target, duration, parms);
        if (id != null)
        {
            tweens[id] = t;
        }
        else
        {
            // Finished unnamed tweens are pruned here, since nothing else drops them.
            otherTweens.RemoveAll(o => o == null || o.isComplete);
            otherTweens.Add(t);
        }
        // Brought up to date first, so the new tween is paused at once when the state does not
        // run.
        holdTweens(PuppetMaster.runs(activeState));
        if (!wasRunning && t != null)
        {
            t.Pause();
            heldTweens.Add(t);
        }
        return t;
    }

    public Tweener GetTween(string id)
    {
        Tweener t;
        if (id != null && tweens.TryGetValue(id, out t))
        {
            return t;
        }
        return null;
    }

    private void holdTweens(bool running)
    {
        // Acts only on a change, so the pause and the onPuppetRun message happen once per switch.
        if (running == wasRunning)
        {
            return;
        }
        wasRunning = running;
        if (!running)
        {
            List<Tweener> all = new List<Tweener>(tweens.Values);
            all.AddRange(otherTweens);
            foreach (Tweener t in all)
            {
                if (t != null && !t.isComplete && !heldTweens.Contains(t))
                {
                    t.Pause();
                    heldTweens.Add(t);
                }
            }
        }
        else
        {
            // Only tweens this puppet paused are played again.
            foreach (Tweener t in heldTweens)
            {
                t.Play();
            }
            heldTweens.Clear();
        }
        onRunChange(running);
    }

    // The object's body is held with it (PlatformingEntity.onPuppetRun).
    protected virtual void onRunChange(bool running)
    {
        SendMessage("onPuppetRun", running, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    // Returns the object to its pool (if it has one) after dropping its updates, waits and tweens.
    public void Pool()
    {
        clean();
        Pooled p = GetComponent<Pooled>();
        if (p != null)
        {
            p.pool();
        }
    }

    // Makes a pooled or hidden puppet live again: nothing left suspended or held.
    public void similiInit()
    {
        suspend(updates, null, false);
        suspend(waits, null, false);
        // This plays held tweens even when the state does not run; the next Update pauses them
        // again.
        holdTweens(true);
    }

    // Drops every update, wait and tween of this puppet.
    internal void clean()
    {
        remove(updates, null);
        remove(waits, null);
        foreach (Tweener t in tweens.Values)
        {
            if (t != null)
            {
                t.Kill();
            }
        }
        foreach (Tweener t in otherTweens)
        {
            if (t != null)
            {
                t.Kill();
            }
        }
        tweens.Clear();
        otherTweens.Clear();
        heldTweens.Clear();
    }

    void OnEnable()
    {
        asleep.Remove(this);
    }

    void OnDisable()
    {
        asleep.Add(this);
    }

    void OnDestroy()
    {
        asleep.Remove(this);
    }

    void FixedUpdate()
    {
        step(false);
    }

    void Update()
    {
        step(true);
    }

    private void step(bool onUpdate)
    {
        bool running = PuppetMaster.runs(activeState);
        // Tweens are held from Update only, so each switch is seen once per frame, not again in
        // FixedUpdate.
        if (onUpdate)
        {
            holdTweens(running);
        }
        if (!running)
        {
            return;
        }
        // Snapshots: jobs added while this step runs wait for the next step; removed ones are
        // skipped by their dead flag.
        Job[] ups = updates.ToArray();
        Job[] ws = waits.ToArray();
        Exception error = null;
        foreach (Job j in ups)
        {
            if (!j.dead && !j.suspended && j.onUpdate == onUpdate)
            {
                run(j, ref error);
            }
        }
        runWaits(ws, onUpdate, ref error);
        if (stepsAsleep)
        {
            foreach (Puppet p in asleep.ToArray())
            {
                // Only waits step while off, and only while the puppet's own state runs; their
                // errors surface from the Generic puppet.
                if (p != null && p.waits.Count > 0 && PuppetMaster.runs(p.activeState))
                {
                    p.runWaits(p.waits.ToArray(), onUpdate, ref error);
                }
            }
        }
        if (error != null)
        {
            // The first exception is rethrown with its own stack trace after every job has run;
            // later ones are only logged.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    private void runWaits(Job[] ws, bool onUpdate, ref Exception error)
    {
        foreach (Job j in ws)
        {
            if (j.dead || j.suspended || j.onUpdate != onUpdate)
            {
                continue;
            }
            // Counts down after the check: frames 1 skips one step (1 > 0, becomes 0) and runs on
            // the next (0 > 0 is false).
            if (j.frames-- > 0)
            {
                continue;
            }
            // Taken off before running, so the action can set a new wait under its own id without
            // that wait being dropped.
            j.dead = true;
            waits.Remove(j);
            run(j, ref error);
        }
    }

    private void run(Job j, ref Exception error)
    {
        try
        {
            j.f();
        }
        catch (Exception e)
        {
            if (error == null)
            {
                error = e;
            }
            else
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    private static void insert(List<Job> list, Job j)
    {
        int i = list.Count;
        // Stable: orders [0, 0, 5] with a new 0 put it at index 2, after the 0s already there.
        while (i > 0 && list[i - 1].order > j.order)
        {
            i--;
        }
        list.Insert(i, j);
    }

    private static void remove(List<Job> list, string id)
    {
        int i = list.Count;
        while (i-- > 0)
        {
            // A null id matches every job, named or not, so CancelUpdate() with no id cancels all
            // updates.
            if (id == null || list[i].id == id)
            {
                list[i].dead = true;
                list.RemoveAt(i);
            }
        }
    }

    private static void suspend(List<Job> list, string id, bool suspended)
    {
        foreach (Job j in list)
        {
            if (id == null || j.id == id)
            {
                j.suspended = suspended;
            }
        }
    }
}
