using System;
using System.Collections.Generic;
using UnityEngine;

// The frame scheduler of the whole game: one static Puppet per ActiveState, kept on a hidden
// DontDestroyOnLoad object that is created on first use and stepped by the engine's loop.
// Generic always runs; any other state runs while it is the gameState (Pause, PlayAlternative,
// InterfaceAlternative... suspend the layer they replace). playState is the play layer that
// GameMaster.resume() gives back to gameState after a pause (Play, or PlayAlternative in a hit-stop).
public static class PuppetMaster
{
    public static ActiveState gameState = ActiveState.Interface;
    public static ActiveState playState = ActiveState.Play;

    private static GameObject holder;
    private static Dictionary<ActiveState, Puppet> puppets = new Dictionary<ActiveState, Puppet>();

    private static int stateFrame = -1;
    private static ActiveState frameState;

    // The gameState is read once a frame, so that a state set during a frame (a goat freezing the play at the
    // finish, a pause) holds every puppet alike from the next frame on.
    internal static bool runs(ActiveState s)
    {
        if (stateFrame != Time.frameCount)
        {
            stateFrame = Time.frameCount;
            frameState = gameState;
        }
        return s == ActiveState.Generic || s == frameState;
    }

    public static Puppet getStaticPuppet(ActiveState s)
    {
        if (holder == null)
        {
            holder = new GameObject("PuppetMaster");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            puppets.Clear();
        }
        Puppet pup;
        if (!puppets.TryGetValue(s, out pup) || pup == null)
        {
            pup = holder.AddComponent<Puppet>();
            pup.activeState = s;
            pup.stepsAsleep = s == ActiveState.Generic;
            puppets[s] = pup;
        }
        return pup;
    }

    public static void CleanMode(ActiveState s)
    {
        getStaticPuppet(s).clean();
    }

    public static void SetUpdate(Action f, string id)
    {
        getStaticPuppet(ActiveState.Generic).SetUpdate(f, id);
    }

    public static void SetUpdate(Action f, string id, ActiveState s, int order, bool onUpdate)
    {
        getStaticPuppet(s).SetUpdate(f, id, order, onUpdate);
    }

    public static void WaitToDo(Action f)
    {
        getStaticPuppet(ActiveState.Generic).WaitToDo(f);
    }

    public static void WaitToDo(Action f, int frames)
    {
        getStaticPuppet(ActiveState.Generic).WaitToDo(f, frames);
    }

    public static void WaitToDo(Action f, int frames, string id)
    {
        getStaticPuppet(ActiveState.Generic).WaitToDo(f, frames, id);
    }

    public static void WaitToDo(Action f, int frames, ActiveState s, int order = 0, bool onUpdate = true)
    {
        getStaticPuppet(s).WaitToDo(f, frames, null, order, onUpdate);
    }

    public static void WaitToDo(Action f, int frames, string id, ActiveState s, int order, bool onUpdate)
    {
        getStaticPuppet(s).WaitToDo(f, frames, id, order, onUpdate);
    }
}
