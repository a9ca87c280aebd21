// Stand-in for the game engine's Transform and RectTransform (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        /// <summary>
        /// Only the localPosition, localRotation and localScale setters, and the setters that route
        /// through them, set this flag. Unity sets it on any change that alters the transform's
        /// matrix, including a change to a parent.
        /// </summary>
        public bool hasChanged;

        internal void CopyFrom(Transform o)
        {
            lp = o.lp; lr = o.lr; ls = o.ls; parentT = o.parentT; children = o.children;
            foreach (var c in children) c.parentT = this;
            if (parentT != null) parentT.children[parentT.children.IndexOf(o)] = this;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => Host.SetParent(this, p, worldPositionStays);
        internal void RawSetParent(Transform p, int index = -1)
        {
            if (parentT != null) parentT.children.Remove(this);
            else go.sceneData?.roots.Remove(go);
            parentT = p;
            if (p != null)
            {
                if (index < 0) p.children.Add(this); else p.children.Insert(Math.Min(index, p.children.Count), this);
                if (p.go.isAsset) Host.ToAsset(go); else if (!go.isAsset) Host.MoveToScene(go, p.go.sceneData);
            }
            else if (go.sceneData != null) go.sceneData.roots.Add(go);
        }
        List<Transform> Siblings => parentT != null ? parentT.children : go.sceneData?.RootTransforms();
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this); }
            else if (go.sceneData != null) { var r = go.sceneData.roots; r.Remove(go); r.Insert(Math.Max(0, Math.Min(index, r.Count)), go); }
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
        public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return parentT == null ? v : parentT.TransformPoint(v); }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var v = parentT == null ? w : parentT.InverseTransformPoint(w);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - position;
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v + position);

        public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
        public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 v) => Translate(v, Space.Self);
        public void Translate(Vector3 v, Space relativeTo) => position += relativeTo == Space.Self ? rotation * v : v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        { if (relativeTo == Space.Self) localRotation = lr * Quaternion.Euler(euler); else rotation = Quaternion.Euler(euler) * rotation; }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Unlike Unity, where anchoredPosition is measured from the anchor reference point, this
        /// stub simply reads and writes localPosition, as if the anchors and pivot always coincide.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => localPosition = new Vector3(value.x, value.y, lp.z); }
        public Vector3 anchoredPosition3D { get => lp; set => localPosition = value; }
        /// <summary>
        /// Anchors play no part in these offsets: they are derived from anchoredPosition, sizeDelta
        /// and pivot alone. For example, with pivot (0.5, 0.5) and sizeDelta (100, 100) at the
        /// origin, offsetMin is (-50, -50).
        /// </summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        /// <summary>
        /// Unlike Unity, where anchors that are spread apart add to the rect's size, this stub
        /// takes the size straight from sizeDelta. SetSizeWithCurrentAnchors likewise writes
        /// sizeDelta directly.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        { if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y); else sizeDelta = new Vector2(sizeDelta.x, size); }
        /// <summary>
        /// Nothing is recalculated, since this stub keeps no layout state to refresh.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
