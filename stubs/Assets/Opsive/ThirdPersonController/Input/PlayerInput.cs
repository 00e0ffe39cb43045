// Stand-in for Opsive Third Person Controller's PlayerInput, its Control Freak 2 input, and the
// ControllerHandler that drives the controller and the button abilities from that input.
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController.Input
{
    /// <summary>Reads the engine's Input.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public virtual float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
        public virtual bool GetButton(string name) { return UnityEngine.Input.GetButton(name); }
        public virtual bool GetButtonDown(string name) { return UnityEngine.Input.GetButtonDown(name); }
        public virtual bool GetButtonUp(string name) { return UnityEngine.Input.GetButtonUp(name); }
    }

    /// <summary>Reads Control Freak 2's touch controls.</summary>
    public class ControlFreak2Input : PlayerInput
    {
        public override float GetAxis(string name) { return ControlFreak2.CF2Input.GetAxis(name); }
        public override bool GetButton(string name) { return ControlFreak2.CF2Input.GetButton(name); }
        public override bool GetButtonDown(string name) { return ControlFreak2.CF2Input.GetButtonDown(name); }
        public override bool GetButtonUp(string name) { return ControlFreak2.CF2Input.GetButtonUp(name); }
    }
}

namespace Opsive.ThirdPersonController
{
    /// <summary>
    /// The player's handler: moves the controller by the Horizontal/Vertical axes relative to the camera,
    /// starts and stops the button abilities by their input names and shows their indicators.
    /// Gameplay input is switched by the OnAllowGameplayInput event.
    /// </summary>
    public class ControllerHandler : MonoBehaviour
    {
        private RigidbodyCharacterController m_Controller;
        private bool m_AllowGameplayInput = true;

        private void Awake()
        {
            m_Controller = GetComponent<RigidbodyCharacterController>();
            EventHandler.RegisterEvent<bool>(gameObject, "OnAllowGameplayInput", AllowGameplayInput);
        }

        private void OnDestroy() { EventHandler.UnregisterEvent<bool>(gameObject, "OnAllowGameplayInput", AllowGameplayInput); }

        private void AllowGameplayInput(bool allow) { m_AllowGameplayInput = allow; }

        private PlayerInput CurrentInput
        {
            get
            {
                foreach (var input in GetComponents<PlayerInput>())
                {
                    if (input.enabled) { return input; }
                }
                return null;
            }
        }

        private void FixedUpdate()
        {
            var input = CurrentInput;
            if (m_Controller == null || input == null || !m_AllowGameplayInput) { return; }
            var camera = Utility.FindCamera(gameObject);
            var look = camera != null ? camera.transform.rotation : transform.rotation;
            m_Controller.Move(input.GetAxis("Horizontal"), input.GetAxis("Vertical"), look);
        }

        private void Update()
        {
            var input = CurrentInput;
            if (m_Controller == null || input == null || !m_AllowGameplayInput) { return; }
            var ready = new System.Collections.Generic.List<Ability>();
            foreach (var ability in m_Controller.Abilities)
            {
                if (ability == null || !ability.enabled || string.IsNullOrEmpty(ability.InputName)) { continue; }
                if (!ability.IsActive)
                {
                    if (ability.StartType != Ability.AbilityStartType.ButtonDown) { continue; }
                    if (input.GetButtonDown(ability.InputName)) { m_Controller.TryStartAbility(ability); }
                    else if (ability.CanStartAbility()) { ready.Add(ability); }
                    else { ability.ChangeIndicator(false); }
                }
                else if ((ability.StopType == Ability.AbilityStopType.ButtonDown || ability.StopType == Ability.AbilityStopType.ButtonToggle) && input.GetButtonDown(ability.InputName)
                    || ability.StopType == Ability.AbilityStopType.ButtonUp && input.GetButtonUp(ability.InputName))
                {
                    m_Controller.TryStopAbility(ability);
                }
            }
            // Shown after the hiding above, so an indicator shared by several abilities stays on.
            foreach (var ability in ready) { ability.ChangeIndicator(true); }
        }
    }
}
