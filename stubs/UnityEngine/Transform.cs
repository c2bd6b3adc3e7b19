// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, local and world placement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        internal static Transform Replace(Transform old, Transform with)
        {
            with.go = old.go;
            with.parentValue = old.parentValue;
            with.children.AddRange(old.children);
            foreach (var c in old.children) c.parentValue = with;
            with.localPositionValue = old.localPositionValue;
            with.localRotationValue = old.localRotationValue;
            with.localScaleValue = old.localScaleValue;
            if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = with;
            old.go.components[old.go.components.IndexOf(old)] = with;
            return with;
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index outside 0 to childCount − 1 makes the List throw ArgumentOutOfRangeException
        /// here, while Unity throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this);
            else go.sceneData?.roots.Remove(go);
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
                if (go.sceneData != p.go.sceneData) Engine.MoveToScene(go, p.go.sceneData);
            }
            else
            {
                if (go.sceneData == null) go.sceneData = Engine.ActiveSceneData;
                go.sceneData?.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Changed();
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) Engine.Activate(go);
            else if (wasActive && !isActive) Engine.Deactivate(go);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public int GetSiblingIndex() => parentValue != null ? parentValue.children.IndexOf(this) : go.sceneData?.roots.IndexOf(go) ?? 0;
        public void SetAsLastSibling()
        {
            // A root object stays where it is in this stub, while Unity's SetAsLastSibling also
            // moves a root object to the end of its scene's root order.
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Add(this);
            Engine.Changed();
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            var c = go.GetComponent(type);
            if (c != null) return c;
            foreach (var child in children) { c = child.FindInChildren(type, includeInactive); if (c != null) return c; }
            return null;
        }
        internal IEnumerable<Component> AllInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (var child in children.ToList()) foreach (var c in child.AllInChildren(type, includeInactive)) yield return c;
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
                return parentValue != null ? parentValue.localToWorldMatrix * m : m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentValue != null ? parentValue.localToWorldMatrix.MultiplyPoint3x4(localPositionValue) : localPositionValue;
            set => localPositionValue = parentValue != null ? parentValue.worldToLocalMatrix.MultiplyPoint3x4(value) : value;
        }

        // A mirrored parent (odd number of negative scale axes) mirrors its children's rotations, as its matrix does.
        bool ParentMirrored { get { if (parentValue == null) return false; var s = parentValue.lossyScale; return s.x * s.y * s.z < 0f; } }
        static Quaternion Mirror(Quaternion q) => new Quaternion(q.x, -q.y, -q.z, q.w);

        public Quaternion rotation
        {
            get
            {
                if (parentValue == null) return localRotationValue;
                return parentValue.rotation * (ParentMirrored ? Mirror(localRotationValue) : localRotationValue);
            }
            set
            {
                if (parentValue == null) { localRotationValue = value; return; }
                var local = Quaternion.Inverse(parentValue.rotation) * value;
                localRotationValue = ParentMirrored ? Mirror(local) : local;
            }
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// This multiplies local scales axis by axis and ignores rotations, while Unity takes
        /// lossyScale from the world matrix, so the two differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentValue != null ? Vector3.Scale(parentValue.lossyScale, localScaleValue) : localScaleValue;

        public Vector3 up => rotation * Vector3.up;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This is built from sizeDelta and pivot alone, while Unity's rect also depends on the
        /// anchors and the parent's rect, and matches this only when the anchors meet at one point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
