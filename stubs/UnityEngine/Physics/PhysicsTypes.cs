// Stand-in for Unity's physics value types and enums: RaycastHit, Collision, ContactPoint, WheelHit,
// PhysicMaterial, ForceMode, QueryTriggerInteraction, RigidbodyConstraints... (engine stand-in; see DESIGN.md).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum PhysicMaterialCombine { Average = 0, Minimum = 2, Multiply = 1, Maximum = 3 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    /// <summary>
    /// Unity's ContactPoint also names both colliders and gives the separation; a contact in this
    /// stub carries only its point and normal.
    /// </summary>
    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;

        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
    }

    // What one side of a touching pair is told: the other collider, its body and the contact.
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        // Kept as made, so a destroyed other still answers (as a destroyed Unity object, == null).
        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Body;
        public Transform transform => (object)m_Body != null ? m_Body.transform : m_Collider.transform;
        public GameObject gameObject => (object)m_Body != null ? m_Body.gameObject : m_Collider.gameObject;
        public Vector3 relativeVelocity => m_RelativeVelocity;
        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
    }

    /// <summary>
    /// Only the point, the directions and the collider are kept in this stub; Unity's WheelHit also
    /// reports the force and the forward and sideways slip, which are missing here.
    /// </summary>
    public struct WheelHit
    {
        public Vector3 point, normal, forwardDir, sidewaysDir;
        public Collider collider;
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
        public PhysicMaterialCombine frictionCombine, bounceCombine;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }
}
