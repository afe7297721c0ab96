// Stand-in for HOTween (Holoville): tweeners and sequences, played by time, with delays, loops and callbacks.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
    public interface IHOTweenComponent { }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal UpdateType updateType = UpdateType.Update;
        internal bool paused, killed, completed, started;
        internal float delay, delayLeft, elapsed;
        internal TweenCall onComplete, onUpdate;
        int lastLoop;
        float lastLocal = -1f;

        public bool autoKillOnComplete { get; set; }
        public int loops { get; set; }
        public abstract float duration { get; }
        public bool isComplete { get { return completed; } }

        // Time within the current loop, delay excluded.
        public float position
        {
            get { return completed ? duration : elapsed - lastLoop * duration; }
            set { delayLeft = 0f; goTo(lastLoop * duration + value); }
        }

        protected ABSTweenComponent() { autoKillOnComplete = true; loops = 1; }

        public void Play() { paused = false; }
        public void Pause() { paused = true; }

        public void Kill()
        {
            killed = true;
            HOTween.remove(this);
        }

        // Shows the values at time w of one loop (0..duration).
        internal abstract void render(float w);
        internal abstract bool targetGone { get; }

        internal float fullDuration { get { return duration * Math.Max(loops, 1); } }

        // Puts the tween at time e since its start (delay excluded); true once every loop is done.
        internal bool goTo(float e)
        {
            elapsed = e;
            float d = duration;
            if (loops >= 0 && e >= d * Math.Max(loops, 1)) { render(d); return true; }
            if (d <= 0f) { render(d); return false; }
            int loop = (int)(e / d);
            if (loop > lastLoop) render(d);
            lastLoop = loop;
            render(e - loop * d);
            return false;
        }

        // Stepped on its own (not inside a sequence).
        internal void update(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            bool done = goTo(elapsed + dt);
            if (onUpdate != null) onUpdate.fire();
            if (done)
            {
                completed = true;
                if (autoKillOnComplete) Kill();
                if (onComplete != null) onComplete.fire();
            }
        }

        // Driven by a sequence: lt is the time since its place in the sequence, delay included.
        internal void seqGoto(float lt)
        {
            float full = delay + fullDuration;
            if (lt > full) lt = full;
            if (lt < delay)
            {
                lastLocal = -1f;
                completed = false;
                return;
            }
            if (lt == lastLocal) return;
            lastLocal = lt;
            goTo(lt - delay);
            if (onUpdate != null) onUpdate.fire();
            if (lt >= full && !completed)
            {
                completed = true;
                if (onComplete != null) onComplete.fire();
            }
            else if (lt < full) completed = false;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        internal object target;
        float _duration;
        EaseType ease;
        float overshoot;
        List<TweenProp> props = new List<TweenProp>();

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target;
            _duration = duration;
            ease = p.ease;
            overshoot = p.overshoot;
            delay = delayLeft = p.delay;
            loops = p.loops;
            onComplete = p.onComplete;
            onUpdate = p.onUpdate;
            foreach (PropSpec spec in p.props)
            {
                TweenProp prop = TweenProp.make(target, spec);
                if (prop != null) props.Add(prop);
            }
        }

        public override float duration { get { return _duration; } }

        internal override bool targetGone
        {
            get { UnityEngine.Object o = target as UnityEngine.Object; return (object)o != null && o == null; }
        }

        internal override void render(float w)
        {
            if (!started)
            {
                started = true;
                foreach (TweenProp prop in props) prop.startup();
            }
            float t = _duration > 0f ? w / _duration : 1f;
            float e = t >= 1f ? 1f : Easing.apply(ease, t, overshoot);
            foreach (TweenProp prop in props) prop.apply(e);
        }
    }

    public class Sequence : ABSTweenComponent
    {
        class Item
        {
            internal float start;
            internal ABSTweenComponent tween;
        }

        List<Item> items = new List<Item>();
        float _duration;

        public Sequence() : this(new SequenceParms()) { }

        // A sequence waits for Play().
        public Sequence(SequenceParms p_parms)
        {
            updateType = p_parms.updateType;
            loops = p_parms.loops;
            onComplete = p_parms.onComplete;
            paused = true;
            HOTween.add(this);
        }

        public override float duration { get { return _duration; } }

        public float Append(IHOTweenComponent p_twMember) { return Insert(_duration, p_twMember); }

        public float Insert(float p_time, IHOTweenComponent p_twMember)
        {
            ABSTweenComponent tw = (ABSTweenComponent)p_twMember;
            HOTween.remove(tw);
            if (tw.loops < 0) tw.loops = 1;
            int i = items.Count;
            while (i > 0 && items[i - 1].start > p_time) i--;
            items.Insert(i, new Item { start = p_time, tween = tw });
            _duration = Math.Max(_duration, p_time + tw.delay + tw.fullDuration);
            return _duration;
        }

        internal override bool targetGone
        {
            get
            {
                foreach (Item it in items)
                    if (it.tween.targetGone) return true;
                return false;
            }
        }

        // Members are put in order of their start, so each one starts from what the one before it left.
        internal override void render(float w)
        {
            started = true;
            foreach (Item it in items.ToArray())
                if (!it.tween.killed) it.tween.seqGoto(w - it.start);
        }
    }
}
