// Stand-in for Opsive Third Person Controller's Ability base class, as modified by the game
// (indicators). The controller starts and stops abilities through these hooks (see DESIGN.md).
using System;
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    public abstract class Ability : MonoBehaviour
    {
        public enum AbilityStartType { Automatic, Manual, ButtonDown, DoublePress }
        public enum AbilityStopType { Automatic, Manual, ButtonUp, ButtonDown, ButtonToggle }

        [SerializeField] protected AbilityStartType m_StartType = AbilityStartType.Manual;
        [SerializeField] protected AbilityStopType m_StopType = AbilityStopType.Manual;
        [SerializeField] protected string m_InputName = "Action";
        [SerializeField] protected Texture2D m_Indicator;

        protected RigidbodyCharacterController m_Controller;
        protected Transform m_Transform;
        protected GameObject m_GameObject;
        protected Animator m_Animator;
        protected AnimatorMonitor m_AnimatorMonitor;
        private bool m_IsActive;
        private Vector3 m_TargetPosition;
        private Quaternion m_TargetRotation;
        private float m_TargetSpeed;
        private Action m_OnInPosition;

        public AbilityStartType StartType { get { return m_StartType; } set { m_StartType = value; } }
        public AbilityStopType StopType { get { return m_StopType; } set { m_StopType = value; } }
        public string InputName { get { return m_InputName; } set { m_InputName = value; } }
        public bool IsActive { get { return m_IsActive; } }
        /// <summary>Index among the character's abilities: a lower index has the higher priority.</summary>
        public int Index { get; set; }

        protected virtual void Awake() { Bind(); }

        /// <summary>Finds the character's parts (again when they were added after this ability).</summary>
        internal void Bind()
        {
            m_GameObject = gameObject;
            m_Transform = transform;
            if (m_Controller == null) { m_Controller = GetComponent<RigidbodyCharacterController>(); }
            if (m_Animator == null) { m_Animator = GetComponent<Animator>(); }
            if (m_AnimatorMonitor == null) { m_AnimatorMonitor = GetComponent<AnimatorMonitor>(); }
        }

        protected virtual void Start() { }

        public Texture2D GetIndicator() { return m_Indicator; }
        public void SetIndicator(Texture2D indicator) { m_Indicator = indicator; }

        /// <summary>Starts the ability now (the caller has already decided it may run).</summary>
        public void StartAbility()
        {
            if (m_IsActive) { return; }
            if (m_Controller != null) { m_Controller.AbilityWillStart(this); }
            m_IsActive = true;
            AbilityStarted();
        }

        public void StopAbility()
        {
            if (!m_IsActive) { return; }
            m_IsActive = false;
            m_OnInPosition = null;
            AbilityStopped();
        }

        public virtual bool CanStartAbility() { return true; }
        public virtual bool CanStopAbility() { return true; }
        protected virtual void AbilityStarted() { if (m_AnimatorMonitor != null) { m_AnimatorMonitor.DetermineStates(); } }
        protected virtual void AbilityStopped() { if (m_AnimatorMonitor != null) { m_AnimatorMonitor.DetermineStates(); } }
        public virtual bool IsConcurrentAbility() { return false; }
        public virtual string GetDestinationState(int layer) { return string.Empty; }
        public virtual bool Move() { return true; }
        public virtual bool UpdateRotation() { return true; }
        public virtual bool UpdateMovement() { return true; }
        public virtual bool CanHaveItemEquipped() { return true; }
        public virtual bool CanInteractItem() { return true; }
        public virtual bool CanUseIK(int layer) { return true; }
        public virtual float GetColliderHeightAdjustment() { return 0; }
        /// <summary>The game's addition: shows or hides the ability's prompt.</summary>
        public virtual void ChangeIndicator(bool bl) { }

        /// <summary>Moves the character to the target over the next fixed steps, then calls inPosition.</summary>
        protected void MoveToTarget(Vector3 targetPosition, Quaternion targetRotation, float minMoveSpeed, Action inPosition)
        {
            // Here the character is slid straight to the target by setting its position, at twice
            // minMoveSpeed (at least 0.2 units a second), and turned by up to 360 degrees a
            // second, with no walking animation. The Third Person Controller instead moves the
            // character there with its own locomotion before calling inPosition.
            m_TargetPosition = targetPosition;
            m_TargetRotation = targetRotation;
            m_TargetSpeed = Mathf.Max(minMoveSpeed, 0.1f) * 2f;
            m_OnInPosition = inPosition;
        }

        /// <summary>Called by the controller each fixed step; true while a MoveToTarget is running.</summary>
        internal bool StepMoveToTarget(float deltaTime)
        {
            if (m_OnInPosition == null) { return false; }
            var position = Vector3.MoveTowards(m_Transform.position, m_TargetPosition, m_TargetSpeed * deltaTime);
            m_Controller.SetPosition(position);
            m_Controller.SetRotation(Quaternion.RotateTowards(m_Transform.rotation, m_TargetRotation, 360f * deltaTime));
            if ((position - m_TargetPosition).sqrMagnitude < 0.0001f)
            {
                m_Controller.SetRotation(m_TargetRotation);
                var done = m_OnInPosition;
                m_OnInPosition = null;
                done();
            }
            return true;
        }
    }
}
