// Stand-in for HOTween (Holoville): creates tweens, steps them with the engine's loop, sets the named fields and properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        static List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static Holoville.HOTween.Core.TweenStepper stepper;

        // The tweener plays at once (after its delay).
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener t = new Tweener(p_target, p_duration, p_parms);
            add(t);
            return t;
        }

        // A new stepper means a new world (the old one was destroyed with every object): old tweens go.
        internal static void add(ABSTweenComponent t)
        {
            if (stepper == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                stepper = go.AddComponent<Holoville.HOTween.Core.TweenStepper>();
            }
            tweens.Add(t);
        }

        internal static void remove(ABSTweenComponent t) { tweens.Remove(t); }

        // Tweens whose target was destroyed are killed.
        internal static void step(UpdateType type)
        {
            float dt = Time.deltaTime;
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                if (t.updateType != type || t.killed || t.paused || t.completed) continue;
                if (t.targetGone) { t.Kill(); continue; }
                t.update(dt);
            }
        }
    }

    // One tweened field or property of a target.
    internal class TweenProp
    {
        static Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();

        object target;
        PropSpec spec;
        FieldInfo field;
        PropertyInfo property;
        Type type;
        object start, end;
        int axis = -1;
        bool euler;
        Vector3 eulerStart, eulerChange;

        internal static TweenProp make(object target, PropSpec spec)
        {
            if (target == null) return null;
            Type t = target.GetType();
            string key = t.FullName + "." + spec.name;
            MemberInfo m;
            if (!members.TryGetValue(key, out m))
            {
                for (Type s = t; s != null && m == null; s = s.BaseType)
                {
                    BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    m = (MemberInfo)s.GetField(spec.name, f) ?? s.GetProperty(spec.name, f);
                }
                members[key] = m;
            }
            if (m == null)
            {
                Debug.LogWarning("HOTween: " + t.Name + " has no field or property named " + spec.name);
                return null;
            }
            TweenProp p = new TweenProp { target = target, spec = spec };
            p.field = m as FieldInfo;
            p.property = m as PropertyInfo;
            p.type = p.field != null ? p.field.FieldType : p.property.PropertyType;
            return p;
        }

        object get() { return field != null ? field.GetValue(target) : property.GetValue(target, null); }

        void set(object v)
        {
            if (field != null) field.SetValue(target, v);
            else property.SetValue(target, v, null);
        }

        // Takes the start value when the tween starts; relative end values are added to it.
        internal void startup()
        {
            object cur = get();
            Holoville.HOTween.Plugins.PlugVector3Axis plug = spec.endVal as Holoville.HOTween.Plugins.PlugVector3Axis;
            if (plug != null)
            {
                axis = plug.axis;
                float s = ((Vector3)cur)[axis];
                start = s;
                end = spec.relative ? s + plug.endVal : plug.endVal;
                return;
            }
            if (cur is Quaternion && spec.endVal is Vector3)
            {
                euler = true;
                eulerStart = ((Quaternion)cur).eulerAngles;
                Vector3 v = (Vector3)spec.endVal;
                eulerChange = spec.relative ? v : new Vector3(wrap(v.x - eulerStart.x), wrap(v.y - eulerStart.y), wrap(v.z - eulerStart.z));
                return;
            }
            start = cur;
            object ev = spec.endVal;
            if (type == typeof(float)) ev = Convert.ToSingle(ev);
            else if (type == typeof(int)) ev = (int)Math.Round(Convert.ToDouble(ev));
            end = spec.relative ? add(cur, ev) : ev;
        }

        internal void apply(float t)
        {
            if (axis >= 0)
            {
                Vector3 v = (Vector3)get();
                v[axis] = (float)lerp(start, end, t);
                set(v);
            }
            else if (euler) set(Quaternion.Euler(eulerStart + eulerChange * t));
            else set(lerp(start, end, t));
        }

        // The shortest way round.
        static float wrap(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            if (a < -180f) a += 360f;
            return a;
        }

        static float mix(float a, float b, float t) { return a + (b - a) * t; }

        static object lerp(object a, object b, float t)
        {
            if (t == 1f) return b;
            if (a is float) return mix((float)a, (float)b, t);
            if (a is int) return (int)Math.Round(mix((int)a, (int)b, t));
            if (a is Vector2)
            {
                Vector2 u = (Vector2)a, v = (Vector2)b;
                return new Vector2(mix(u.x, v.x, t), mix(u.y, v.y, t));
            }
            if (a is Vector3)
            {
                Vector3 u = (Vector3)a, v = (Vector3)b;
                return new Vector3(mix(u.x, v.x, t), mix(u.y, v.y, t), mix(u.z, v.z, t));
            }
            if (a is Color)
            {
                Color u = (Color)a, v = (Color)b;
                return new Color(mix(u.r, v.r, t), mix(u.g, v.g, t), mix(u.b, v.b, t), mix(u.a, v.a, t));
            }
            if (a is Rect)
            {
                Rect u = (Rect)a, v = (Rect)b;
                return new Rect(mix(u.x, v.x, t), mix(u.y, v.y, t), mix(u.width, v.width, t), mix(u.height, v.height, t));
            }
            if (a is Quaternion && b is Quaternion) return slerp((Quaternion)a, (Quaternion)b, t);
            // Values of any other type, strings among them, stay at their start value and jump to
            // the end value only when the tween reaches it. This differs from HOTween, whose
            // string plugin changes the text a letter at a time over the tween.
            return t >= 1f ? b : a;
        }

        static object add(object a, object b)
        {
            if (a is float) return (float)a + (float)b;
            if (a is int) return (int)a + (int)b;
            if (a is Vector2) return (Vector2)a + (Vector2)b;
            if (a is Vector3) return (Vector3)a + (Vector3)b;
            if (a is Color) return (Color)a + (Color)b;
            if (a is Rect)
            {
                Rect u = (Rect)a, v = (Rect)b;
                return new Rect(u.x + v.x, u.y + v.y, u.width + v.width, u.height + v.height);
            }
            return b;
        }

        // Along the great circle, also past 0..1 for the eases that overshoot.
        static Quaternion slerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            float ka, kb;
            if (dot > 0.9995f) { ka = 1f - t; kb = t; }
            else
            {
                double th = Math.Acos(dot), s = Math.Sin(th);
                ka = (float)(Math.Sin((1 - t) * th) / s);
                kb = (float)(Math.Sin(t * th) / s);
            }
            Quaternion q = new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n > 0f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : b;
        }
    }
}

namespace Holoville.HOTween.Core
{
    // Hidden component that steps the tweens in the engine's loop, by their update type.
    public class TweenStepper : MonoBehaviour
    {
        void Update() { HOTween.step(UpdateType.Update); }
        void LateUpdate() { HOTween.step(UpdateType.LateUpdate); }
        void FixedUpdate() { HOTween.step(UpdateType.FixedUpdate); }
    }
}
