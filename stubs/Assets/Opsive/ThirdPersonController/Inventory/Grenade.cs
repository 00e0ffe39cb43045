// Stand-in for Opsive Third Person Controller's Grenade: thrown with a velocity, it explodes after its
// lifespan, damaging every Health within its radius, and goes back to the ObjectPool.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class Grenade : MonoBehaviour
    {
        [SerializeField] protected float m_Lifespan = 3;
        [SerializeField] protected float m_DamageAmount = 50;
        [SerializeField] protected float m_ImpactForce = 5;
        [SerializeField] protected float m_Radius = 5;
        [SerializeField] protected GameObject m_Explosion;

        private GameObject m_Originator;

        public void ApplyThrowForce(GameObject originator, Vector3 velocity, Vector3 torque)
        {
            m_Originator = originator;
            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.velocity = velocity;
                rigidbody.angularVelocity = torque;
            }
            CancelInvoke("Explode");
            Invoke("Explode", m_Lifespan);
        }

        private void Explode()
        {
            var position = transform.position;
            var hit = new HashSet<Health>();
            foreach (var collider in Physics.OverlapSphere(position, m_Radius))
            {
                var health = collider.GetComponentInParent<Health>();
                if (health == null || !hit.Add(health)) { continue; }
                var direction = (health.transform.position - position).normalized;
                health.Damage(m_DamageAmount, position, direction * m_ImpactForce, m_Radius, m_Originator, collider.gameObject);
            }
            if (m_Explosion != null) { ObjectPool.Instantiate(m_Explosion, position, transform.rotation); }
            ObjectPool.Destroy(gameObject);
        }
    }
}
