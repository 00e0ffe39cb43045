/*
 * Makes an object deal hits on collision through the inherited DestructableS.Collide. While ON, a
 * collision with an object in m_AttackLayer plays an impact sound, dismounts any Segway rider and
 * passes the first contact to Collide. AttackSwitch toggles the attack flag and every collider on
 * this GameObject. With DisableOnHit, the object deactivates after its first hit and asks for
 * destruction eight seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController;

public class BombEnterTrigger : DestructableS
{
    // Internal variables
    [SerializeField]
    private bool ON = true;

    [SerializeField]
    private float Radius = 1f;

    [SerializeField]
    [Tooltip("The layers that the melee attack can hit")]
    protected LayerMask m_AttackLayer;
    [SerializeField]
    private bool DisableOnHit = true;
    [SerializeField]
    private bool DestroyOnHit = true;
    [SerializeField]
    private bool AttackPlayer = true;

    [Tooltip("Should the projectile be destroy when it collides with another object?")]
    [SerializeField] protected bool m_DestroyOnCollision;
    [SerializeField] protected AudioClip m_DefaultImpactSound;

    private float m_LastAttackTime;
    private Vector3 m_LocalPosition;
    private GameObject m_Originator;
    private Rigidbody m_Rigidbody;
    private HashSet<Health> m_HitList = new HashSet<Health>();

    private Collider[] m_Colliders;

    /// <summary>
    /// m_Originator is this GameObject itself. GetComponents gathers colliders on this object only,
    /// not on its children.
    /// </summary>
    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Originator = gameObject;
        m_Colliders = GetComponents<Collider>();
    }

    /// <summary>
    /// If AttackSwitch is called before Start, m_Colliders is still null, so only ON changes.
    /// </summary>
    public void AttackSwitch(bool m_on, bool col_on)
    {
        ON = m_on;
        if (m_Colliders != null)
        {
            for (int count = 0; count < m_Colliders.GetLength(0); count++)
            {
                m_Colliders[count].enabled = col_on;
            }
        }
    }
    /// <summary>
    /// 当たり判定実行
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // With AttackPlayer off, Player-tagged collisions are ignored even when their layer is in
        // the mask.
        if (!AttackPlayer)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                return;
            }
        }
        // The melee attack can hit the object if it is on the hittable layer mask.
        if (ON && Utility.InLayerMask(collision.gameObject.layer, m_AttackLayer.value))
        {
            var impactSound = m_DefaultImpactSound;
            if (impactSound != null)
            {
                // The clip plays at the struck object's position at the SoundManager sound-effect
                // volume.
                AudioSource.PlayClipAtPoint(impactSound, collision.gameObject.transform.position, SingletonMonoBehaviour<SoundManager>.Instance.volume.se);
            }
            // Only an enabled SegwayController with a rider is affected. The rider's
            // DamageVisualization and SegwayRide abilities are both stopped, so the rider leaves
            // the Segway.
            if (collision.gameObject.CompareTag("Segway"))
            {
                var segwayController = collision.gameObject.GetComponent<SegwayController>();
                if (segwayController.enabled)
                {
                    if (segwayController.RidingCharacter != null)
                    {
                        var Victim = segwayController.RidingCharacter;
                        Victim.GetComponent<DamageVisualization>().StopAbility();
                        Victim.GetComponent<SegwayRide>().StopAbility();
                    }
                }

            }

            // Only the first contact's point and normal are used, and m_DestroyOnCollision is
            // passed straight through to Collide.
            Collide(m_Originator, collision.transform, collision.contacts[0].point, collision.contacts[0].normal, m_DestroyOnCollision);
            // Deactivating right away prevents further collisions, and ActiveFalse is scheduled to
            // destroy the object after 8 seconds.
            if(DisableOnHit)
            {
                gameObject.SetActive(false);
                Invoke("ActiveFalse",8);
                enabled=false;
            }
        }
    }

    private void ActiveFalse()
    {
        Destroy(gameObject);
    }
}
