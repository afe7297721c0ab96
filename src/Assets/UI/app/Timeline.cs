using System;
using UnityEngine;

// A frame timeline: plays from a frame to its length, signalling the named events on its caller at
// their frames, then "finished" and "timelineStop". It plays from 0 when its page is shown.
public class Timeline : MonoBehaviour
{
    public int length = 60;
    public string[] eventNames = new string[0];
    public int[] eventFrames = new int[0];
    public bool playOnShow = true;
    [NonSerialized]
    public Caller caller = new Caller();
    [NonSerialized]
    private int frame = -1;
    [NonSerialized]
    private bool playing;

    void onShow(bool instant)
    {
        if (playOnShow)
        {
            Play(0);
        }
    }

    public void Play()
    {
        playing = true;
    }

    public void Play(int from)
    {
        frame = from - 1;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        frame++;
        for (int i = 0; i < eventFrames.Length && i < eventNames.Length; i++)
        {
            if (eventFrames[i] == frame)
            {
                caller.Call(eventNames[i]);
            }
        }
        if (playing && frame >= length)
        {
            playing = false;
            caller.Call("finished");
            caller.Call("timelineStop");
        }
    }
}
