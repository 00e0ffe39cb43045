/*
 * Tracks the Segway whose trigger the character is inside, then on start fixes that one as the
 * ridden Segway, so leaving the trigger mid-ride does not lose it. Starting turns off the
 * character's own physics (kinematic body, disabled capsule) and parents it to the ride point.
 * Stopping undoes the same steps: it unparents the character, keeps only its heading and gives
 * physics back. The Segway's RidingCharacter is the claim that keeps a second rider out until the
 * ride stops.
 */
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// Rides a Segway (an object tagged "Segway" with a SegwayController) whose trigger the character
    /// is in. While riding, the character stands on the Segway's RidePoint and the SegwayController
    /// (enabled only while ridden) drives it; the obstacle course shows its checkpoint meanwhile.
    /// </summary>
    public class SegwayRide : Ability
    {
        [SerializeField] public GameObject m_TextIndicator;

        /// <summary>
        /// The candidate from the trigger, cleared on exit; m_RiddenSegway is the one actually
        /// ridden and stays set until AbilityStopped.
        /// </summary>
        private SegwayController m_Segway;
        private SegwayController m_RiddenSegway;
        private Rigidbody m_Rigidbody;
        private Fly m_Fly;

        protected override void Awake()
        {
            base.Awake();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Fly = GetComponent<Fly>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Segway"))
            {
                return;
            }
            // The tagged collider may be a child part, so the controller is looked up in its
            // parents; a tagged collider without one leaves the current candidate unchanged.
            var segway = other.GetComponentInParent<SegwayController>();
            if (segway != null)
            {
                m_Segway = segway;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Only leaving the candidate's own trigger clears it, so exiting a second, overlapping
            // Segway keeps the first.
            if (other.CompareTag("Segway") && other.GetComponentInParent<SegwayController>() == m_Segway)
            {
                m_Segway = null;
            }
        }

        public override bool CanStartAbility()
        {
            if (!enabled || m_Segway == null || m_Segway.RidingCharacter != null)
            {
                return false;
            }
            // No riding while the jetpack flight is active.
            return m_Fly == null || !m_Fly.IsActive;
        }

        protected override void AbilityStarted()
        {
            m_RiddenSegway = m_Segway;
            m_Controller.StopMovement();
            if (m_Rigidbody != null)
            {
                m_Rigidbody.isKinematic = true;
            }
            // The kinematic body and disabled capsule keep the character's physics from fighting
            // the Segway it is parented to.
            m_Controller.CapsuleCollider.enabled = false;
            // Falls back to the Segway's own transform when no RidePoint is set.
            var ridePoint = m_RiddenSegway.RidePoint != null ? m_RiddenSegway.RidePoint : m_RiddenSegway.transform;
            m_Transform.SetParent(ridePoint);
            m_Transform.localPosition = Vector3.zero;
            m_Transform.localRotation = Quaternion.identity;
            m_RiddenSegway.RidingCharacter = gameObject;
            m_RiddenSegway.enabled = true;
            if (SyogaibutuManager.Instance != null && !SyogaibutuManager.Instance.Goaled)
            {
                SyogaibutuManager.Instance.SegwayRide(true);
            }
            base.AbilityStarted();
        }

        /// <summary>
        /// The Segway moves the character, so the controller does not.
        /// </summary>
        public override bool Move()
        {
            return false;
        }

        public override string GetDestinationState(int layer)
        {
            if (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex)
            {
                return string.Empty;
            }
            return "Segway";
        }

        public override bool CanHaveItemEquipped()
        {
            return false;
        }

        protected override void AbilityStopped()
        {
            if (m_RiddenSegway != null)
            {
                m_RiddenSegway.RidingCharacter = null;
                m_RiddenSegway.enabled = false;
            }
            m_RiddenSegway = null;
            m_Transform.SetParent(null);
            // Drops the pitch and roll taken from the Segway so the character stands upright,
            // keeping only its heading.
            m_Transform.rotation = Quaternion.Euler(0, m_Transform.eulerAngles.y, 0);
            m_Controller.CapsuleCollider.enabled = true;
            if (m_Rigidbody != null)
            {
                m_Rigidbody.isKinematic = false;
            }
            if (SyogaibutuManager.Instance != null && !SyogaibutuManager.Instance.Goaled)
            {
                SyogaibutuManager.Instance.SegwayRide(false);
            }
            base.AbilityStopped();
        }

        public override void ChangeIndicator(bool bl)
        {
            if (m_TextIndicator != null)
            {
                m_TextIndicator.SetActive(bl);
            }
        }
    }
}
