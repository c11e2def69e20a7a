// Stand-in for Unity's 2D physics (UnityEngine), plain: gravity, drag and constraints, bodies that
// stop resting on what they would overlap, joints that pin, carry weight and break, sleeping, overlaps.
// No rotation, no springs, no pushing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float mass = 1, drag, gravityScale = 1, angularVelocity;
        public bool simulated = true;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        internal float restTime;
        internal readonly List<Rigidbody2D> supports = new List<Rigidbody2D>();

        public bool IsSleeping() { return restTime >= 0.5f - 0.0001f; }

        public void AddRelativeForce(Vector2 force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            Vector2 f = transform.rotation * (Vector3)force;
            velocity = velocity + f * (Time.fixedDeltaTime / (mass > 0 ? mass : 1));
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts { get; internal set; }
        internal Collider2D collider { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Solid { get { return enabled && !isTrigger && go.activeInHierarchy; } }

        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            int n = 0;
            var body = attachedRigidbody;
            var b = bounds;
            foreach (var other in Physics2D.Colliders())
            {
                if (n >= results.Length) break;
                if (other == this || !other.enabled || (other.isTrigger && !filter.useTriggers)) continue;
                var ob = other.attachedRigidbody;
                if (body != null && ob == body) continue;
                if (b.Overlaps(other.bounds, 0.0001f)) results[n++] = other;
            }
            return n;
        }

        public int OverlapCollider(ContactFilter2D filter, List<Collider2D> results)
        {
            var all = new Collider2D[Physics2D.Colliders().Count];
            int n = OverlapCollider(filter, all);
            results.Clear();
            for (int i = 0; i < n; i++) results.Add(all[i]);
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>The box's world axis-aligned bounds.</summary>
        public override Bounds bounds
        {
            get
            {
                var t = transform;
                var b = new Bounds(t.TransformPoint(offset), Vector3.zero);
                for (int i = 0; i < 4; i++)
                    b.Encapsulate(t.TransformPoint(new Vector3(offset.x + size.x * ((i & 1) - 0.5f), offset.y + size.y * ((i >> 1) - 0.5f))));
                return b;
            }
        }
    }

    public struct JointAngleLimits2D
    {
        public float min, max;
    }

    public class Joint2D : Behaviour
    {
        public float breakForce = float.PositiveInfinity;
        public Rigidbody2D connectedBody;
        public Vector2 reactionForce { get; internal set; }
        /// <summary>
        /// timeStep is ignored in this stub, which returns the force from the last step. Unity
        /// computes the force for the step it is given.
        /// </summary>
        public Vector2 GetReactionForce(float timeStep) { return reactionForce; }
    }

    public class HingeJoint2D : Joint2D
    {
        public JointAngleLimits2D limits;
        public bool useLimits;
    }

    public class SpringJoint2D : Joint2D
    {
        public bool autoConfigureDistance = true;
        public float dampingRatio, frequency;
    }

    public static class Physics2D
    {
        internal const float gravity = -9.81f;
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in Engine.AllObjects())
                if (go.activeInHierarchy) list.AddRange(go.GetComponents<Collider2D>());
            return list;
        }

        static Joint2D Pin(Rigidbody2D rb)
        {
            foreach (var j in rb.GetComponents<Joint2D>())
                if (j.enabled && j.connectedBody == null) return j;
            return null;
        }

        internal static void Step()
        {
            var bodies = new List<Rigidbody2D>();
            foreach (var go in Engine.AllObjects())
                if (go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody2D>());
            foreach (var rb in bodies)
                foreach (var j in rb.GetComponents<Joint2D>())
                    if (j.reactionForce.magnitude > j.breakForce)
                    {
                        Engine.CallAll(j.gameObject, "OnJointBreak2D", j);
                        Object.DestroyImmediate(j);
                    }
            var colliders = Colliders();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            var contacts = new List<KeyValuePair<Tuple<Collider2D, Collider2D>, ContactPoint2D[]>>();
            foreach (var rb in bodies)
            {
                rb.supports.Clear();
                // Kinematic bodies stay put in this stub, while Unity moves a kinematic body by
                // its velocity.
                if (rb.bodyType != RigidbodyType2D.Dynamic || !rb.simulated) continue;
                if (Pin(rb) != null) { rb.velocity = Vector2.zero; rb.restTime += Time.fixedDeltaTime; continue; }
                var v = rb.velocity;
                v.y += gravity * rb.gravityScale * Time.fixedDeltaTime;
                v = v * (1 / (1 + rb.drag * Time.fixedDeltaTime));
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                float dy = v.y * Time.fixedDeltaTime, dx = v.x * Time.fixedDeltaTime;
                var own = colliders.FindAll(c => c.Solid && c.attachedRigidbody == rb);
                var hits = new List<KeyValuePair<Collider2D, Collider2D>>();
                // Here other colliders stop only downward moves, and sideways and upward moves
                // pass through. Unity resolves contacts in every direction.
                if (dy < 0)
                    foreach (var mine in own)
                    {
                        var b = mine.bounds;
                        foreach (var other in colliders)
                        {
                            if (!other.Solid || other.attachedRigidbody == rb) continue;
                            var ob = other.bounds;
                            if (b.min.x >= ob.max.x - 0.0001f || ob.min.x >= b.max.x - 0.0001f) continue;
                            float top = ob.max.y, limit = top - b.min.y;
                            if (top > b.min.y + 0.05f || limit < dy - 0.0001f) continue;
                            if (limit > dy + 0.0001f) { dy = limit; hits.Clear(); }
                            hits.Add(new KeyValuePair<Collider2D, Collider2D>(mine, other));
                        }
                    }
                if (hits.Count > 0) v.y = 0;
                rb.velocity = v;
                var p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
                rb.restTime = Math.Abs(dx) + Math.Abs(dy) < 0.0001f ? rb.restTime + Time.fixedDeltaTime : 0;
                foreach (var hit in hits)
                {
                    var other = hit.Value.attachedRigidbody;
                    if (other != null && !rb.supports.Contains(other)) rb.supports.Add(other);
                    var pair = Tuple.Create(hit.Key, hit.Value);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    Bounds a = hit.Key.bounds, o = hit.Value.bounds;
                    float y = o.max.y;
                    contacts.Add(new KeyValuePair<Tuple<Collider2D, Collider2D>, ContactPoint2D[]>(pair, new[] {
                        new ContactPoint2D { point = new Vector2(Math.Max(a.min.x, o.min.x), y) },
                        new ContactPoint2D { point = new Vector2(Math.Min(a.max.x, o.max.x), y) } }));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var rb in bodies)
            {
                var pin = Pin(rb);
                if (pin != null) pin.reactionForce = new Vector2(0, Carried(rb, bodies));
            }
            // This step sends only OnCollisionEnter2D. Unity also sends OnCollisionStay2D and
            // OnCollisionExit2D.
            foreach (var c in contacts) Send(c.Key.Item1, c.Key.Item2, c.Value);
        }

        static float Carried(Rigidbody2D rb, List<Rigidbody2D> bodies)
        {
            float w = rb.mass * -gravity * rb.gravityScale;
            foreach (var other in bodies)
                if (other.supports.Contains(rb)) w += Carried(other, bodies) / other.supports.Count;
            return w;
        }

        static void Send(Collider2D mine, Collider2D other, ContactPoint2D[] points)
        {
            var toMine = new ContactPoint2D[points.Length];
            var toOther = new ContactPoint2D[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                toMine[i] = new ContactPoint2D { point = points[i].point, collider = other };
                toOther[i] = new ContactPoint2D { point = points[i].point, collider = mine };
            }
            Engine.CallAll(mine.gameObject, "OnCollisionEnter2D", new Collision2D { contacts = toMine, collider = other });
            Engine.CallAll(other.gameObject, "OnCollisionEnter2D", new Collision2D { contacts = toOther, collider = mine });
        }
    }
}
