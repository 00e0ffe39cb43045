// Stand-in for Unity Standard Assets cameras (UnityStandardAssets.Cameras): LookatTarget turns toward
// its target; ProtectCameraFromWallClip is plain (no walls are tested).
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : MonoBehaviour
    {
        [SerializeField] Transform m_Target;
        [SerializeField] float m_FollowSpeed = 1f;

        public void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
        }

        void LateUpdate()
        {
            if (m_Target != null && m_Target.position != transform.position)
            {
                Quaternion look = Quaternion.LookRotation(m_Target.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, look, m_FollowSpeed * Time.deltaTime);
            }
        }
    }

    public class ProtectCameraFromWallClip : MonoBehaviour
    {
    }
}
