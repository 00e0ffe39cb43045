/*
 * Lets the character pick up the ragdolled character recorded in SystemManager's character status,
 * hold it on its right shoulder and later drop it back as a ragdoll. CanStartAbility both checks
 * the conditions and selects the target, so AbilityStarted depends on it having run first.
 * AbilityStarted stops the carrier's weapons, switches off the carried character's AI, controller,
 * physics and colliders, parents it to the carrier's shoulder bone and plays a shoulder animation
 * on it. A 3-second Invoke then lets the carried AI move again. AbilityStopped restores the saved
 * parent, places the body in front of and above the carrier, re-enables its colliders and turns it
 * back into a ragdoll, clearing both carry fields.
 */
using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{

    /// <summary>
    /// The Carry ability allows the character to carry a ragdolled character on its shoulder.
    /// </summary>
    public class Carry : Ability
    {
        [SerializeField]
        [Tooltip("The layers that can be moved")]
        protected LayerMask m_CarryLayer;
        [Tooltip("Start moving when the angle between the character and the Moveable object is less than this amount")]
        public GameObject m_CarryObject;
        private Transform m_CarryParentBU;
        private RagdollGenerater m_RagdollGenerater;
        [SerializeField] public GameObject m_TextIndicator;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // When no layer is assigned in the inspector (mask value 0), the mask defaults to the
            // single bit of the layer named "Ragdoll"; for example, a layer index of 8 gives 1 <<
            // 8 = 256.
            if (m_CarryLayer.value == 0)
            {
                m_CarryLayer = 1 << LayerMask.NameToLayer("Ragdoll");
            }

            // The carrier's own RagdollGenerater; CanStartAbility refuses to start while it is
            // missing or while the carrier itself is ragdolled.
            m_RagdollGenerater = GetComponent<RagdollGenerater>();
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Can the ability start?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            // m_CarryParentBU is set only while something is carried and is cleared at the end of
            // AbilityStopped, so here it acts as the "already carrying" guard. The target comes
            // from the shared character status, not from the layer mask.
            if (m_CarryParentBU == null && SystemManager.Instance.m_CharacterStatus.RagdollChara != null && m_RagdollGenerater != null && !m_RagdollGenerater.isRagDoll) { 
                m_CarryObject = SystemManager.Instance.m_CharacterStatus.RagdollChara;
                return true;
            } else { 
                return false;
            }
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            // Without a selected target the start returns early, before base.AbilityStarted runs.
            if (null == m_CarryObject) { 
                return;
            }

            base.AbilityStarted();

            // The stored object may be a child, so this climbs to the object holding
            // RigidbodyCharacterController; every later GetComponent call then works on that
            // character root.
            m_CarryObject = m_CarryObject.GetComponentInParent<RigidbodyCharacterController>().gameObject;
            // Any weapon the carrier is using is stopped, which matches CanHaveItemEquipped
            // returning false while carrying.
            Weapon[] WeaponAll = GetComponentsInChildren<Weapon>();
            for (int i = 0; i < WeaponAll.GetLength(0); i++)
            {
                WeaponAll[i].TryStopUse();
            }

            m_CarryObject.GetComponent<RagdollGenerater>().UpdateOffScreenON();

            // AIの停止
            m_CarryObject.GetComponent<CharacterAI>().enabled = false;
            m_CarryObject.GetComponent<CharacterAI>().StopMove(true);
            if (m_CarryObject.GetComponent<CharacterIK>() != null)
            {
                m_CarryObject.GetComponent<CharacterIK>().enabled = false;
            }
            // 四肢IKがかからないように
            m_CarryObject.GetComponent<RigidbodyCharacterController>().Aim = false;

            // キャラコントロールの停止
            m_CarryObject.GetComponent<RigidbodyCharacterController>().enabled = false;
            // Freezing position and making the body kinematic keeps physics from moving the
            // carried character once it follows the shoulder bone.
            m_CarryObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
            m_CarryObject.GetComponent<Rigidbody>().isKinematic = true;

            // 剛体の運動量を0
            m_CarryObject.GetComponent<RagdollGenerater>().ResetVelocity();
            // 剛体停止
            m_CarryObject.GetComponent<RagdollGenerater>().ResetTransform();
            // ラグドール化凍結
            m_CarryObject.GetComponent<RagdollGenerater>().RagdollFreeze();
            // 剛体設定変更
            m_CarryObject.GetComponent<RagdollGenerater>().FistColOFF();

            m_CarryObject.GetComponent<RagdollGenerater>().HeadRB_ONOFF(false);// 頭部nulになっているので処理を回避

            m_CarryObject.GetComponent<CapsuleCollider>().enabled = false;

            // Mesh用のコライダ消す
            Collider[] MeshCollider = m_CarryObject.GetComponentsInChildren<Collider>();
            // GetComponentsInChildren also returns the root's own colliders, so every collider on
            // the carried character is disabled. This keeps it from colliding with the carrier,
            // and AbilityStopped turns them back on.
            for (int i = 0; i < MeshCollider.GetLength(0); i++)
            {
                MeshCollider[i].enabled = false;
            }

            // The shoulder transform comes from the carrier's RagdollGenerater. The previous
            // parent is saved before reparenting so AbilityStopped can restore it.
            Transform TargetParent = GetComponent<RagdollGenerater>().ShoulderR_T;
            m_CarryParentBU = m_CarryObject.transform.parent;
            m_CarryObject.transform.SetParent(TargetParent);
            // Offsets are local to the shoulder bone and depend on the rig. Mixamo models sit 0.2
            // below it, rotated (0, 108, -102). Other models sit 0.16 along its local -x, turned
            // 180 degrees about y.
            if (SystemManager.Instance.isMixamoModel(SystemManager.Instance.m_Character))
            {
            m_CarryObject.transform.localPosition = new Vector3(0f, -0.2f, 0f);
            m_CarryObject.transform.localRotation = Quaternion.Euler(0f, 108f, -102);
            } else { 
            m_CarryObject.transform.localPosition = new Vector3(-0.16f, 0f, 0f);
            m_CarryObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0);
            }

            // The shoulder animation is requested, then the Animator is enabled, then it is
            // requested again. The hips are zeroed and the shoulder pose is applied afterwards.
            m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("CarryShoulderDown", "CarryShoulderDown");
            m_CarryObject.GetComponent<Animator>().enabled = true;
            m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("CarryShoulderDown", "CarryShoulderDown");
            m_CarryObject.GetComponent<RagdollGenerater>().ZeroHipTransform();
            m_CarryObject.GetComponent<RagdollGenerater>().PoseShoulderDown();

            // MeshのUpdate設定
            CharacterStatus Status = m_CarryObject.GetComponent<CharacterStatus>();
            // updateWhenOffscreen keeps the body and skirt skinned meshes animating while off
            // screen; each mesh is touched only when present.
            if (Status != null)
            {
                if (Status.m_SkinnedMeshBody != null)
                {
                    Status.m_SkinnedMeshBody.updateWhenOffscreen = true;
                }
                if (Status.m_SkinnedMeshSkirt != null)
                {
                    Status.m_SkinnedMeshSkirt.updateWhenOffscreen = true;
                }
            }

            // 運ばれるオブジェクトのアニメーションを再開
            m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
            m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("CarryShoulderDown", "CarryShoulderDown");

            // AI movement is stopped once more after the animation restart; CarryObjStopInvoke
            // lifts this stop 3 seconds later.
            m_CarryObject.GetComponent<CharacterAI>().StopMove(true);
            Invoke(nameof(CarryObjStopInvoke), 3f);

        }

        // 運ばれるオブジェクトの停止
        private void CarryObjStopInvoke()
        {
            // If the carry ended or the target was cleared within those 3 seconds, the AI is left
            // as it is.
            if (null == m_CarryObject || !IsActive)
            {
                return;
            }

            // AIの停止を解除
            if (m_CarryObject != null)
            {
                m_CarryObject.GetComponent<CharacterAI>().StopMove(false);
            }
        }

        // Shoulderポーズ解除時のアニメ再開
        private void AnimeON()
        {
            // Acts only while the ability is active: it re-enables the carried Animator and
            // requests the shoulder animation again.
            if (IsActive)
            {
                m_CarryObject.GetComponent<Animator>().enabled = true;
                m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("CarryShoulderDown", "CarryShoulderDown");
            }
        }

        /// <summary>
        /// Returns the state that the ability is attempting to transition to.
        /// </summary>
        /// <param name="layer">The ability layer.</param>
        /// <returns>The state that the ability is attempting to transition to.</returns>
        public override string GetDestinationState( int layer)
        {
            // The shoulder pose uses only the upper body layer; for every other layer an empty
            // state is returned, so this ability requests no transition there.
            if (layer != m_AnimatorMonitor.UpperLayerIndex)
            {
                return string.Empty;
            }
            return "CarryShoulder";
        }
        public override bool Move()
        {
            return true;
        }
     

        /// <summary>
        /// The ability has stopped.
        /// </summary>
        protected override void AbilityStopped()
        {
            base.AbilityStopped();

            // The saved parent is restored first. The carried animation is then stopped and its
            // Animator disabled, before the body is handed back to ragdoll physics below.
            if ( null != m_CarryObject){
                m_CarryObject.transform.SetParent(m_CarryParentBU);
            }
            if ( null != m_CarryObject){
                m_CarryObject.GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
            }
            if ( null != m_CarryObject){
                m_CarryObject.GetComponent<Animator>().enabled = false;
            }

            if ( null != m_CarryObject){
                // The drop point is one unit forward and one unit up from the carrier in world
                // space; for example, a carrier at (0, 0, 0) facing +z drops the body at (0, 1,
                // 1). The local rotation is then reset relative to the restored parent.
                m_CarryObject.transform.position = transform.position + transform.forward * 1f + transform.up * 1f;
            }
            if ( null != m_CarryObject){
                m_CarryObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }

            if ( null != m_CarryObject){
                // Re-enables every collider disabled at start. The root CapsuleCollider, which
                // this loop also turns on, is switched off again right after.
                Collider[] MeshCollider = m_CarryObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < MeshCollider.GetLength(0); i++)
                {
                    MeshCollider[i].enabled = true;
                }
            }

            if ( null != m_CarryObject){
                m_CarryObject.GetComponent<CapsuleCollider>().enabled = false;
            }

            // isRagDoll is cleared before RagdollON(0f) is called on the carried character.
            if ( null != m_CarryObject){
                m_CarryObject.GetComponent<RagdollGenerater>().isRagDoll = false;
            }
            if ( null != m_CarryObject){
                m_CarryObject.GetComponent<RagdollGenerater>().RagdollON(0f);
            }

            // Clearing both fields lets CanStartAbility accept a new carry.
            m_CarryParentBU = null;
            m_CarryObject = null;
        }

        /// <summary>
        /// Can the ability be stopped?
        /// </summary>
        /// <returns>True if the ability can be stopped.</returns>
        public override bool CanStopAbility()
        {
            return true;
        }

        /// <summary>
        /// Should the IK be used for the specified layer?
        /// </summary>
        /// <param name="layer">The layer to check.</param>
        /// <returns>True if the IK should be used.</returns>
        public override bool CanUseIK(int layer)
        {
            // IK is switched off only on the upper layer, where the shoulder pose plays; every
            // other layer keeps IK.
            return layer != m_AnimatorMonitor.UpperLayerIndex;
        }

        /// <summary>
        /// Can the character have an item equipped?
        /// </summary>
        /// <returns>True if the character can have an item equipped.</returns>
        public override bool CanHaveItemEquipped()
        {
            return false;
        }

        /// <summary>
        /// Is this a concurrent ability? A concurrent ability can run with other concurrent abilities at the same time.
        /// </summary>
        /// <returns>True if this is concurrent.</returns>
        public override bool IsConcurrentAbility()
        {
            return true;
        }

        public override void ChangeIndicator(bool bl)
        {
            // The indicator is optional; when it is unassigned, this call does nothing.
            if (m_TextIndicator != null)
            {
                m_TextIndicator.SetActive(bl);
            }
        }
    }
}
