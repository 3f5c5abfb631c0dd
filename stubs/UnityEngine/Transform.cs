// Stand-in for UnityEngine.Transform (Unity engine): hierarchy, find by path, sibling order, positions through the parents' positions and scales.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Links each object to its parent and ordered children, with parentless objects kept in the
    /// host's root list. On placeholder layouts it makes the children that GetChild or Find ask
    /// for, where Unity would throw or give null.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localEuler;
        Quaternion localRot = Quaternion.identity;
        Vector3 scale = Vector3.one;

        internal Transform() { }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null) t = t.parentT;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (destroyed || ReferenceEquals(parent, parentT)) return;
            for (Transform t = parent; t != null; t = t.parentT)
            {
                if (t == this) { Debug.LogError("Cannot make a transform the parent of itself or of its parents."); return; }
            }
            Vector3 worldPos = position;
            Vector3 worldEuler = eulerAngles;
            GameObject.ChangeActivity(go, () =>
            {
                if (parentT != null) parentT.children.Remove(this);
                else EngineHost.roots.Remove(go);
                parentT = parent;
                if (parent != null) parent.children.Add(this);
                else if (!go.asset) EngineHost.roots.Add(go);
                if (parent != null && parent.go.asset != go.asset) go.asset = parent.go.asset;
            });
            if (worldPositionStays)
            {
                position = worldPos;
                eulerAngles = worldEuler;
            }
        }

        public Transform GetChild(int index)
        {
            // On a placeholder layout, an index past the end makes the missing children, named by
            // their index, instead of throwing as Unity does.
            if (index >= children.Count && index >= 0 && go.layout)
            {
                while (children.Count <= index) go.LayoutChild("Child" + children.Count, go.wireDepth);
            }
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        // The child at a path "a/b/c" below this one, active or not; null if there is none.
        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (!c.destroyed && c.go.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // On a placeholder layout the missing children of the path are made; elsewhere a missing one gives null.
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform found = FindExisting(name);
            if (found != null || !go.layout) return found;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindExisting(part);
                if (next == null)
                {
                    if (!t.go.layout) return null;
                    next = t.go.LayoutChild(part, t.go.wireDepth).transform;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        List<Transform> Siblings()
        {
            if (parentT != null) return parentT.children;
            List<Transform> list = new List<Transform>();
            foreach (GameObject g in EngineHost.roots) list.Add(g.transform);
            return list;
        }

        public int GetSiblingIndex() { return Siblings().IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentT == null)
            {
                if (go.asset) return;
                EngineHost.roots.Remove(go);
                EngineHost.roots.Insert(Math.Max(0, Math.Min(index, EngineHost.roots.Count)), go);
                return;
            }
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // ---- placement: plain values; world = the parents' scales and positions applied in turn (no rotation) ----

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localEuler; }
            set { localEuler = value; localRot = Quaternion.Euler(value); }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; localEuler = value.eulerAngles; }
        }

        public Vector3 eulerAngles
        {
            // World angles are the parents' Euler angles summed, unlike Unity, which composes the
            // rotations.
            get { return parentT == null ? localEuler : parentT.eulerAngles + localEuler; }
            set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 localScale { get { return scale; } set { scale = value; } }

        /// <summary>
        /// This is private here, unlike Unity, where lossyScale is public to read.
        /// </summary>
        Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentT == null ? Vector3.one : parentT.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 s = lossyScale;
            return this.position + new Vector3(s.x * position.x, s.y * position.y, s.z * position.z);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 d = position - this.position, s = lossyScale;
            return new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
        }

        /// <summary>
        /// Adds the angles to the local Euler angles one by one, unlike Unity, which composes the
        /// rotation about the object's own axes.
        /// </summary>
        public void Rotate(Vector3 eulerAngles) { localEulerAngles = localEuler + eulerAngles; }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        /// <summary>
        /// Adds straight to the local position, unlike Unity, which moves along the object's own
        /// rotated axes in world units.
        /// </summary>
        public void Translate(Vector3 translation) { localPos = localPos + translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        internal virtual void CopyPlacement(Transform src)
        {
            localPos = src.localPos;
            localEuler = src.localEuler;
            localRot = src.localRot;
            scale = src.scale;
        }
    }
}
