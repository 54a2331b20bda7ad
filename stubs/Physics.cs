// Stands in for the game engine's physics: bodies that move by their velocities, sphere colliders with
// enter messages, and real ray, sphere-cast and overlap queries. Bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Rigidbody : Component {
        /// <summary>
        /// Nothing here changes velocity, so there is no gravity or drag, whereas Unity applies
        /// gravity to a body by default.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public Vector3 position => transform.position;
    }

    public class Collider : Component {
        public bool isTrigger;

        /// <summary>The body on this object or on its nearest ancestor.</summary>
        public Rigidbody attachedRigidbody {
            get {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        internal virtual float Radius => 0;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;

        internal override float Radius {
            get {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Collision {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<Collider> Active() {
            var list = new List<Collider>();
            foreach (var go in Engine.Objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.Components)
                        if (c is Collider k) list.Add(k);
            return list;
        }

        /// <summary>Moves the bodies, then sends the enter messages of pairs that began to overlap.</summary>
        internal static void Step(float dt) {
            foreach (var go in Engine.Objects.ToArray())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody rb) {
                    var t = go.transform;
                    t.position += rb.velocity * dt;
                    var w = rb.angularVelocity;
                    if (w.sqrMagnitude > 0)
                        t.rotation = Quaternion.AngleAxis(w.magnitude * dt * 180 / (float) Math.PI, w) * t.rotation;
                }
            var cols = Active();
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            var enter = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++) {
                    Collider a = cols[i], b = cols[j];
                    if (bodies[i] == bodies[j]) continue;
                    float r = a.Radius + b.Radius;
                    if ((a.transform.position - b.transform.position).sqrMagnitude >= r * r) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enter.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in enter) {
                bool trigger = a.isTrigger || b.isTrigger;
                Deliver(a, b, trigger);
                Deliver(b, a, trigger);
            }
        }

        static void Deliver(Collider self, Collider other, bool trigger) {
            if (!self.gameObject.activeInHierarchy) return;
            if (trigger) Engine.SendAll(self.gameObject, "OnTriggerEnter", other);
            else Engine.SendAll(self.gameObject, "OnCollisionEnter", new Collision { collider = other });
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Cast(origin, 0, direction, out hit, maxDistance);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Cast(origin, radius, direction, out hit, maxDistance);

        /// <summary>The nearest solid collider along the way; triggers and colliders that hold the start are skipped.</summary>
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance) {
            hit = default;
            var d = direction.normalized;
            float best = maxDistance;
            foreach (var c in Active()) {
                // Triggers are always skipped here, while Unity's casts hit triggers by default,
                // since Physics.queriesHitTriggers starts true.
                if (c.isTrigger) continue;
                float r = c.Radius + radius;
                var oc = c.transform.position - origin;
                if (oc.sqrMagnitude <= r * r) continue;
                float along = Vector3.Dot(oc, d), perp = oc.sqrMagnitude - along * along;
                if (along < 0 || perp > r * r) continue;
                float t = along - (float) Math.Sqrt(r * r - perp);
                if (t > best) continue;
                best = t;
                var center = origin + d * t;
                hit = new RaycastHit { collider = c, distance = t, point = c.transform.position + (center - c.transform.position).normalized * c.Radius };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Active().FindAll(c => (c.transform.position - position).magnitude <= c.Radius + radius).ToArray();
    }
}
