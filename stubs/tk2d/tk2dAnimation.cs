// Stand-in for 2D Toolkit's sprite animation: clips play by their frames and fps and report their events and their end.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
    public bool triggerEvent;
    public int eventInt;
    public float eventFloat;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30;
    public WrapMode wrapMode = WrapMode.Loop;
}

// A library of clips.
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    internal tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip c in clips)
            if (c != null && c.name == name) return c;
        return null;
    }
}

// Plays one clip at a time, frame by frame; a clip with no frames (as one the library lacks) ends on the next frame.
// A struct, so that a copied component does not share its playing state.
internal struct tk2dClipPlayer
{
    internal tk2dSpriteAnimationClip clip;
    internal float time, fps;
    internal bool playing;
    long lastFrame;
    int startFrame;

    internal void play(tk2dSpriteAnimationClip clip, float startTime)
    {
        this.clip = clip;
        time = startTime;
        fps = clip.fps;
        playing = true;
        lastFrame = (long)(startTime * fps) - 1;
        startFrame = Time.frameCount;
    }

    // Advances by dt; calls onFrame(i) for each frame entered; true when a clip that plays once has ended.
    internal bool step(float dt, tk2dBaseSprite sprite, Action<int> onFrame)
    {
        if (!playing || Time.frameCount == startFrame) return false;
        int n = clip.frames == null ? 0 : clip.frames.Length;
        if (n == 0)
        {
            playing = false;
            return true;
        }
        time += dt;
        long f = fps > 0 ? (long)(time * fps) : lastFrame;
        bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
        if (once && f >= n) f = n - 1;
        for (long i = Math.Max(lastFrame + 1, f - n + 1); i <= f; i++)
        {
            int k = (int)(i % n);
            if (sprite != null && clip.frames[k] != null) sprite.spriteId = clip.frames[k].spriteId;
            if (clip.frames[k] != null && clip.frames[k].triggerEvent) onFrame(k);
        }
        if (f > lastFrame) lastFrame = f;
        if (once && time * fps >= n)
        {
            playing = false;
            return true;
        }
        return false;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation library;
    public int defaultClipId;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
    tk2dClipPlayer player;

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return player.clip; } }
    public float ClipTimeSeconds { get { return player.time; } }
    public float ClipFps { get { return player.fps; } set { player.fps = value; } }

    tk2dSpriteAnimationClip clipNamed(string name)
    {
        tk2dSpriteAnimationClip c = library != null ? library.GetClipByName(name) : null;
        return c ?? new tk2dSpriteAnimationClip { name = name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
    }

    // The clip that is already playing goes on.
    public void Play(string name)
    {
        if (player.playing && player.clip != null && player.clip.name == name) return;
        player.play(clipNamed(name), 0f);
    }

    // The current clip, else the library's default one.
    public void Play()
    {
        if (player.clip != null) Play(player.clip.name);
        else if (library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length) player.play(library.clips[defaultClipId], 0f);
        else player.play(clipNamed(""), 0f);
    }

    public void PlayFrom(string name, float clipStartTime) { player.play(clipNamed(name), clipStartTime); }

    public void Stop() { player.playing = false; }

    void Update()
    {
        tk2dSpriteAnimationClip clip = player.clip;
        bool ended = player.step(Time.deltaTime, Sprite, delegate (int frame)
        {
            if (AnimationEventTriggered != null) AnimationEventTriggered(this, clip, frame);
        });
        if (ended && AnimationCompleted != null) AnimationCompleted(this, clip);
    }
}

// The older animated sprite of 2D Toolkit: a sprite that plays clip clipId of its library anim.
public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public tk2dSpriteAnimation anim;
    public int clipId;
    public AnimationCompleteDelegate animationCompleteDelegate;
    tk2dClipPlayer player;

    public void Play()
    {
        tk2dSpriteAnimationClip c = anim != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null;
        player.play(c ?? new tk2dSpriteAnimationClip { wrapMode = tk2dSpriteAnimationClip.WrapMode.Once }, 0f);
    }

    public void Stop() { player.playing = false; }

    void Update()
    {
        if (player.step(Time.deltaTime, this, delegate (int frame) { }) && animationCompleteDelegate != null)
            animationCompleteDelegate(this, clipId);
    }
}
