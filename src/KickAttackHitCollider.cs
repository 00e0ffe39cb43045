/*
 * Passes contact from a kick hitbox to the CharacterStatus found on this object or a parent. While
 * that status reports an active kick, each collision entered marks the kick as landed, stores the
 * collision and calls Kick().
 */
using UnityEngine;
using static GameObjectExtensions;

public class KickAttackHitCollider : MonoBehaviour
{
    [SerializeField]
    private CharacterStatus m_CharacterStatus;

    void Awake()
    {
        m_CharacterStatus = GetComponentInParent<CharacterStatus>();       

        // Only a capsule-shaped hitbox registers itself as KickColliderR. Any other collider shape
        // on this object leaves that field as it was.
        if (gameObject.HasComponent<CapsuleCollider>())
        {
            m_CharacterStatus.KickColliderR = GetComponent<Collider>();

        }


        if (m_CharacterStatus == null)
        {
            Debug.Log("CharacterStatus 取得失敗");

        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (m_CharacterStatus.isKickAttack)
        {
            m_CharacterStatus.isKickHit = true;

            m_CharacterStatus.KickCol = collision;

            m_CharacterStatus.Kick();

        }
    }
}
