// Stand-in for Unity's Collider family: Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider, WheelCollider (engine stand-in; see DESIGN.md). Shapes are approximated by the
// world-space axis-aligned box around them.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool isTrigger;
        internal PhysicMaterial m_Material;
        internal bool m_OwnMaterial;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public PhysicMaterial sharedMaterial { get => m_Material; set { m_Material = value; m_OwnMaterial = false; } }

        // Unity's collider.material: the first read makes this collider its own copy of the shared material.
        public PhysicMaterial material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    PhysicMaterial m = m_Material;
                    m_Material = m == null ? new PhysicMaterial("Default (Instance)") : new PhysicMaterial(m.name + " (Instance)") { dynamicFriction = m.dynamicFriction, staticFriction = m.staticFriction, bounciness = m.bounciness, frictionCombine = m.frictionCombine, bounceCombine = m.bounceCombine };
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = true; }
        }

        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>(true);

        public Bounds bounds => enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero);

        internal virtual Bounds WorldBounds() => BoxBounds(Vector3.zero, Vector3.one);

        // World axis-aligned box around a local box (center, size) under the transform.
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 h = Vector3.Scale(size * 0.5f, t.lossyScale);
            Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
            Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(WorldPoint(center), ext * 2f);
        }

        internal Vector3 WorldPoint(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale);

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds() => BoxBounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = Math.Abs(radius) * MaxAbs(MaxAbs(s.x, s.y), s.z);
            return new Bounds(WorldPoint(center), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float sAxis = Math.Abs(s[direction]);
            float r = Math.Abs(radius) * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float half = Math.Max(Math.Abs(height) * 0.5f * sAxis - r, 0f);
            Vector3 a = transform.rotation * axis * half;
            Vector3 ext = new Vector3(Math.Abs(a.x) + r, Math.Abs(a.y) + r, Math.Abs(a.z) + r);
            return new Bounds(WorldPoint(center), ext * 2f);
        }
    }

    // A MeshCollider is the box around its mesh's vertices; a blank (placeholder) mesh or none counts as the unit box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds WorldBounds()
        {
            bool has = sharedMesh != null && sharedMesh.bounds.size.sqrMagnitude > 0f;
            return has ? BoxBounds(sharedMesh.bounds.center, sharedMesh.bounds.size) : BoxBounds(Vector3.zero, Vector3.one);
        }
    }

    // A wheel touches the ground along its suspension: GetGroundHit casts a ray down from its center.
    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;

        internal override Bounds WorldBounds()
        {
            float r = Math.Abs(radius) * Math.Abs(transform.lossyScale.y);
            return new Bounds(WorldPoint(center), Vector3.one * (2f * r));
        }

        /// <summary>
        /// Casts a fresh ray on each call and fills only point, normal, collider and the two
        /// directions, leaving force and the slip values at zero, while Unity reports the contact
        /// from its last wheel simulation step with those values set.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            Rigidbody own = attachedRigidbody;
            Vector3 down = -(transform.rotation * Vector3.up);
            foreach (RaycastHit h in Physics.RaycastAll(WorldPoint(center), down, suspensionDistance + radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                if (own != null && h.collider.attachedRigidbody == own)
                {
                    continue;
                }
                hit.point = h.point;
                hit.normal = h.normal;
                hit.collider = h.collider;
                hit.forwardDir = transform.rotation * Vector3.forward;
                hit.sidewaysDir = transform.rotation * Vector3.right;
                return true;
            }
            return false;
        }
    }
}
