// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform, a parent chain of local
// positions, rotations and scales with Unity's world maths.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        [SerializeField]
        private Vector3 _localPosition;
        [SerializeField]
        private Quaternion _localRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Relinks the object; used while a scene is built, so it sends no messages.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
            // Unlike Unity, which also adjusts localScale so that the world scale stays about the
            // same, this stub keeps only world position and rotation; localScale is left as it
            // was. Unity also sends parent-change messages, which this stub does not.
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public Transform FindChild(string name)
        {
            // This stub matches only a direct child by its exact name. Unity's Find, which
            // FindChild stands for, also accepts a slash-separated path down through several
            // levels.
            return _children.FirstOrDefault(child => child.name == name);
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _children.ToArray())
                foreach (Transform t in child.SelfAndDescendants())
                    yield return t;
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + TransformVector(point);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            return rotation * Vector3.Scale(lossyScale, vector);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1E-10f)
                rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }

    /// <summary>
    /// In this stub RectTransform adds nothing to Transform; Unity's RectTransform also carries
    /// anchors, pivot, size and related layout members.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
