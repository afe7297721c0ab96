// Stand-in for HOTween (Holoville): the parameters of tweens and sequences, eases, callbacks.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
    public enum UpdateType { Update, LateUpdate, FixedUpdate }

    /// <summary>
    /// HOTween's LoopType also offers Yoyo and other modes, but this stub has only Restart, so
    /// every loop starts again from the beginning.
    /// </summary>
    public enum LoopType { Restart }

    // EaseIn/EaseOut: two plain (quadratic) eases that Shaker.cs and ShakerPuppet.cs name.
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseOutBounce, EaseOutExpo, EaseOutElastic, EaseInCirc,
        EaseIn, EaseOut
    }

    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    public class TweenEvent
    {
        public object[] parms { get; private set; }
        internal TweenEvent(object[] parms) { this.parms = parms; }
    }

    // One callback as given to OnComplete/OnUpdate, with or without parameters.
    internal class TweenCall
    {
        TweenDelegate.TweenCallback plain;
        TweenDelegate.TweenCallbackWParms withParms;
        object[] parms;

        internal TweenCall(TweenDelegate.TweenCallback plain) { this.plain = plain; }
        internal TweenCall(TweenDelegate.TweenCallbackWParms withParms, object[] parms) { this.withParms = withParms; this.parms = parms; }

        internal void fire()
        {
            if (plain != null) plain();
            if (withParms != null) withParms(new TweenEvent(parms));
        }
    }

    internal class PropSpec
    {
        internal string name;
        internal object endVal;
        internal bool relative;
    }

    public class TweenParms
    {
        internal List<PropSpec> props = new List<PropSpec>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float overshoot = 1.70158f;
        internal float delay;
        internal int loops = 1;
        internal TweenCall onComplete, onUpdate;

        public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }

        public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
        {
            props.Add(new PropSpec { name = p_propName, endVal = p_endVal, relative = p_isRelative });
            return this;
        }

        public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
        public TweenParms Ease(EaseType p_easeType, float p_overshoot) { ease = p_easeType; overshoot = p_overshoot; return this; }
        public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
        public TweenParms Loops(int p_loops) { loops = p_loops; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = new TweenCall(p_function); return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = new TweenCall(p_function); return this; }
    }

    public class SequenceParms
    {
        internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
        internal int loops = 1;
        internal TweenCall onComplete;

        public SequenceParms UpdateType(UpdateType p_updateType) { updateType = p_updateType; return this; }
        public SequenceParms Loops(int p_loops) { loops = p_loops; return this; }
        /// <summary>
        /// The loop type is ignored here, so loops always restart, unlike HOTween, which plays each
        /// loop in the mode given.
        /// </summary>
        public SequenceParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; return this; }
        public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = new TweenCall(p_function); return this; }
    }

    // The callbacks that take a TweenEvent are extension methods, so that a parameterless
    // `OnComplete(delegate { ... })` binds to the TweenCallback instance method without ambiguity.
    public static class TweenParmsCallbacks
    {
        public static TweenParms OnComplete(this TweenParms p, TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
        {
            p.onComplete = new TweenCall(p_function, p_funcParms);
            return p;
        }

        public static TweenParms OnUpdate(this TweenParms p, TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
        {
            p.onUpdate = new TweenCall(p_function, p_funcParms);
            return p;
        }

        public static SequenceParms OnComplete(this SequenceParms p, TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
        {
            p.onComplete = new TweenCall(p_function, p_funcParms);
            return p;
        }
    }

    internal static class Easing
    {
        const float PI = (float)Math.PI;

        internal static float apply(EaseType type, float t, float s)
        {
            switch (type)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInSine: return 1f - (float)Math.Cos(t * PI / 2f);
                case EaseType.EaseOutSine: return (float)Math.Sin(t * PI / 2f);
                case EaseType.EaseInOutSine: return (1f - (float)Math.Cos(t * PI)) / 2f;
                case EaseType.EaseIn:
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOut:
                case EaseType.EaseOutQuad: return 1f - (1f - t) * (1f - t);
                case EaseType.EaseInOutQuad: return t < .5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1f - (float)Math.Pow(1f - t, 3);
                case EaseType.EaseInQuart: return t * t * t * t;
                case EaseType.EaseOutQuart: return 1f - (float)Math.Pow(1f - t, 4);
                case EaseType.EaseInOutQuart: return t < .5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(1f - t, 4);
                case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
                case EaseType.EaseInOutBack:
                    {
                        float k = s * 1.525f;
                        if (t < .5f) { float u = 2f * t; return u * u * ((k + 1f) * u - k) / 2f; }
                        float v = 2f * t - 2f;
                        return (v * v * ((k + 1f) * v + k) + 2f) / 2f;
                    }
                case EaseType.EaseOutBounce: return bounceOut(t);
                case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * Math.PI) / 0.3f)) + 1f;
                case EaseType.EaseInCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            }
            return t;
        }

        static float bounceOut(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + .75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + .9375f; }
            t -= 2.625f / d;
            return n * t * t + .984375f;
        }
    }
}

namespace Holoville.HOTween.Plugins.Core
{
    // Base of the plug-ins that tween a single part of a value.
    public abstract class ABSTweenPlugin
    {
        internal float endVal;
        internal ABSTweenPlugin(float endVal) { this.endVal = endVal; }
    }
}

namespace Holoville.HOTween.Plugins
{
    // Tweens one axis of a Vector3 field or property, leaving the other two as they are.
    public abstract class PlugVector3Axis : Holoville.HOTween.Plugins.Core.ABSTweenPlugin
    {
        internal int axis;
        internal PlugVector3Axis(float endVal, int axis) : base(endVal) { this.axis = axis; }
    }
}

namespace Holoville.HOTween
{
    // In this namespace (not .Plugins) so that Shaker.cs and ShakerPuppet.cs compile as they are.
    public class PlugVector3X : Holoville.HOTween.Plugins.PlugVector3Axis
    {
        public PlugVector3X(float p_endVal) : base(p_endVal, 0) { }
    }

    public class PlugVector3Y : Holoville.HOTween.Plugins.PlugVector3Axis
    {
        public PlugVector3Y(float p_endVal) : base(p_endVal, 1) { }
    }
}
