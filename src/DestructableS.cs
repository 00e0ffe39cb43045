using UnityEngine;
using Opsive.ThirdPersonController;

/// <summary>
/// The game's copy of Opsive's Destructable: an object that damages what it collides with and may
/// be destroyed by the collision.
/// </summary>
public class DestructableS : MonoBehaviour
{
    [Tooltip("The amount of damage done to the object hit")]
    [SerializeField] protected float m_DamageAmount = 10;
    [Tooltip("How much force is applied to the object hit")]
    [SerializeField] protected float m_ImpactForce = 5;

    /// <summary>
    /// The object hit takes m_DamageAmount on its Health, or is pushed when it has only a
    /// Rigidbody. destroy removes this object afterwards.
    /// </summary>
    protected void Collide(GameObject originator, Transform collisionTransform, Vector3 collisionPoint, Vector3 collisionNormal, bool destroy)
    {
        Vector3 force = -collisionNormal * m_ImpactForce;
        Health health = collisionTransform.GetComponentInParent<Health>();
        if (health != null && health.gameObject != originator)
        {
            health.Damage(m_DamageAmount, collisionPoint, force, 0f, originator, collisionTransform.gameObject);
        }
        else
        {
            Rigidbody rb = collisionTransform.GetComponent<Rigidbody>();
            if (rb != null && !rb.isKinematic)
            {
                rb.AddForceAtPosition(force, collisionPoint, ForceMode.Impulse);
            }
        }

        if (destroy)
        {
            Destroy(gameObject);
        }
    }
}
