// Stand-in for ClockStone's Audio Toolkit (sound): no sound is made; it keeps the current music, play times and the volumes set.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    // No audio files are shipped: every clip is given this length, in seconds.
    const float clipLength = 120f;

    static GameObject root;
    static Dictionary<string, AudioObject> objects = new Dictionary<string, AudioObject>();
    static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    static float globalVolume = 1f;
    static AudioObject music;

    // One audio object an id, kept under a hidden object that outlives level loads.
    static AudioObject audioObject(string audioID, string category)
    {
        if (root == null)
        {
            root = new GameObject("AudioController");
            Object.DontDestroyOnLoad(root);
            objects.Clear();
            music = null;
        }
        AudioObject a;
        if (!objects.TryGetValue(audioID, out a) || a == null)
        {
            GameObject g = new GameObject("AudioObject " + audioID);
            g.transform.parent = root.transform;
            a = g.AddComponent<AudioObject>();
            AudioClip clip = new AudioClip();
            clip.name = audioID;
            clip.length = clipLength;
            a.audio.clip = clip;
            objects[audioID] = a;
        }
        a.category = category;
        return a;
    }

    public static AudioObject Play(string audioID)
    {
        AudioObject a = audioObject(audioID, "SFX");
        a.Play(0);
        return a;
    }

    public static bool Stop(string audioID)
    {
        AudioObject a;
        if (!objects.TryGetValue(audioID, out a) || a == null || !a.playing) return false;
        a.stop();
        return true;
    }

    public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0)
    {
        AudioObject a = audioObject(audioID, "Music");
        if (music != null && music != a) music.stop();
        music = a;
        a.audio.loop = true;
        a.audio.volume = volume;
        a.Play(delay);
        a.audio.time = startTime;
        return a;
    }

    public static AudioObject GetCurrentMusic() { return music; }

    public static bool StopMusic()
    {
        if (music == null) return false;
        music.stop();
        music = null;
        return true;
    }

    /// <summary>
    /// fadeOut is ignored here: the music pauses at once, where Audio Toolkit fades it out first.
    /// </summary>
    public static bool PauseMusic(float fadeOut = 0)
    {
        if (music == null || !music.playing) return false;
        music.paused = true;
        return true;
    }

    /// <summary>
    /// fadeOut is ignored here too; matching sounds pause at once.
    /// </summary>
    public static void PauseCategory(string categoryName, float fadeOut = 0)
    {
        foreach (AudioObject a in objects.Values)
            if (a != null && a.category == categoryName && a.playing) a.paused = true;
    }

    /// <summary>
    /// fadeIn is ignored likewise.
    /// </summary>
    public static void UnpauseCategory(string categoryName, float fadeIn = 0)
    {
        foreach (AudioObject a in objects.Values)
            if (a != null && a.category == categoryName) a.paused = false;
    }

    /// <summary>
    /// Only stored for GetCategoryVolume; no sound's volume changes, unlike Audio Toolkit, which
    /// applies it to the category's sounds.
    /// </summary>
    public static void SetCategoryVolume(string name, float volume) { categoryVolumes[name] = volume; }

    public static float GetCategoryVolume(string name)
    {
        float v;
        return categoryVolumes.TryGetValue(name, out v) ? v : 1f;
    }

    /// <summary>
    /// Stored and never read here, so no sound changes volume.
    /// </summary>
    public static void SetGlobalVolume(float volume) { globalVolume = volume; }
}

// One playing sound: its AudioSource's time advances with the frames while it plays.
[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour
{
    internal string category;
    internal bool playing, paused;
    float delayLeft;

    public float pitch { get { return audio.pitch; } set { audio.pitch = value; } }

    // A paused sound goes on from where it was; else it starts again.
    public void Play(float delay = 0)
    {
        delayLeft = delay;
        if (playing && paused)
        {
            paused = false;
            return;
        }
        playing = true;
        paused = false;
        audio.time = 0;
    }

    internal void stop()
    {
        playing = paused = false;
        audio.time = 0;
    }

    void Update()
    {
        if (!playing || paused) return;
        if (delayLeft > 0)
        {
            delayLeft -= Time.deltaTime;
            return;
        }
        AudioSource s = audio;
        s.time += Time.deltaTime;
        if (s.clip != null && s.time >= s.clip.length)
        {
            if (s.loop) s.time -= s.clip.length;
            else stop();
        }
    }
}
