// Stands in for Unity's engine: Transform and RectTransform, a hierarchy of local poses.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local = Vector3.zero, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal Transform parent { get; private set; }
        internal Transform root { get { return parent == null ? this : parent.root; } }

        internal void CopyFrom(Transform t)
        {
            local = t.local;
            scale = t.scale;
            localRot = t.localRot;
            parent = t.parent;
            if (parent != null)
                parent.children[parent.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (var c in children)
                c.parent = this;
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 position
        {
            get { return parent == null ? local : parent.TransformPoint(local); }
            set { local = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRot : parent.rotation * localRot; }
            set { localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parent == null ? scale : Vector3.Scale(parent.lossyScale, scale); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            Engine.Change(gameObject, () => Reparent(newParent));
            // Only position and rotation are kept. localScale is left as it was, whereas Unity
            // also adjusts it to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        internal void Reparent(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.children.Add(this);
        }

        public Transform Find(string n)
        {
            // Matches only a direct child's exact name, while Unity also accepts paths with
            // slashes.
            return children.FirstOrDefault(c => c.gameObject.name == n);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetAsLastSibling()
        {
            if (parent == null)
                return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    /// <summary>A UI transform whose position is in screen pixels.</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// Settable here, while Unity's rect is read-only and derived from anchors and size.
        /// </summary>
        public Rect rect { get; set; }

        /// <summary>Bottom left, top left, top right, bottom right, around the position.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var s = lossyScale;
            // Rotation is not applied to the corners here, unlike Unity.
            var min = position + new Vector3(rect.x * s.x, rect.y * s.y, 0);
            var max = min + new Vector3(rect.width * s.x, rect.height * s.y, 0);
            fourCornersArray[0] = min;
            fourCornersArray[1] = new Vector3(min.x, max.y, 0);
            fourCornersArray[2] = max;
            fourCornersArray[3] = new Vector3(max.x, min.y, 0);
        }
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
