// Stand-in for Opsive Third Person Controller's CameraController and CameraHandler: the camera follows
// its character's anchor from behind (plain), keeps the named camera states it was told.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField] protected GameObject m_Character;
        [SerializeField] protected Transform m_Anchor;
        [SerializeField] protected Transform m_DeathAnchor;
        [SerializeField] protected Transform m_FadeTransform;
        [SerializeField] protected Vector3 m_CameraOffset = new Vector3(0, 1.5f, -4f);
        [SerializeField] protected float m_MoveSmoothing = 8;
        public bool m_CharacterHasDied;

        private readonly List<string> m_ActiveStates = new List<string>();

        public GameObject Character { get { return m_Character; } set { m_Character = value; if (value != null && m_Anchor == null) { m_Anchor = value.transform; } } }
        public Transform Anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Transform DeathAnchor { get { return m_DeathAnchor; } set { m_DeathAnchor = value; } }
        public Transform FadeTransform { get { return m_FadeTransform; } set { m_FadeTransform = value; } }
        public IList<string> ActiveStates { get { return m_ActiveStates; } }

        /// <summary>Turns a named camera state on or off.</summary>
        public void ChangeState(string stateName, bool activate)
        {
            // In this stub a state is only a name in the list; it changes no offset, smoothing or
            // other camera value, unlike the Third Person Controller, where activating a camera
            // state applies its settings.
            m_ActiveStates.Remove(stateName);
            if (activate) { m_ActiveStates.Add(stateName); }
        }

        /// <summary>Drops every camera state that was turned on.</summary>
        public void Deactivate() { m_ActiveStates.Clear(); }

        public void ImmediatePosition() { Follow(1); }

        private void LateUpdate() { Follow(Mathf.Clamp01(m_MoveSmoothing * Time.deltaTime)); }

        private void Follow(float t)
        {
            var anchor = m_CharacterHasDied && m_DeathAnchor != null ? m_DeathAnchor : m_Anchor;
            if (anchor == null) { return; }
            var yaw = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            transform.position = Vector3.Lerp(transform.position, anchor.position + yaw * m_CameraOffset, t);
            var look = anchor.position + Vector3.up * m_CameraOffset.y - transform.position;
            if (look.sqrMagnitude > 0.0001f) { transform.rotation = Quaternion.LookRotation(look); }
        }

        public Vector3 SharedMethod_TargetLookPosition() { return transform.position + transform.forward * 10; }
    }

    /// <summary>
    /// Empty in this stub, so no input rotates or zooms the camera, unlike the Third Person
    /// Controller's CameraHandler.
    /// </summary>
    public class CameraHandler : MonoBehaviour { }
}
