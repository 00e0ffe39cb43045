using JetPackFireN;
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// Jetpack flight. Starting opens the jetpack (which lights its fire once open); while active the
    /// character moves with the input at m_FlySpeed and rises while Jump is held (SystemManager calls
    /// Jump/JumpOFF from the Jump button). Stopping puts the fire out, which then closes the pack.
    /// </summary>
    public class Fly : Ability
    {
        [Tooltip("Speed of the flight, both along the input and upward")]
        public float m_FlySpeed = 5f;
        [SerializeField] private JetPackFire m_JetPackFire;
        [SerializeField] private JetPackOpenClose m_JetPackOpenClose;

        private Rigidbody m_Rigidbody;
        private bool m_Rising;

        protected override void Awake()
        {
            base.Awake();
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Hands over the jetpack parts of the character's model (CharaMakeDummy after a change).
        /// </summary>
        public void SetJetPack(JetPackFire jetPackFire, JetPackOpenClose jetPackOpenClose)
        {
            m_JetPackFire = jetPackFire;
            m_JetPackOpenClose = jetPackOpenClose;
        }

        public override bool CanStartAbility()
        {
            return enabled;
        }

        protected override void AbilityStarted()
        {
            m_Rising = false;
            if (m_Rigidbody != null)
            {
                m_Rigidbody.useGravity = false;
                m_Rigidbody.velocity = Vector3.zero;
            }
            m_Controller.Grounded = false;
            if (m_JetPackOpenClose != null)
            {
                m_JetPackOpenClose.OpenStart();
            }
            base.AbilityStarted();
        }

        /// <summary>
        /// Rise: the fire burns strong while the button is held.
        /// </summary>
        public void Jump()
        {
            if (m_Rising)
            {
                return;
            }
            m_Rising = true;
            if (m_JetPackFire != null && m_JetPackFire.state != JetPackFire.state_OFF)
            {
                m_JetPackFire.AnimeStrongLoop();
            }
        }

        /// <summary>
        /// Hover: back to the weak fire.
        /// </summary>
        public void JumpOFF()
        {
            if (!m_Rising)
            {
                return;
            }
            m_Rising = false;
            if (m_JetPackFire != null && m_JetPackFire.state != JetPackFire.state_OFF)
            {
                m_JetPackFire.AnimeWeekLoop();
            }
        }

        public override string GetDestinationState(int layer)
        {
            if (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex)
            {
                return string.Empty;
            }
            return "Fly";
        }

        /// <summary>
        /// Flight speed along the input, plus the climb while rising; the controller applies it.
        /// </summary>
        public override bool UpdateMovement()
        {
            var velocity = m_Controller.Velocity;
            velocity.y = 0;
            velocity = velocity.normalized * m_FlySpeed * Mathf.Min(1f, m_Controller.RelativeInputVector.magnitude);
            if (m_Rising)
            {
                velocity.y = m_FlySpeed;
            }
            m_Controller.Velocity = velocity;
            return true;
        }

        public override bool CanHaveItemEquipped()
        {
            return false;
        }

        protected override void AbilityStopped()
        {
            m_Rising = false;
            if (m_Rigidbody != null)
            {
                m_Rigidbody.useGravity = true;
            }
            m_Controller.Grounded = true;
            // The fire's stop animation closes the pack when it ends; without fire the pack closes now.
            if (m_JetPackFire != null && m_JetPackFire.gameObject.activeSelf)
            {
                m_JetPackFire.AnimeStop();
            }
            else if (m_JetPackOpenClose != null)
            {
                m_JetPackOpenClose.CloseStart();
            }
            base.AbilityStopped();
        }
    }
}
