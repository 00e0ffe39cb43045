// Stand-in for Unity's Rigidbody (engine stand-in; see DESIGN.md): keeps its values; forces change its
// velocity by ForceMode on the next fixed step, and a non-kinematic body moves by its velocity.
// No gravity, no collision response.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        public float maxAngularVelocity = 7f;
        internal Vector3 m_CenterOfMass;
        internal Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;
        internal bool m_Sleeping;

        public Vector3 centerOfMass { get => m_CenterOfMass; set => m_CenterOfMass = value; }
        public Vector3 worldCenterOfMass => transform.position + transform.rotation * m_CenterOfMass;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void Sleep() { m_Sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { m_Sleeping = false; }

        // The shapes' inertia is not modelled (torque acts on a unit tensor): nothing to recompute.
        public void ResetInertiaTensor() { }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            m_Sleeping = false;
            float im = mass > 0f ? 1f / mass : 0f;
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force * im; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force * im; break;
                default: m_DeltaV += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

        // Torque against a unit inertia tensor (the shapes are not here).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            m_Sleeping = false;
            float im = mass > 0f ? 1f / mass : 0f;
            switch (mode)
            {
                case ForceMode.Force: m_AngAccel += torque * im; break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: m_DeltaW += torque * im; break;
                default: m_DeltaW += torque; break;
            }
        }


        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Force falling off linearly with distance from the explosion, pointing away from it.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 c = worldCenterOfMass;
            Vector3 d = c - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = (c - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius)
            {
                return;
            }
            float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(d.normalized * explosionForce * k, mode);
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
                return;
            }
            velocity += m_Accel * dt + m_DeltaV;
            angularVelocity += m_AngAccel * dt + m_DeltaW;
            m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
            // Only Sleep puts the body to sleep in this stub, and assigning velocity does not wake
            // it, so a velocity set while asleep moves nothing until AddForce, AddTorque or
            // WakeUp; Unity puts slow bodies to sleep by itself and wakes a body whose velocity is
            // set.
            if (m_Sleeping)
            {
                return;
            }
            velocity *= Math.Max(0f, 1f - drag * dt);
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
            Transform t = transform;
            if (velocity.sqrMagnitude > 0f)
            {
                t.position += velocity * dt;
            }
            float w = angularVelocity.magnitude;
            if (w > 0f)
            {
                t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
            }
        }
    }
}
