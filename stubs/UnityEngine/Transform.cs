// Stand-in for the Unity engine (not Unity's code): the transform hierarchy with position,
// rotation and scale; a RectTransform is a transform with a size and anchors.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public enum Space { World, Self }

    public class Transform : Component {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (newParent == parentTransform) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.activationChanged(gameObject, !wasActive);
        }

        static float div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 lossyScale {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }
        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
        }

        public void Translate(float x, float y, float z, Space relativeTo) {
            Vector3 d = new Vector3(x, y, z);
            position += relativeTo == Space.World ? d : rotation * d;
        }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public bool IsChildOf(Transform other) {
            for (Transform t = this; t != null; t = t.parentTransform) if (t == other) return true;
            return false;
        }

        /// <summary>
        /// Only direct children whose name matches exactly are searched here, whereas Unity's
        /// Transform.Find also takes a path such as "a/b" and walks down through it.
        /// </summary>
        public Transform Find(string childName) {
            foreach (Transform t in children) if (t.name == childName) return t;
            return null;
        }

        internal IEnumerable<Transform> selfAndDescendants() {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform t in c.selfAndDescendants()) yield return t;
        }

        internal virtual void copyFrom(Transform other) {
            parentTransform = other.parentTransform;
            children = other.children;
            localPosition = other.localPosition; localRotation = other.localRotation; localScale = other.localScale;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            foreach (Transform c in children) c.parentTransform = this;
        }
    }

    // A transform with a size: anchoredPosition is the local position, the rect is centred on the
    // pivot, and the anchors are kept as plain values.
    public class RectTransform : Transform {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// The size is always sizeDelta, whatever the anchors and the parent; in Unity, a rect
        /// whose anchors are apart also stretches with its parent's rect.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
        public Vector2 offsetMin {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 max = offsetMax; setEdges(value, max); }
        }
        public Vector2 offsetMax {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 min = offsetMin; setEdges(min, value); }
        }
        void setEdges(Vector2 min, Vector2 max) {
            sizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
        }

        // Corners in world space: bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] corners) {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        internal override void copyFrom(Transform other) {
            base.copyFrom(other);
            if (other is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
        }
    }
}
