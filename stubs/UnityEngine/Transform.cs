// Stand-in for the Unity engine: Transform (hierarchy, local and world position/rotation/scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return par == null ? lp : par.TransformPoint(lp); }
            set { lp = par == null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        /// <summary>
        /// Setting forward applies FromToRotation from the world forward axis, so the roll about
        /// the new axis comes from the shortest turn. Unity's forward setter uses
        /// Quaternion.LookRotation, which keeps the up axis toward world up, so the two can differ
        /// in roll. The up and right setters use FromToRotation as Unity does.
        /// </summary>
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.FromToRotation(Vector3.forward, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = lp + lr * Vector3.Scale(ls, p);
            return par == null ? r : par.TransformPoint(r);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null) p = par.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(div(v.x, ls.x), div(v.y, ls.y), div(v.z, ls.z));
        }
        static float div(float a, float b) { return b == 0f ? 0f : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            for (Transform t = p; t != null; t = t.par) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool before = go.activeInHierarchy;
            if (par != null) par.kids.Remove(this);
            par = p;
            if (p != null) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(div(ws.x, ps.x), div(ws.y, ps.y), div(ws.z, ps.z));
            }
            if (p != null && p.go.asset && !go.asset) EngineLoop.makeAsset(go);
            bool after = go.activeInHierarchy;
            if (before != after && !go.asset)
            {
                if (after) EngineLoop.wake(go);
                else EngineLoop.sleep(go);
            }
        }

        public int childCount { get { return kids.Count; } }
        public int GetChildCount() { return kids.Count; }
        public Transform GetChild(int index) { return kids[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(kids).GetEnumerator(); }

        // Finds a child by name, or by a path "a/b" of child names; inactive children too.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform k in t.kids) if (k.go.objName == part && !k.destroyed) { found = k; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform Find(string name) { return FindChild(name); }

        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.par) if (t == p) return true; return false; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) lr = lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            // This aims forward at the point with FromToRotation and takes no world-up vector, so
            // the roll can differ from Unity's LookAt, which keeps the up axis toward Vector3.up.
            // A target at the transform's own position leaves the rotation as it was.
            if (d.sqrMagnitude > 0f) rotation = Quaternion.FromToRotation(Vector3.forward, d);
        }
    }
}
