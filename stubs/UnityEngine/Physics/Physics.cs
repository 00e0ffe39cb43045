// Stand-in for Unity's Physics (engine stand-in; see DESIGN.md): queries and trigger/collision
// messages work on the colliders' world-space axis-aligned bounds; rigidbodies move by velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        static readonly int[] s_LayerIgnore = new int[32];
        static readonly HashSet<(int, int)> s_IgnoredPairs = new HashSet<(int, int)>();

        class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static readonly Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // There is no range check here: Unity throws ArgumentException for a layer outside 0
            // to 31, whereas here an out-of-range layer1 throws IndexOutOfRangeException and the
            // shift count of layer2 wraps, so layer 33 acts on the bit of layer 1.
            if (ignore)
            {
                s_LayerIgnore[layer1] |= 1 << layer2;
                s_LayerIgnore[layer2] |= 1 << layer1;
            }
            else
            {
                s_LayerIgnore[layer1] &= ~(1 << layer2);
                s_LayerIgnore[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (s_LayerIgnore[layer1] & (1 << layer2)) != 0;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                s_IgnoredPairs.Add(Key(collider1, collider2));
            }
            else
            {
                s_IgnoredPairs.Remove(Key(collider1, collider2));
            }
        }


        // Forgets touching pairs and ignore settings (for a fresh host world).
        internal static void ResetState()
        {
            s_Contacts.Clear();
            s_IgnoredPairs.Clear();
            Array.Clear(s_LayerIgnore, 0, 32);
            queriesHitTriggers = true;
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static bool Live(Collider c) => c != null && c.m_Enabled && c.gameObject.activeInHierarchy;

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Component c in StandIn.World.AllComponents())
            {
                if (c is Collider col && Live(col))
                {
                    list.Add(col);
                }
            }
            return list;
        }

        static IEnumerable<Rigidbody> LiveBodies()
        {
            foreach (Component c in StandIn.World.AllComponents())
            {
                if (c is Rigidbody rb && rb != null && rb.gameObject.activeInHierarchy)
                {
                    yield return rb;
                }
            }
        }

        // One fixed step: move bodies, then send the trigger and collision messages of the pairs
        // whose bounds begin, go on or stop overlapping.
        internal static void StepSimulation(float dt)
        {
            foreach (Rigidbody rb in LiveBodies().ToList())
            {
                rb.Step(dt);
            }
            List<Collider> cols = LiveColliders();
            var bounds = new Bounds[cols.Count];
            var bodies = new Rigidbody[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                bounds[i] = cols[i].WorldBounds();
                bodies[i] = cols[i].attachedRigidbody;
            }
            int[] order = Enumerable.Range(0, cols.Count).OrderBy(i => bounds[i].min.x).ToArray();
            var now = new Dictionary<(int, int), Contact>();
            for (int p = 0; p < order.Length; p++)
            {
                int i = order[p];
                float maxX = bounds[i].max.x;
                for (int q = p + 1; q < order.Length && bounds[order[q]].min.x <= maxX; q++)
                {
                    int j = order[q];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra == rb || ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions)
                    {
                        continue;
                    }
                    Collider a = cols[i], b = cols[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
                    {
                        continue;
                    }
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || s_IgnoredPairs.Contains(Key(a, b)) || !bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }
            }
            // As in Unity, a collider deactivated, disabled or destroyed inside another sends no exit.
            var live = new HashSet<Collider>(cols);
            var gone = s_Contacts.Where(kv => !now.ContainsKey(kv.Key) && live.Contains(kv.Value.a) && live.Contains(kv.Value.b)).Select(kv => kv.Value).ToList();
            var events = new List<(Contact, string)>();
            foreach (var kv in now)
            {
                events.Add((kv.Value, s_Contacts.TryGetValue(kv.Key, out Contact old) && old.trigger == kv.Value.trigger ? "Stay" : "Enter"));
            }
            foreach (var kv in s_Contacts.ToList())
            {
                if (now.TryGetValue(kv.Key, out Contact c) && c.trigger != kv.Value.trigger)
                {
                    gone.Add(kv.Value);
                }
            }
            s_Contacts.Clear();
            foreach (var kv in now)
            {
                s_Contacts[kv.Key] = kv.Value;
            }
            foreach (Contact c in gone)
            {
                Send(c, "Exit");
            }
            foreach (var (c, phase) in events)
            {
                Send(c, phase);
            }
        }

        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                SendTo(c.a, "OnTrigger" + phase, c.b);
                SendTo(c.b, "OnTrigger" + phase, c.a);
            }
            else
            {
                SendTo(c.a, "OnCollision" + phase, MakeCollision(c.a, c.b));
                SendTo(c.b, "OnCollision" + phase, MakeCollision(c.b, c.a));
            }
        }

        // To the collider's object and, when different, its rigidbody's object, as Unity does.
        static void SendTo(Collider self, string message, object arg)
        {
            // As in Unity, no message goes to an inactive object (one an earlier message of this step deactivated).
            if (self == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go && rb.gameObject != null)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // The contact is the middle of the overlap; its normal points from the other collider to this one
        // along the axis of least penetration.
        static Collision MakeCollision(Collider self, Collider other)
        {
            var col = new Collision { m_Collider = other, m_Body = other.attachedRigidbody };
            if (self == null || other == null)
            {
                return col;
            }
            Bounds a = self.WorldBounds(), b = other.WorldBounds();
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            Vector3 pen = hi - lo;
            int axis = pen.x <= pen.y && pen.x <= pen.z ? 0 : pen.y <= pen.z ? 1 : 2;
            Vector3 n = Vector3.zero;
            n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
            Rigidbody ra = self.attachedRigidbody, rb = col.m_Body;
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            col.m_RelativeVelocity = vb - va;
            // Only one contact point is reported, the middle of the box overlap, while Unity often
            // reports several for a face-to-face contact.
            col.m_Contacts = new[] { new ContactPoint { m_Point = (lo + hi) * 0.5f, m_Normal = n } };
            return col;
        }

        // ---- Queries ----

        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0)
            {
                return false;
            }
            return !c.isTrigger || (q == QueryTriggerInteraction.UseGlobal ? queriesHitTriggers : q == QueryTriggerInteraction.Collide);
        }

        // Ray against a box: no hit when the origin is inside, as Unity's raycasts do not see colliders they start in.
        static bool RayBounds(Collider c, Bounds b, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance)
            {
                return false;
            }
            Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center, e = b.extents;
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(e[i] - Math.Abs(rel[i]));
                if (gap < best)
                {
                    best = gap;
                    axis = i;
                }
            }
            n[axis] = rel[axis] >= 0f ? 1f : -1f;
            hit.m_Collider = c;
            hit.point = p;
            hit.normal = n;
            hit.distance = d;
            return true;
        }

        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            if (ray.direction.sqrMagnitude < 0.5f)
            {
                return hits;
            }
            foreach (Collider c in LiveColliders())
            {
                if (!Passes(c, layerMask, q))
                {
                    continue;
                }
                Bounds b = c.WorldBounds();
                // Growing the box by the radius on every side treats the sphere as a cube, so a
                // sphere that passes just outside a box corner counts as a hit here, unlike
                // Unity's swept sphere.
                b.Expand(radius * 2f);
                if (RayBounds(c, b, ray, maxDistance, out RaycastHit h))
                {
                    h.point -= h.normal * radius;
                    hits.Add(h);
                }
            }
            // Hits come out nearest first, and RaycastAll, SphereCastAll and the NonAlloc fills
            // keep that order, while Unity leaves the order of those results undefined, so code
            // that relies on it may behave differently there.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction), results);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(start, 0f, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction), out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        static List<Collider> Overlap(Func<Bounds, bool> test, int layerMask, QueryTriggerInteraction q)
        {
            var found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (Passes(c, layerMask, q) && test(c.WorldBounds()))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        static int Fill(List<Collider> found, Collider[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        static Func<Bounds, bool> Sphere(Vector3 p, float r) => b => b.SqrDistance(p) <= r * r;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Sphere(position, radius), layerMask, queryTriggerInteraction).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Sphere(position, radius), layerMask, queryTriggerInteraction), results);
    }
}
