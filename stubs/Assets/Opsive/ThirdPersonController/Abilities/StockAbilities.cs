// Stand-ins for the stock Opsive Third Person Controller abilities the game uses (Fall, Swim, Dive,
// Ride, PickupItem, Die, Generic, DamageVisualization, Interact, SpeedChange, Vault, ShortClimb): plain.
// As the game modified them, Swim and Dive switch the player's touch controls on start and stop.
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>Base of the abilities that only play one state on the base and upper layers.</summary>
    public abstract class StateAbility : Ability
    {
        [SerializeField] public GameObject m_TextIndicator;

        protected abstract string StateName { get; }

        public override string GetDestinationState(int layer)
        {
            return layer == m_AnimatorMonitor.BaseLayerIndex || layer == m_AnimatorMonitor.UpperLayerIndex ? StateName : string.Empty;
        }

        public override void ChangeIndicator(bool bl)
        {
            if (m_TextIndicator != null) { m_TextIndicator.SetActive(bl); }
        }
    }

    public class Fall : StateAbility
    {
        protected override string StateName { get { return "Fall"; } }
        public override bool CanStartAbility() { return !m_Controller.Grounded; }
        public override bool CanStopAbility() { return m_Controller.Grounded; }
    }

    /// <summary>Swims while the character is inside a trigger on the Water layer.</summary>
    public class Swim : StateAbility
    {
        [SerializeField] protected float m_SwimDepth = 1.2f;
        private int m_WaterCount;

        protected override string StateName { get { return "Swim"; } }
        public float GetSwimDepth() { return m_SwimDepth; }
        public void SetSwimDepth(float depth) { m_SwimDepth = depth; }
        public override bool CanStartAbility() { return m_WaterCount > 0; }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer != LayerManager.Water) { return; }
            m_WaterCount++;
            if (enabled && !IsActive && m_Controller != null) { m_Controller.TryStartAbility(this); }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer != LayerManager.Water) { return; }
            m_WaterCount = Mathf.Max(0, m_WaterCount - 1);
            if (m_WaterCount == 0) { StopAbility(); }
        }

        protected override void AbilityStarted()
        {
            if (CompareTag("Player")) { SystemManager.Instance.CF2_ChangeButtonVisible_Swim(); SystemManager.SwimModeNow = true; }
            base.AbilityStarted();
        }

        protected override void AbilityStopped()
        {
            if (CompareTag("Player")) { SystemManager.SwimModeNow = false; SystemManager.SwimModeCancel = true; }
            base.AbilityStopped();
        }
    }

    public class Dive : StateAbility
    {
        [SerializeField] protected float m_MinDiveDepth = 2;
        [SerializeField] protected float m_ColliderHeightAdjustment = -0.5f;

        protected override string StateName { get { return "Dive"; } }
        public float GetMinDiveDepth() { return m_MinDiveDepth; }
        public void SetMinDiveDepth(float depth) { m_MinDiveDepth = depth; }
        public void SetColliderHeight(float height) { m_ColliderHeightAdjustment = height; }
        public override float GetColliderHeightAdjustment() { return m_ColliderHeightAdjustment; }

        protected override void AbilityStarted()
        {
            if (CompareTag("Player")) { SystemManager.Instance.CF2_ChangeButtonVisible_Dive(); SystemManager.DiveModeNow = true; }
            base.AbilityStarted();
        }

        protected override void AbilityStopped()
        {
            if (CompareTag("Player")) { SystemManager.DiveModeNow = false; SystemManager.SwimModeCancel = true; }
            base.AbilityStopped();
        }
    }

    /// <summary>Rides a RideableObject (a horse): the character is held at its mount point.</summary>
    public class Ride : StateAbility
    {
        public RideableObject m_RideableObject;

        protected override string StateName { get { return "Ride"; } }
        public void SetRideableObject(RideableObject rideableObject) { m_RideableObject = rideableObject; }
        public override bool CanStartAbility() { return m_RideableObject != null && !m_RideableObject.isRiding; }

        protected override void AbilityStarted()
        {
            m_RideableObject.isRiding = true;
            m_Controller.StopMovement();
            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null) { rigidbody.isKinematic = true; }
            m_Transform.SetParent(m_RideableObject.MountParent);
            m_Transform.localPosition = Vector3.zero;
            m_Transform.localRotation = Quaternion.identity;
            if (CompareTag("Player")) { m_RideableObject.PlayerInput(true); }
            base.AbilityStarted();
        }

        public override bool Move() { return false; }

        protected override void AbilityStopped()
        {
            m_RideableObject.isRiding = false;
            m_RideableObject.PlayerInput(false);
            m_Transform.SetParent(null);
            var rotation = m_Transform.eulerAngles;
            m_Transform.rotation = Quaternion.Euler(0, rotation.y, 0);
            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null) { rigidbody.isKinematic = false; }
            base.AbilityStopped();
        }
    }

    public class PickupItem : StateAbility
    {
        protected override string StateName { get { return "Pickup Item.Pickup"; } }
        public override bool IsConcurrentAbility() { return true; }
    }

    /// <summary>Starts on the OnDeath event and ends on OnRespawn.</summary>
    public class Die : StateAbility
    {
        public enum CharaType { Normal, YakuzaMomo }

        [SerializeField] protected CharaType m_CharaType;
        public AudioClip m_DieSound;

        protected override string StateName { get { return "Death"; } }
        public void SetCharaType(CharaType charaType) { m_CharaType = charaType; }

        protected override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent(gameObject, "OnDeath", OnDeath);
            EventHandler.RegisterEvent(gameObject, "OnRespawn", OnRespawn);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent(gameObject, "OnDeath", OnDeath);
            EventHandler.UnregisterEvent(gameObject, "OnRespawn", OnRespawn);
        }

        private void OnDeath()
        {
            if (m_Controller != null) { m_Controller.TryStopAllAbilities(true); }
            if (m_DieSound != null) { AudioSource.PlayClipAtPoint(m_DieSound, transform.position); }
            StartAbility();
        }

        private void OnRespawn() { StopAbility(); }

        public override bool Move() { return false; }
        public override bool CanStopAbility() { return false; }
    }

    /// <summary>Plays a base and upper body state; with m_StopOnStateComplete it ends after one play.</summary>
    public class Generic : Ability
    {
        [SerializeField] protected string m_BaseStateName = string.Empty;
        [SerializeField] protected string m_UpperBodyStateName = string.Empty;
        [SerializeField] protected bool m_StopOnStateComplete = true;

        public string BaseStateName { get { return m_BaseStateName; } }
        public string UpperStateName { get { return m_UpperBodyStateName; } }

        public void SetStates(string baseState, string upperState)
        {
            m_BaseStateName = baseState;
            m_UpperBodyStateName = upperState;
        }

        public override bool CanStartAbility() { return !string.IsNullOrEmpty(m_BaseStateName) || !string.IsNullOrEmpty(m_UpperBodyStateName); }

        public override string GetDestinationState(int layer)
        {
            if (layer == m_AnimatorMonitor.BaseLayerIndex) { return m_BaseStateName ?? string.Empty; }
            if (layer == m_AnimatorMonitor.UpperLayerIndex) { return m_UpperBodyStateName ?? string.Empty; }
            return string.Empty;
        }

        private void Update()
        {
            if (!IsActive || !m_StopOnStateComplete || !m_Animator.enabled) { return; }
            var upper = !string.IsNullOrEmpty(m_UpperBodyStateName);
            var info = m_Animator.GetCurrentAnimatorStateInfo(upper ? m_AnimatorMonitor.UpperLayerIndex : m_AnimatorMonitor.BaseLayerIndex);
            if (info.IsName(upper ? m_UpperBodyStateName : m_BaseStateName) && info.normalizedTime >= 1) { StopAbility(); }
        }
    }

    /// <summary>A short hit reaction, started by the EventHandler's OnHealthDamage.</summary>
    public class DamageVisualization : Ability
    {
        [SerializeField] protected float m_Duration = 0.5f;
        private float m_EndTime;

        protected override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHealthDamage", OnDamage);
        }

        private void OnDestroy() { EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHealthDamage", OnDamage); }

        private void OnDamage(float amount, Vector3 position, Vector3 force, GameObject attacker)
        {
            var health = GetComponent<Health>();
            if (!enabled || m_Controller == null || (health != null && health.CurrentHealth <= 0)) { return; }
            m_EndTime = Time.time + m_Duration;
            m_Controller.TryStartAbility(this);
        }

        private void Update()
        {
            if (IsActive && Time.time >= m_EndTime) { StopAbility(); }
        }

        public override string GetDestinationState(int layer) { return layer == m_AnimatorMonitor.UpperLayerIndex ? "Damage" : string.Empty; }
        public override bool IsConcurrentAbility() { return true; }
    }

    /// <summary>Interacts with the Interactable whose trigger the character is in, when it is ready.</summary>
    public class Interact : StateAbility
    {
        private Interactable m_Interactable;

        protected override string StateName { get { return string.Empty; } }

        private void OnTriggerEnter(Collider other)
        {
            var interactable = other.GetComponent<Interactable>();
            if (interactable != null) { m_Interactable = interactable; }
        }

        private void OnTriggerExit(Collider other)
        {
            if (m_Interactable != null && other.GetComponent<Interactable>() == m_Interactable) { m_Interactable = null; }
        }

        public override bool CanStartAbility() { return m_Interactable != null && m_Interactable.IsInteractionReady(); }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            m_Interactable.Interact();
            StopAbility();
        }

        public override bool IsConcurrentAbility() { return true; }
    }

    public class SpeedChange : Ability
    {
        /// <summary>
        /// The multiplier is stored but never applied in this stub, so starting SpeedChange leaves
        /// the character's speed as it was. The Third Person Controller's SpeedChange scales the
        /// movement speed by this value while it is active.
        /// </summary>
        [SerializeField] protected float m_SpeedChangeMultiplier = 2;
        public override bool IsConcurrentAbility() { return true; }
    }

    /// <summary>
    /// Empty here: with the base defaults it can always start, plays no state and never stops on
    /// its own. The Third Person Controller's Vault plays a vault over an obstacle it detects in
    /// front of the character.
    /// </summary>
    public class Vault : Ability { }

    /// <summary>
    /// Also empty, unlike the Third Person Controller's ShortClimb, which climbs onto a low ledge.
    /// </summary>
    public class ShortClimb : Ability { }
}
