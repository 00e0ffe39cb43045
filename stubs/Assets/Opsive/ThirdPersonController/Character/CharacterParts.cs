// Stand-ins for Opsive Third Person Controller's character parts: CharacterIK (weights), CharacterFootsteps,
// NavMeshAgentBridge, AIAgent, RideableObject and the UI HealthMonitor. Plain.
using UnityEngine;
using UnityEngine.AI;

namespace Opsive.ThirdPersonController
{
    public class CharacterIK : MonoBehaviour
    {
        [SerializeField] protected float m_HandIKWeight = 1;
        [SerializeField] protected float m_LookAtHeadWeight = 1;
        [SerializeField] protected float m_LookAtEyesWeight = 1;

        public float GetHandWeight() { return m_HandIKWeight; }
        public void SetHandWeight(float weight) { m_HandIKWeight = weight; }
        public void SetHeadWeight(float weight) { m_LookAtHeadWeight = weight; }
        public void SetEyesWeight(float weight) { m_LookAtEyesWeight = weight; }
    }

    public class CharacterFootsteps : MonoBehaviour { }

    /// <summary>While the agent does not move the transform itself, steers the controller along the agent's
    /// desired velocity and keeps the agent's simulated position on the character the controller moves.</summary>
    public class NavMeshAgentBridge : MonoBehaviour
    {
        private NavMeshAgent m_Agent;
        private RigidbodyCharacterController m_Controller;

        private void Awake()
        {
            m_Agent = GetComponent<NavMeshAgent>();
            m_Controller = GetComponent<RigidbodyCharacterController>();
        }

        private void Update()
        {
            if (m_Agent == null || !m_Agent.enabled || m_Agent.updatePosition) { return; }
            Vector3 desired = m_Agent.desiredVelocity;
            desired.y = 0;
            if (m_Controller != null && m_Controller.enabled && desired.sqrMagnitude > 0.0001f && m_Agent.remainingDistance > Mathf.Max(m_Agent.stoppingDistance, 0.1f))
            {
                m_Controller.Move(0, 1, Quaternion.LookRotation(desired));
            }
            m_Agent.nextPosition = transform.position;
        }
    }

    public class AIAgent : MonoBehaviour
    {
        [SerializeField] protected GameObject m_Target;
        public GameObject Target { get { return m_Target; } set { m_Target = value; } }
    }

    /// <summary>Something a character can ride (a horse): it has a mount point and its own input.</summary>
    public class RideableObject : MonoBehaviour
    {
        [SerializeField] protected Transform m_MountParent;
        public bool isRiding;

        public Transform MountParent { get { return m_MountParent != null ? m_MountParent : transform; } }

        protected virtual void Awake() { }

        /// <summary>Gives the player's input to the ridden object, or takes it back.</summary>
        public void PlayerInput(bool active)
        {
            var handler = GetComponent<ControllerHandler>();
            if (handler != null) { handler.enabled = active; }
        }
    }
}

namespace Opsive.ThirdPersonController.UI
{
    /// <summary>Shows the attached character's health (or shield) on the Slider of this object.</summary>
    public class HealthMonitor : MonoBehaviour
    {
        [SerializeField] protected GameObject m_Character;
        [SerializeField] protected bool m_MonitorShield;

        private Health m_Health;
        private UnityEngine.UI.Slider m_Slider;

        private void Awake()
        {
            m_Slider = GetComponent<UnityEngine.UI.Slider>();
            if (m_Character != null) { AttachCharacter(m_Character); }
        }

        public void AttachCharacter(GameObject character)
        {
            m_Character = character;
            m_Health = character != null ? character.GetComponent<Health>() : null;
        }

        private void Update()
        {
            if (m_Health == null || m_Slider == null) { return; }
            m_Slider.maxValue = m_MonitorShield ? m_Health.MaxShield : m_Health.MaxHealth;
            m_Slider.value = m_MonitorShield ? m_Health.CurrentShield : m_Health.CurrentHealth;
        }
    }
}
