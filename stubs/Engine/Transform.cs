// Plain stand-in for the engine that lets the scripts run, written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation, scale and place in the hierarchy (world position = parent position + local position).</summary>
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Unity puts localPosition through the parent's rotation and scale as well, so a child
            // of a rotated or scaled parent ends up elsewhere there than in this stub.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true, true);
        public void SetParent(Transform parent, bool worldPositionStays) => SetParent(parent, worldPositionStays, true);

        internal void SetParent(Transform parent, bool worldPositionStays, bool refresh)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
            if (refresh) EngineLoop.Refresh(gameObject);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotation *= q;
            else rotation = q * rotation;
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            Vector3 d = target.position - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(Vector3 position) => this.position + rotation * Vector3.Scale(Scale(), position);

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (position - this.position), s = Scale();
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        Vector3 Scale() => _parent == null ? localScale : Vector3.Scale(_parent.Scale(), localScale);

        internal void Detach()
        {
            _parent?._children.Remove(this);
            _parent = null;
        }
    }
}
