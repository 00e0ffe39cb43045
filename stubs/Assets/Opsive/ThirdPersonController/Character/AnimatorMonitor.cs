// Stand-in for Opsive Third Person Controller's AnimatorMonitor: picks each layer's state from the
// active abilities (concurrent ones first, then by priority) and plays it on the Animator.
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class AnimatorMonitor : MonoBehaviour
    {
        [SerializeField] protected string m_BaseState = "Movement";
        [SerializeField] protected string m_UpperState = "Movement";
        [SerializeField] protected float m_TransitionDuration = 0.2f;

        private Animator m_Animator;
        private RigidbodyCharacterController m_Controller;

        public int BaseLayerIndex { get { return 0; } }
        public int UpperLayerIndex { get { return 1; } }

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
            m_Controller = GetComponent<RigidbodyCharacterController>();
        }

        public void DetermineStates()
        {
            if (m_Animator == null) { Awake(); }
            if (m_Animator == null) { return; }
            // Only the base and upper layers are driven here, so an ability's GetDestinationState
            // is asked for layers 0 and 1 alone. The Third Person Controller's AnimatorMonitor
            // also sets states on its other layers, such as the arm and hand layers.
            PlayState(BaseLayerIndex, m_BaseState);
            PlayState(UpperLayerIndex, m_UpperState);
        }

        public void PlayDefaultStates()
        {
            if (m_Animator == null) { Awake(); }
            if (m_Animator == null) { return; }
            m_Animator.Play(m_BaseState, BaseLayerIndex, 0);
            m_Animator.Play(m_UpperState, UpperLayerIndex, 0);
        }

        private void PlayState(int layer, string defaultState)
        {
            var state = string.Empty;
            if (m_Controller == null) { m_Controller = GetComponent<RigidbodyCharacterController>(); }
            if (m_Controller != null)
            {
                var abilities = m_Controller.Abilities;
                for (int pass = 0; pass < 2 && state.Length == 0; pass++)
                {
                    foreach (var ability in abilities)
                    {
                        if (ability == null || !ability.IsActive || ability.IsConcurrentAbility() != (pass == 0)) { continue; }
                        state = ability.GetDestinationState(layer) ?? string.Empty;
                        if (state.Length > 0) { break; }
                    }
                }
            }
            if (state.Length == 0) { state = defaultState; }
            if (!m_Animator.GetCurrentAnimatorStateInfo(layer).IsName(state))
            {
                m_Animator.CrossFade(state, m_TransitionDuration, layer);
            }
        }

        public void SetForwardInputValue(float value) { SetFloat("Forward Input", value); }
        public void SetHorizontalInputValue(float value) { SetFloat("Horizontal Input", value); }
        public void SetYawValue(float value) { SetFloat("Yaw", value); }

        private void SetFloat(string name, float value)
        {
            if (m_Animator == null) { m_Animator = GetComponent<Animator>(); }
            if (m_Animator != null) { m_Animator.SetFloat(name, value); }
        }
    }
}
