using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// The game's generic animation ability: plays a base and an upper body state that are handed in
    /// by RigidbodyCharacterController.TryStartGenericAnime (or set in the inspector). It stops when
    /// told, when the character moves (if asked to) or when the watched state has played once (unless
    /// it loops).
    /// </summary>
    public class GenericAnime : Ability
    {
        [SerializeField] protected string m_BaseStateName = string.Empty;
        [SerializeField] protected string m_UpperStateName = string.Empty;
        [SerializeField] protected bool m_StopOnMove;
        [SerializeField] protected bool m_Loop = true;
        [SerializeField] protected bool m_CompleteOnBaseLayer;

        public string GetBaseState() { return m_BaseStateName ?? string.Empty; }
        public string GetUpperState() { return m_UpperStateName ?? string.Empty; }

        /// <summary>
        /// Sets the states to play. While active the new states are played at once.
        /// </summary>
        public void SetStates(string baseState, string upperState, bool stopOnMove, bool loop, bool completeOnBaseLayer)
        {
            m_BaseStateName = baseState ?? string.Empty;
            m_UpperStateName = upperState ?? string.Empty;
            m_StopOnMove = stopOnMove;
            m_Loop = loop;
            m_CompleteOnBaseLayer = completeOnBaseLayer;
            if (IsActive)
            {
                PlayStates();
            }
        }

        public override bool CanStartAbility()
        {
            return GetBaseState().Length > 0 || GetUpperState().Length > 0;
        }

        protected override void AbilityStarted()
        {
            if (!m_Animator.enabled)
            {
                m_Animator.enabled = true;
            }
            base.AbilityStarted();
            PlayStates();
        }

        private void PlayStates()
        {
            if (GetBaseState().Length > 0)
            {
                m_Animator.CrossFade(m_BaseStateName, 0.1f, m_AnimatorMonitor.BaseLayerIndex, 0f);
            }
            if (GetUpperState().Length > 0)
            {
                m_Animator.CrossFade(m_UpperStateName, 0.1f, m_AnimatorMonitor.UpperLayerIndex, 0f);
            }
        }

        private void Update()
        {
            if (!IsActive || m_Loop || !m_Animator.enabled)
            {
                return;
            }
            // The watched layer is the base layer when asked for or when no upper state is set.
            var baseLayer = m_CompleteOnBaseLayer || GetUpperState().Length == 0;
            var layer = baseLayer ? m_AnimatorMonitor.BaseLayerIndex : m_AnimatorMonitor.UpperLayerIndex;
            var state = baseLayer ? GetBaseState() : GetUpperState();
            var info = m_Animator.GetCurrentAnimatorStateInfo(layer);
            if (info.IsName(state) && info.normalizedTime >= 1f)
            {
                StopAbility();
            }
        }

        public override string GetDestinationState(int layer)
        {
            if (layer == m_AnimatorMonitor.BaseLayerIndex)
            {
                return GetBaseState();
            }
            if (layer == m_AnimatorMonitor.UpperLayerIndex)
            {
                return GetUpperState();
            }
            return string.Empty;
        }

        public override bool Move()
        {
            if (m_StopOnMove && m_Controller.InputVector.sqrMagnitude > 0.01f)
            {
                StopAbility();
            }
            return true;
        }

        public override bool CanHaveItemEquipped()
        {
            return false;
        }

        /// <summary>
        /// Plays over whatever else runs (a seat, a ride), so it is concurrent.
        /// </summary>
        public override bool IsConcurrentAbility()
        {
            return true;
        }
    }
}
