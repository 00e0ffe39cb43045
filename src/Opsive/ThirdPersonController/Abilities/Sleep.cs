/*
 * Lays a character down on a SleepObject handed in through SetSleepObject, and the ability can
 * only start once such an object has been supplied. AbilityStarted picks a random lie-down
 * animation and suspends IK, gravity and falling. It also ignores collisions against the object's
 * colliders, moves to the point the object returns, and may pull nearby defender characters onto
 * the same object. While active, Move heals and watches for backward input, and UpdateMovement
 * pins the character to the object's point. AbilityStopped undoes most of these changes and clears
 * the event object, so every later start needs a fresh SetSleepObject call.
 */
using Opsive.ThirdPersonController.Abilities;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Character.Abilities.HitReactions;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;
using Opsive.UltimateCharacterController.Events;
using System;
using Pathfinding;

namespace Opsive.ThirdPersonController.Abilities
{
    public class Sleep : Ability
    {
        [Tooltip("キャラクターがマウントを開始できるRideableObjectからの距離 The distance away from the RideableObject that the character can start to mount")]
        [SerializeField] protected float m_MountDistance = 2;
        [Tooltip("キャラがRideableObjectにマウントできる最大角度 The maximum angle that the character can mount onto the RideableObject")]
        [SerializeField] protected float m_MaxMountAngle = 120;
        /// <summary>
        /// Speed handed to MoveToTarget when the SleepObject is not MoveInstant.
        /// </summary>
        [Tooltip("スタートクライミング位置に移動する正規化された速度The normalized speed to move to the start climbing position")]
        [SerializeField] public float m_MinMoveToTargetSpeed = 0.5f;

        // Sitの種類です
        public enum SleepTypeID
        {
            Chair,
            Zabuton,
        };
        [SerializeField] private SleepTypeID SitType;

        private RaycastHit m_RaycastHit;

        /// <summary>
        /// Object in use while the ability runs; AbilityStopped reads many of its flags, so it must
        /// still be set when the ability stops.
        /// </summary>
        [System.NonSerialized] public SleepObject m_SleepObject;

        /// <summary>
        /// Gate for CanStartAbility: SetSleepObject sets it and AbilityStopped clears it to null.
        /// </summary>
        private SleepObject m_SleepEventObject;
        private Rigidbody m_Rigidbody;
        /// <summary>
        /// Every collider on the character and its children, cached once; AbilityStarted pairs only
        /// the ones enabled and active at that moment with the object's colliders.
        /// </summary>
        private Collider[] m_Colliders;
        /// <summary>
        /// When false, the Fall component is disabled for the duration of the ability and
        /// re-enabled on stop.
        /// </summary>
        private bool FallON = true;

        [SerializeField] public GameObject m_TextIndicator;

        CharacterStatus m_CharacterStatus;
        Fall m_Fall;
        CharacterIK m_CharacterIK;
        /// <summary>
        /// Remembers whether CharacterIK was on before the start, so AbilityStopped only re-enables
        /// it if it had been enabled.
        /// </summary>
        bool CIK_ON;

        /// <summary>
        /// One entry is chosen at random on each start and becomes the animator destination state.
        /// </summary>
        string[] AnimeName = { "bed_01", "bed_02", "bed_03", "f02_liedown_01", "f02_liedown_02", "f02_liedown_03", "liedown_06" };
        string isAnimeName = string.Empty;

        /// <summary>
        /// Set once the player is in position; the delayed isSatON checks it, so stopping within
        /// 0.5 seconds keeps isCharacterSat from being set.
        /// </summary>
        bool SleepOnFlag = false;

        Fly m_Fly;
        GenericAction m_GenericAction;
        Sit m_Sit;
        Health m_Health;

        /// <summary>
        /// Set on start when the first element of the object's Sleeping array is true, and reset on
        /// stop.
        /// </summary>
        bool Soine = false;

        /// <summary>
        /// Cache the component references.
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            // m_Fall, m_Sit, m_CharacterStatus and m_Health are later used without null checks, so
            // these components must exist on the same GameObject.
            base.Awake();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Colliders = GetComponentsInChildren<Collider>();

            m_Fall = GetComponent<Fall>();
            m_GenericAction = GetComponent<GenericAction>();
            m_CharacterIK = GetComponent<CharacterIK>();
            m_CharacterStatus = GetComponent<CharacterStatus>();

