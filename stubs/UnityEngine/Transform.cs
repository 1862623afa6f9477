// Stand-in of the Unity engine, not Unity's code: Transform, the pose of an object in a hierarchy.
// Scale is always one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The local pose is stored; the world pose is the parent's pose with the local one.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3    localPosition;
        public Quaternion localRotation = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.rotation * localPosition + parent.position;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (!worldPositionStays)
                return;
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>Turns the forward axis to the point, with the world's up kept up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction == Vector3.zero)
                return;
            rotation = Quaternion.Euler((float) (-Math.Asin(direction.y / direction.magnitude) * Quaternion.Rad2Deg),
                (float) (Math.Atan2(direction.x, direction.z) * Quaternion.Rad2Deg), 0f);
        }
    }
}
