using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// A car that CarRide mounts: the character is placed at MountParent, and InputON hands the
    /// driving input to the car (its Controller unless another input component is set).
    /// </summary>
    public class CarRideableObject : RideableObject
    {
        [SerializeField] private Behaviour m_CarInput;

        protected override void Awake()
        {
            base.Awake();
            if (m_CarInput == null)
            {
                m_CarInput = GetComponentInParent<Controller>();
            }
        }

        public void InputON(bool on)
        {
            isRiding = on;
            if (m_CarInput != null)
            {
                m_CarInput.enabled = on;
            }
        }
    }
}
