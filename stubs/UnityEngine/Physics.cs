// Stand-in for Unity's engine (UnityEngine): the least physics that lets a race play out.
// Rigidbodies are integrated each fixed step (forces, torque, drag, gravity); box colliders are
// axis-aligned boxes at their objects; a body comes to rest on top of the static boxes it falls
// onto, and there is no other collision response. Rays hit boxes whose inside they start outside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        private float _mass = 1f;
        [SerializeField]
        private float _drag;
        [SerializeField]
        private float _angularDrag = 0.05f;

        internal Vector3 force;
        internal Vector3 torque;

        public float mass { get { return _mass; } set { _mass = value; } }
        public float drag { get { return _drag; } set { _drag = value; } }
        public float angularDrag { get { return _angularDrag; } set { _angularDrag = value; } }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        /// <summary>
        /// Stored only, since the simulation here never reads it, while Unity works it out from the
        /// colliders unless it is set.
        /// </summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        public void AddTorque(Vector3 torque)
        {
            this.torque += torque;
        }

        /// <summary>
        /// The moment of inertia about the vertical axis of the body's box, used for every axis.
        /// </summary>
        internal float Inertia
        {
            get
            {
                BoxCollider box = GetComponent<BoxCollider>();
                Vector3 size = box != null ? box.size : Vector3.one;
                return Math.Max(1E-3f, _mass * (size.x * size.x + size.z * size.z) / 12f);
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool _isTrigger;

        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }

        internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal bool Live
        {
            get { return !destroyed && gameObject.activeInHierarchy; }
        }

        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _center;
        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 size { get { return _size; } set { _size = value; } }

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 middle = transform.TransformPoint(_center);
            Vector3 scale = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(_size.x * scale.x), Math.Abs(_size.y * scale.y), Math.Abs(_size.z * scale.z)) * 0.5f;
            min = middle - half;
            max = middle + half;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed and private here; Unity exposes a settable Physics.gravity with this value as
        /// default.
        /// </summary>
        private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        /// <summary>
        /// A constant here, while Unity's Physics.queriesHitTriggers is a settable property with
        /// true as default.
        /// </summary>
        private const bool queriesHitTriggers = true;

        private static readonly HashSet<KeyValuePair<Collider, Collider>> _touching = new HashSet<KeyValuePair<Collider, Collider>>();

        private static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToList();
        }

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = Colliders();
            List<Collider> statics = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                Vector3 velocity = body.velocity;
                velocity += gravity * dt;
                velocity += body.force / body.mass * dt;
                velocity *= Math.Max(0f, 1f - body.drag * dt);
                Vector3 angular = body.angularVelocity + body.torque / body.Inertia * dt;
                angular *= Math.Max(0f, 1f - body.angularDrag * dt);
                body.force = Vector3.zero;
                body.torque = Vector3.zero;

                BoxCollider box = body.GetComponent<BoxCollider>();
                float bottomBefore = 0f;
                if (box != null)
                {
                    Vector3 min, max;
                    box.GetBox(out min, out max);
                    bottomBefore = min.y;
                }
                body.position += velocity * dt;
                if (angular.sqrMagnitude > 0f)
                    body.rotation = Quaternion.AngleAxis(angular.magnitude * dt * Mathf.Rad2Deg, angular) * body.rotation;
                if (box != null && box.Live)
                    velocity = Rest(body, box, bottomBefore, statics, velocity);
                body.velocity = velocity;
                body.angularVelocity = angular;
            }
            Triggers(Colliders());
        }

        /// <summary>
        /// Puts a body that has gone down through the top of a static box back on top of it.
        /// </summary>
        private static Vector3 Rest(Rigidbody body, BoxCollider box, float bottomBefore, List<Collider> statics, Vector3 velocity)
        {
            Vector3 min, max;
            box.GetBox(out min, out max);
            foreach (Collider ground in statics)
            {
                Vector3 gMin, gMax;
                ground.GetBox(out gMin, out gMax);
                bool over = min.x < gMax.x && max.x > gMin.x && min.z < gMax.z && max.z > gMin.z;
                if (over && bottomBefore >= gMax.y - 1E-3f && min.y < gMax.y)
                {
                    body.position += new Vector3(0f, gMax.y - min.y, 0f);
                    if (velocity.y < 0f)
                        velocity.y = 0f;
                    break;
                }
            }
            return velocity;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin, aMax, bMin, bMax;
            a.GetBox(out aMin, out aMax);
            b.GetBox(out bMin, out bMax);
            return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both objects when a trigger box and a body's box begin to overlap.
        /// </summary>
        private static void Triggers(List<Collider> colliders)
        {
            List<Collider> bodies = colliders.Where(c => c.attachedRigidbody != null).ToList();
            // A pair that stops overlapping is just dropped, with no OnTriggerExit, and no
            // OnTriggerStay is ever sent; Unity sends both.
            _touching.RemoveWhere(pair => !pair.Key.Live || !pair.Value.Live || !Overlap(pair.Key, pair.Value));
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider body in bodies)
                {
                    if (trigger == body || !trigger.Live || !body.Live || !Overlap(trigger, body))
                        continue;
                    if (!_touching.Add(new KeyValuePair<Collider, Collider>(trigger, body)))
                        continue;
                    // Disabled scripts get nothing here, whereas Unity sends trigger messages to
                    // disabled MonoBehaviours too.
                    foreach (MonoBehaviour mb in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabled && mb.gameObject.activeInHierarchy)
                            PlayerLoop.Send(mb, "OnTriggerEnter", body);
                    foreach (MonoBehaviour mb in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabled && mb.gameObject.activeInHierarchy)
                            PlayerLoop.Send(mb, "OnTriggerEnter", trigger);
                }
            }
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).Any();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction)
                .OrderBy(hit => hit.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, direction.normalized, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        private static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider collider in Colliders())
            {
                if ((collider.isTrigger && !triggers) || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                Vector3 min, max;
                collider.GetBox(out min, out max);
                float distance;
                Vector3 normal;
                if (Slab(origin, direction, min, max, out distance, out normal) && distance <= maxDistance)
                    yield return new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = collider };
            }
        }

        /// <summary>
        /// The distance along the ray to where it enters the box, and the face it enters by; a ray
        /// that starts inside the box does not hit it.
        /// </summary>
        private static bool Slab(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    axis = i;
                    side = d[i] > 0f ? -1f : 1f;
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
            return axis >= 0 && enter >= 0f && enter <= exit;
        }
    }
}