            m_Fly = GetComponent<Fly>();
            m_Sit = GetComponent<Sit>();

            m_Health = GetComponent<Health>();
        }

        protected override void Start()
        {
            base.Start();
        }


        /// <summary>
        /// 座ることができる対象が検出された場合に能力が開始する Determines if the ability can start. It can start as long as a RideableObject has been detected.
        /// </summary>
        /// <returns>Returns true if the ability can be started.</returns>
        public override bool CanStartAbility()
        {

            // Without an object from SetSleepObject the ability never starts.
            if (m_SleepEventObject == null)
            {
                if (enabled && m_Fly != null && m_Fly.IsActive == true) return false;
                return false;
            }
            // イベントで設定されている場合、RideableObject オブジェクトはそのイベントで設定されている RideableObject となります。If the RideableObject is set by an event then the RideableObject object will ben the set from the event.
            m_SleepObject = m_SleepEventObject;
            return true;
        }


        /// <summary>
        /// 能力が開始するときに呼ばれます。
        /// </summary>
        protected override void AbilityStarted()
        {
            // Random.Range with int arguments excludes the maximum, so for seven names the index
            // runs from 0 to 6.
            isAnimeName = AnimeName[UnityEngine.Random.Range(0, AnimeName.GetLength(0))];

            if (m_CharacterIK != null)
            {
                // Stores the IK state before disabling it, so AbilityStopped can restore it.
                CIK_ON = m_CharacterIK.enabled;
                m_CharacterIK.enabled = false;
            }


            // Gravity is off and root motion is forced, so the lying animation alone drives the
            // body.
            m_Rigidbody.useGravity = false;

            m_Controller.ForceRootMotion = true;

            base.AbilityStarted();

            // An active fall would fight the placement, so it is stopped first.
            if (m_Fall.IsActive) m_Fall.StopAbility();

            // アニメを有効に
            if (!m_Animator.enabled) m_Animator.enabled = true;

            // 自分のコライダーと接地シーンのコライダーを無視する
            Collider[] cols = m_SleepObject.GetComponentsInChildren<Collider>();

            // Each enabled collider of the object is paired with each enabled, active character
            // collider; AbilityStopped reverts the object's enabled colliders.
            foreach (var col in cols)
            {
                if (col.enabled == true)
                    for (int i = 0; i < m_Colliders.Length; i++)
                    {
                        if (m_Colliders[i].enabled == true && m_Colliders[i].gameObject.activeSelf == true)
                        {
                            LayerManager.IgnoreCollision(col, m_Colliders[i]);
                        }
                    }
            }

            // ターゲット位置を取得
            Transform t = m_SleepObject.GetSitPosition(m_Transform.position, m_Sit.GetHeight());

            // ターゲット位置に移動
            if (!m_SleepObject.MoveInstant) MoveToTarget(t.position, t.rotation, m_MinMoveToTargetSpeed, InPosition);
            else
            {
                // A MoveInstant object teleports the character and calls InPosition at once;
                // otherwise InPosition runs as the MoveToTarget callback.
                m_Controller.SetPosition(t.position);
                m_Controller.SetRotation(t.rotation);
                InPosition();
            }

            if (m_SleepObject.Sleeping[0] == true)
            {
                Soine = true;
            }

            // StopOnSitEnd tells AbilityStopped that it should also stop the GenericAction
            // configured here.
            if (m_SleepObject.ActionType != GenericAction.Type.None && m_GenericAction != null)
            {
                m_GenericAction.type = m_SleepObject.ActionType;
                m_GenericAction.StopOnSitEnd = true;
            }

            // 椅子圧縮重くなるので固定されたら
            if (m_SleepObject.Freeze == true)
            {
                // FreezeAll holds the body still; AbilityStopped sets FreezeRotation back.
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }

            if (!FallON) m_Fall.enabled = false;


            // The blob shadow is hidden while lying down and shown again on stop.
            if (SystemManager.Instance.BlobShadow != null)
            {
                SystemManager.Instance.BlobShadow.SetActive(false);
            }

            // Every defender is flagged as sleeping. If the object has SleepNearDefender set, a
            // defender whose squared distance is under 20 (about 4.47 units) and for which
            // CanSleep passes gets the same object, starts its own Sleep and has its nav mesh
            // turned off. For example, a defender at 4 units (16) joins, but one at 5 units (25)
            // does not.
            for(int i = 0; i < m_CharacterStatus.GetDefenderCharaNum(); i++)
            {
                CharacterAI charaAI = m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>();
                charaAI.isDefendCharaSleep = true;
                Debug.Log("Defender Sleep 0 " + name);

                if(m_SleepObject.SleepNearDefender)
                {
                    Debug.Log("Defender Sleep 1 " + name);
                    if((m_CharacterStatus.DefenderChara[i].transform.position - this.transform.position).sqrMagnitude < 20.0f)
                    {
                        Debug.Log("Defender Sleep 2 " + name);
                        Sleep other_Sleep = m_CharacterStatus.DefenderChara[i].GetComponent<Sleep>();
                        if(m_SleepObject.CanSleep())
                        {
                            Debug.Log("Defender Sleep 3 " + name);
                            other_Sleep.SetSleepObject(m_SleepObject);

                            other_Sleep.StartAbility();

                            charaAI.NavMeshOFF();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once the target is reached; DetermineStates makes the AnimatorMonitor query
        /// GetDestinationState and enter the chosen animation.
        /// </summary>
        private void InPosition()
        {
            m_AnimatorMonitor.DetermineStates();

            //プレイヤーかどうか
            if (gameObject.CompareTag("Player"))
            {
                // Only the Player-tagged character updates the global sitting flags and the trophy
                // check.
                SystemManager.Instance.isCharacterSitting = true;

                //　トロフィー達成済みの椅子かどうか
                if (m_SleepObject.TrophySitCheck) TrophyManager.Instance.SitAreaCheckAll(null);

                SleepOnFlag = true;

                // isCharacterSat is raised 0.5 seconds later, and only if SleepOnFlag is still
                // true by then.
                Invoke("isSatON", 0.5f);
            }

            if (m_SleepObject.IsKinematicON)
            {
                // Kinematic with all constraints frozen; AbilityStopped restores isKinematic,
                // isTrigger, FreezeRotation and the grounded friction material.
                m_Rigidbody.isKinematic = true;

                m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }

            if (m_SleepObject.ParentSet)
            {
                // Parenting makes the character follow the object if it moves; AbilityStopped
                // unparents it.
                transform.SetParent(m_SleepObject.gameObject.transform);
            }
        }

        private void isSatON()
        {
            if (SleepOnFlag == false) return;

            SystemManager.Instance.isCharacterSat = true;
        }


        /// <summary>
        /// When the player has entered the target state then determine the next state for the AnimatorMonitor.
        /// </summary>
        /// <param name="layer">The layer of the animator.</param>
        /// <returns>The next state.</returns>
        public override string GetDestinationState(int layer)
        {
            // Only the base and upper layers receive the sleep animation; every other layer gets
            // an empty string.
            if (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex)
            {
                return string.Empty;
            }

            return isAnimeName;
        }

        /// <summary>
        /// アビリティがアクティブなときに移動が実行されます。 Perform movement while the ability is active.
        /// </summary>
        /// <returns>ベースムーブメントが実行される必要があるかどうか Should the base movement be executed?</returns>
        public override bool Move()
        {
            // 後ろに進んだとき
            if (m_Controller.RelativeInputVector.z < -0.1f)
            {
                // Backward input below -0.1 on the z axis ends the sleep.
                StopAbility();
            }

            if (m_Health.CurrentHealth < m_Health.MaxHealth)
            {
                // Heals 0.02 on each Move call until health reaches the maximum.
                m_Health.Heal(0.02f);
            }

            return true;
        }

        /// <summary>
        /// 移動が行われた後に能力を動かして回転する Update the position and rotation to move and rotate the ability.
        /// </summary>
        /// <returns>Should the position and rotation be updated from the base controller?</returns>
        public override bool UpdateMovement()
        {
            // The point is queried again on every update, so the character tracks the object. Only
            // the vertical root motion is added, and horizontal root motion is discarded.
            Vector3 pos = m_SleepObject.GetSitPosition(m_Transform.position, m_Sit.GetHeight()).position;

            pos.y += m_Controller.RootMotionForce.y;

            m_Controller.SetPosition(pos);

            // Velocity and root motion are cleared each update so they cannot build up; returning
            // false stops the base controller from moving the character again.
            m_Controller.Velocity = Vector3.zero;
            m_Controller.RootMotionForce = Vector3.zero;

            return false;
        }


        /// <summary>
        /// Prevent the base controller from updating the rotation.
        /// </summary>
        /// <returns>False to prevent the base controller from updating the rotation.</returns>
        public override bool UpdateRotation()
        {
            // Rotation stays as it was set when the character reached the target.
            return false;
        }


        /// <summary>
        /// 能力が開始された時に能力を停止して良いかどうかの判定 Determines if the ability should be stopped when the ability is being started.
        /// </summary>
        /// <returns>能力停止してよいかどうか true if the ability can be stopped.</returns>
        public override bool CanStopAbility()
        {
            return true;
        }

        /// <summary>
        /// 能力が止まったときに呼ばれます。
        /// </summary>
        protected override void AbilityStopped()
        {
            base.AbilityStopped();



            Soine = false;

            // Re-enables IK only if it was on before the start.
            if (CIK_ON) m_CharacterIK.enabled = true;

            // アニメを無効に
            if (m_CharacterStatus.m_IsRendered != null
            && m_CharacterStatus.m_IsRendered._isRendered == false
            && m_Animator.enabled) m_Animator.enabled = false;

            m_Rigidbody.useGravity = true;

            m_Controller.ForceRootMotion = false;

            // When the object's ColliderON is false, the CapsuleCollider is switched back on here.
            if (!m_SleepObject.ColliderON)
            {
                GetComponent<CapsuleCollider>().enabled = true;
            }

            // 椅子圧縮重くなるので固定されてたら戻す
            if (m_SleepObject.IsKinematicON == true)
            {
                //isTrigger戻して
                GetComponent<CapsuleCollider>().isTrigger = false;
                m_Rigidbody.isKinematic = false;
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                GetComponent<CapsuleCollider>().material = m_Controller.GroundedIdleFrictionMaterial;
            }

            if (m_SleepObject.ParentSet) { transform.SetParent(null); }

            // Keeps only yaw, so the character stands upright after lying down.
            transform.localRotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);


            // Undoes the IgnoreCollision pairs for the object's colliders that are enabled at this
            // moment.
            Collider[] cols = m_SleepObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].enabled == true)
                    LayerManager.RevertCollision(cols[i]);
            }

            // After this, CanStartAbility returns false until SetSleepObject is called again.
            m_SleepEventObject = null;

            if (!FallON) m_Fall.enabled = true;

            if (gameObject.CompareTag("Player"))
            {
                // Clearing SleepOnFlag cancels a pending isSatON call.
                SleepOnFlag = false;
                SystemManager.Instance.isCharacterSitting = false;
                SystemManager.Instance.isCharacterSat = false;
            }

            if (m_SleepObject.ActionType != GenericAction.Type.None && m_GenericAction != null)
            {
                // The GenericAction is stopped only when AbilityStarted marked it through
                // StopOnSitEnd.
                if (m_GenericAction.StopOnSitEnd)
                {
                    m_GenericAction.StopOnSitEnd = false;
                    m_GenericAction.StopAbility();
                }

                m_GenericAction.type = GenericAction.Type.None;
            }

            // 椅子圧縮重くなるので固定されてたら戻す
            if (m_SleepObject.Freeze == true)
            {
                // Clears the FreezeAll set on start, then restores rotation-only freezing.
                m_Rigidbody.constraints = RigidbodyConstraints.None;
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            }

            if (SystemManager.Instance.BlobShadow != null)
            {
                SystemManager.Instance.BlobShadow.SetActive(true);
            }

            // Every defender's sleep flag is cleared, including those that were never moved onto
            // the object.
            for(int i = 0; i < m_CharacterStatus.GetDefenderCharaNum(); i++)
            {
                CharacterAI charaAI = m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>();
                charaAI.isDefendCharaSleep = false;
            }
        }
        /// <summary>
        /// Sets the SleepObject from an event.
        /// </summary>
        /// <param name="sleepObj">The SleepObject that has been set by an event.</param>
        public void SetSleepObject(SleepObject sleepObj) { m_SleepEventObject = sleepObj; m_SleepObject = sleepObj; }

        /// <summary>
        /// Shows or hides the text indicator, if one is assigned.
        /// </summary>
        public override void ChangeIndicator(bool bl)
        {
            if (m_TextIndicator != null) m_TextIndicator.SetActive(bl);
        }

    }
}
