// Stand-in for Opsive Third Person Controller's RigidbodyCharacterController, as modified by the game
// (TryStartGenericAnime, TryStartGeneric, friction helpers). Plain movement, abilities through their hooks.
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class RigidbodyCharacterController : MonoBehaviour
    {
        [SerializeField] protected float m_RotationSpeed = 6;
        [SerializeField] protected float m_MoveSpeed = 2;
        [SerializeField] protected bool m_UseRootMotion = true;
        [SerializeField] protected PhysicMaterial m_GroundedIdleFrictionMaterial;
        [SerializeField] protected PhysicMaterial m_MaxFrictionMaterial;
        [SerializeField] protected PhysicMaterial m_FrictionlessMaterial;

        private Transform m_Transform;
        private Rigidbody m_Rigidbody;
        private CapsuleCollider m_CapsuleCollider;
        private AnimatorMonitor m_AnimatorMonitor;
        private Ability[] m_Abilities = new Ability[0];
        private Quaternion m_LookRotation = Quaternion.identity;
        private int m_InputAge;

        public Vector3 InputVector { get; set; }
        public Vector3 RelativeInputVector { get; set; }
        public Vector3 Velocity { get; set; }
        public Vector3 RootMotionForce { get; set; }
        /// <summary>
        /// Grounded is only what callers set, and it starts as true; the asset's controller works
        /// it out itself from its own ground check.
        /// </summary>
        public bool Grounded { get; set; } = true;
        public bool Aim { get; set; }
        public bool Aiming { get { return Aim; } }
        public bool ForceRootMotion { get; set; }
        public bool UseRootMotion { get { return m_UseRootMotion || ForceRootMotion; } set { m_UseRootMotion = value; } }
        public float RotationSpeed { get { return m_RotationSpeed; } set { m_RotationSpeed = value; } }
        public bool Moving { get { return InputVector.sqrMagnitude > 0.0001f; } }
        public CapsuleCollider CapsuleCollider { get { Bind(); return m_CapsuleCollider; } }
        public PhysicMaterial GroundedIdleFrictionMaterial { get { return m_GroundedIdleFrictionMaterial; } }
        public Ability[] Abilities { get { return RefreshAbilities(); } }

        protected virtual void Awake()
        {
            Bind();
            if (m_MaxFrictionMaterial == null) { m_MaxFrictionMaterial = new PhysicMaterial { dynamicFriction = 1, staticFriction = 1 }; }
            if (m_FrictionlessMaterial == null) { m_FrictionlessMaterial = new PhysicMaterial { dynamicFriction = 0, staticFriction = 0 }; }
            RefreshAbilities();
        }

        /// <summary>Finds the character's parts (again when they were added after the controller).</summary>
        private void Bind()
        {
            m_Transform = transform;
            if (m_Rigidbody == null) { m_Rigidbody = GetComponent<Rigidbody>(); }
            if (m_CapsuleCollider == null) { m_CapsuleCollider = GetComponent<CapsuleCollider>(); }
            if (m_AnimatorMonitor == null) { m_AnimatorMonitor = GetComponent<AnimatorMonitor>(); }
        }

        private Ability[] RefreshAbilities()
        {
            var abilities = GetComponents<Ability>();
            if (abilities.Length != m_Abilities.Length)
            {
                m_Abilities = abilities;
                for (int i = 0; i < m_Abilities.Length; i++)
                {
                    m_Abilities[i].Index = i;
                    m_Abilities[i].Bind();
                }
            }
            return m_Abilities;
        }

        private void Update()
        {
            foreach (var ability in RefreshAbilities())
            {
                if (ability == null || !ability.enabled) { continue; }
                if (!ability.IsActive && ability.StartType == Ability.AbilityStartType.Automatic) { TryStartAbility(ability); }
                else if (ability.IsActive && ability.StopType == Ability.AbilityStopType.Automatic) { TryStopAbility(ability); }
            }
        }

        private void FixedUpdate()
        {
            var deltaTime = Time.fixedDeltaTime;
            Bind();
            if (++m_InputAge > 2) { InputVector = RelativeInputVector = Vector3.zero; }
            var direction = m_LookRotation * InputVector;
            direction.y = 0;
            RelativeInputVector = Quaternion.Inverse(m_Transform.rotation) * direction;
            var abilities = RefreshAbilities();
            foreach (var ability in abilities)
            {
                if (ability != null && ability.IsActive && ability.StepMoveToTarget(deltaTime)) { return; }
            }
            foreach (var ability in abilities)
            {
                if (ability != null && ability.IsActive && !ability.Move()) { return; }
            }
            if (m_AnimatorMonitor != null)
            {
                m_AnimatorMonitor.SetForwardInputValue(RelativeInputVector.z);
                m_AnimatorMonitor.SetHorizontalInputValue(RelativeInputVector.x);
            }
            bool rotate = true, move = true;
            foreach (var ability in abilities)
            {
                if (ability != null && ability.IsActive && !ability.UpdateRotation()) { rotate = false; }
            }
            if (rotate && direction.sqrMagnitude > 0.0001f)
            {
                m_Transform.rotation = Quaternion.Slerp(m_Transform.rotation, Quaternion.LookRotation(direction), Mathf.Clamp01(m_RotationSpeed * deltaTime));
            }
            Velocity = direction * m_MoveSpeed;
            foreach (var ability in abilities)
            {
                if (ability != null && ability.IsActive && !ability.UpdateMovement()) { move = false; }
            }
            if (move && (m_Rigidbody == null || !m_Rigidbody.isKinematic))
            {
                // The stub moves the transform directly by velocity times the step, with no
                // gravity or ground contact. The asset's controller instead drives its Rigidbody
                // and handles gravity and the ground.
                m_Transform.position += (Velocity + RootMotionForce) * deltaTime;
            }
            RootMotionForce = Vector3.zero;
        }

        /// <summary>Sets the input: horizontal and forward movement relative to lookRotation.</summary>
        public void Move(float horizontalMovement, float forwardMovement, Quaternion lookRotation)
        {
            InputVector = new Vector3(horizontalMovement, 0, forwardMovement);
            m_LookRotation = Quaternion.Euler(0, lookRotation.eulerAngles.y, 0);
            m_InputAge = 0;
        }

        public void StopMovement()
        {
            Bind();
            InputVector = RelativeInputVector = Velocity = RootMotionForce = Vector3.zero;
            if (m_Rigidbody != null && !m_Rigidbody.isKinematic) { m_Rigidbody.velocity = Vector3.zero; }
        }

        public void SetPosition(Vector3 position) { transform.position = position; }
        public void SetRotation(Quaternion rotation) { transform.rotation = rotation; }

        /// <summary>Called by Ability.StartAbility: a non-concurrent ability ends the other non-concurrent ones.</summary>
        internal void AbilityWillStart(Ability starting)
        {
            if (System.Array.IndexOf(RefreshAbilities(), starting) < 0) { m_Abilities = new Ability[0]; RefreshAbilities(); }
            starting.ChangeIndicator(false);
            if (starting.IsConcurrentAbility()) { return; }
            foreach (var ability in m_Abilities)
            {
                if (ability != starting && ability.IsActive && !ability.IsConcurrentAbility()) { ability.StopAbility(); }
            }
        }

        public bool TryStartAbility(Ability ability)
        {
            if (ability == null || ability.IsActive) { return false; }
            foreach (var active in RefreshAbilities())
            {
                if (active == null || !active.IsActive) { continue; }
                if (!ability.IsConcurrentAbility() && !active.IsConcurrentAbility() && active.Index < ability.Index) { return false; }
            }
            if (!ability.CanStartAbility()) { return false; }
            ability.StartAbility();
            return ability.IsActive;
        }

        public bool TryStopAbility(Ability ability)
        {
            if (ability == null || !ability.IsActive || !ability.CanStopAbility()) { return false; }
            ability.StopAbility();
            return true;
        }

        public void TryStopAllAbilities(bool fromDeath = false)
        {
            foreach (var ability in RefreshAbilities())
            {
                if (ability != null && ability.IsActive && (fromDeath || ability.CanStopAbility())) { ability.StopAbility(); }
            }
        }

        /// <summary>The game's addition: plays the given states through its GenericAnime ability.</summary>
        public bool TryStartGenericAnime(string baseState, string upperState, bool stopOnMove = false, bool loop = false, bool completeOnBaseLayer = false)
        {
            var anime = GetComponent<GenericAnime>();
            if (anime == null) { return false; }
            anime.SetStates(baseState, upperState, stopOnMove, loop, completeOnBaseLayer);
            return anime.IsActive || TryStartAbility(anime);
        }

        public void TryStopGenericAnime()
        {
            var anime = GetComponent<GenericAnime>();
            if (anime != null) { anime.StopAbility(); }
        }

        /// <summary>The game's addition: starts the Generic ability that plays the named state.</summary>
        public bool TryStartGeneric(string stateName)
        {
            var generics = GetComponents<Generic>();
            if (generics.Length == 0) { return false; }
            var generic = System.Array.Find(generics, g => g.BaseStateName == stateName || g.UpperStateName == stateName);
            if (generic == null)
            {
                generic = generics[0];
                generic.SetStates(stateName, stateName);
            }
            return TryStartAbility(generic);
        }

        public void TryStopAllGeneric()
        {
            foreach (var generic in GetComponents<Generic>()) { generic.StopAbility(); }
        }

        public bool SharedMethod_IndependentLook() { return false; }
        public bool SharedMethod_CanUseIK(int layer) { return System.Array.TrueForAll(RefreshAbilities(), a => a == null || !a.IsActive || a.CanUseIK(layer)); }
        public bool SharedMethod_CanUseItem() { return System.Array.TrueForAll(RefreshAbilities(), a => a == null || !a.IsActive || a.CanInteractItem()); }

        public void SetPhysicMaterialMaxFriction() { Bind(); if (m_CapsuleCollider != null) { m_CapsuleCollider.material = m_MaxFrictionMaterial; } }
        public void SetPhysicMaterialFrictionless() { Bind(); if (m_CapsuleCollider != null) { m_CapsuleCollider.material = m_FrictionlessMaterial; } }
    }
}
