/*
 * Holds seat transforms for characters in a car, including extra right-side variants, plus a mount
 * parent. When no mount parent is assigned, Awake falls back to this object's own transform.
 * SetPosLHeight does nothing.
 */
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

public class CarSitPoint : MonoBehaviour
{
    [SerializeField]
    [Tooltip("キャラが右側に乗れるTransformへの参照 A reference to the Transform where the character can mount on the right side")]
    public Transform m_SitPosL;

    [SerializeField]
    [Tooltip("キャラが左側に乗れるTransformへの参照 A reference to the Transform where the character can mount on the left side")]
    public Transform m_SitPosR;
    public Transform m_SitPosR_Girl;
    public Transform m_SitPosR_Child;
    public Transform m_SitPosR_CatButler;

    [SerializeField]
    [Tooltip("キャラが乗れるTransformへの参照 A reference to the Transform where the character should mount to")]
    private Transform m_MountParent;

    private void Awake()
    {
        // The fallback keeps m_MountParent non-null for anything that reads it after Awake.
        if (m_MountParent == null)
        {
            m_MountParent = transform;
        }
    }

    public void SetPosLHeight(Sit mSit)
    {
    }
}
