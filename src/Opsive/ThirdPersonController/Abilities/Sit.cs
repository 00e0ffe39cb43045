/*
 * Lets a character sit on objects that carry a SitObject component, and runs as an Ability on the
 * character. CanStartAbility finds a seat in one of two ways: a forward raycast, for the player
 * only, or a seat handed in through SetSitObject. AbilityStarted disables gravity, forces root
 * motion, makes the seat and character ignore each other's collisions, and moves the character to
 * the seat point. InPosition then sets the ride state that GetDestinationState turns into a pose,
 * and delayed callbacks later mark the character as seated. While active, UpdateMovement pins the
 * character to its seat each update, Move ends the ability on backward or sideways input, and
 * AbilityStopped reverses the changes according to the same SitObject flags.
 */
using UnityEngine;
using Opsive.ThirdPersonController.Abilities.Items;
using Opsive.ThirdPersonController.Abilities.Items.Actions;
using Opsive.ThirdPersonController;
using static Opsive.ThirdPersonController.Utility;

#pragma warning disable 0649

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// One instance per character; m_SitObject and the Sitting index are shared by start, update
    /// and stop, and many seat flags are read again in AbilityStopped to decide what to undo.
    /// </summary>
    public class Sit : Ability
    {
        /// <summary>
        /// Passed to the seat's GetSitPosition to pick the seat point, and exposed through
        /// GetHeight and SetHeight.
        /// </summary>
        public enum CharacterHeightTypeID
        {
            Big1,
            Big2,
            Middle1,
            Middle2,
            Middle3,
            Small1,
            Small2,
            CatButler
        }
        /// <summary>
        /// Kind of seat, stored in the serialized SitType field.
        /// </summary>
        public enum SitTypeID
        {
            Chair,
            Zabuton,
            SankakuMokuba,
            DrivePassengerSeat,
        }
        /// <summary>
        /// Only None and Mount are assigned here: None while the character is walking to the seat
        /// or after stopping, which makes GetDestinationState return an empty state, and Mount once
        /// InPosition runs.
        /// </summary>
        private enum RideID
        {
            None,       // 未使用                   Unused
            Mount,      // 乗りに行くステート        Go to get on
            Ride,       // マウント状態              Mount state
            Dismount,   // 降りるステート            Descent state
        }
        /// <summary>
        /// Used only as the length of the player's forward raycast in CanStartAbility.
        /// </summary>
        [Tooltip("キャラクターがマウントを開始できるRideableObjectからの距離 The distance away from the RideableObject that the character can start to mount")]
        [SerializeField] protected float m_MountDistance = 2;
        [Tooltip("キャラがRideableObjectにマウントできる最大角度 The maximum angle that the character can mount onto the RideableObject")]
        [SerializeField] protected float m_MaxMountAngle = 120;
        /// <summary>
        /// If this is left at zero in the inspector, Awake replaces it with the layer named "Sit".
        /// </summary>
        [Tooltip("キャラが座れるレイヤー The layers that can be sit")]
        [SerializeField] protected LayerMask m_SitLayer;
        /// <summary>
        /// Passed to MoveToTarget as the approach speed when the seat is not reached instantly.
        /// </summary>
        [Tooltip("スタートクライミング位置に移動する正規化された速度The normalized speed to move to the start climbing position")]
        [SerializeField] public float m_MinMoveToTargetSpeed = 0.5f;
        [SerializeField]
        private SitTypeID   SitType;
        /// <summary>
        /// Selects which seat point GetSitPosition returns, for example a different height for
        /// Small1 than for Big1.
        /// </summary>
        [SerializeField]
        private CharacterHeightTypeID CharacterHeightType = CharacterHeightTypeID.Middle1;

        private RideID m_RideID;
        private RaycastHit m_RaycastHit;        // 当たり判定                Hit detection
        /// <summary>
        /// The current seat, set by CanStartAbility or SetSitObject; it is not cleared on stop, so
        /// later calls such as AddTorque still see the last seat.
        /// </summary>
        public SitObject m_SitObject;
        /// <summary>
        /// A seat forced from outside; while it is non-null, CanStartAbility skips all checks, and
        /// AbilityStopped clears it.
        /// </summary>
        private SitObject m_SitEventObject;
        private Rigidbody m_Rigidbody;
        /// <summary>
        /// Copied from the seat at start; when it is false, Fall is disabled while seated and
        /// re-enabled on stop, and the animator is left on at stop.
        /// </summary>
        private bool FallON = true;
        /// <summary>
        /// Cached once in Awake and used to pair the character's colliders with the seat's
        /// colliders for ignoring collisions.
        /// </summary>
        private Collider[] m_Colliders;
        /// <summary>
        /// Holds exactly the colliders this ability switched off, so stopping re-enables those and
        /// not ones that were already off.
        /// </summary>
        private readonly System.Collections.Generic.List<Collider> m_DisabledColliders = new System.Collections.Generic.List<Collider>();
        [SerializeField]
        public GameObject m_TextIndicator;
        private CharacterStatus m_CharacterStatus;
        private Fall m_Fall;
        private CharacterIK m_CharacterIK;
        /// <summary>
        /// Remembers whether CharacterIK was enabled before sitting, so stopping only re-enables it
        /// if it was on.
        /// </summary>
        private bool CIK_ON;
        /// <summary>
        /// Set in InPosition and cleared on stop; the delayed isSatON callbacks check it so a stop
        /// before the delay leaves isSat false.
        /// </summary>
        private bool SatOnFlag;
        public bool isSat;
        /// <summary>
        /// Captured in InPosition before any reparenting and restored in AbilityStopped.
        /// </summary>
        private Transform ParentBU;     // Sit使用前の親の変数
        public GameObject DisableObject;     // ソファーには座れない

        /// <summary>
        /// Taken from GetSittingNum at start, passed to GetSitPosition every update, and handed
        /// back through ResetSittingNum on stop; AddTorque acts only for index 0.
        /// </summary>
        public int Sitting = -1; //何番目に座っているか-1は立つ
        /// <summary>
        /// Saved at start only when the seat has ScaleReset, and written back on stop under the
        /// same flag.
        /// </summary>
        private Vector3 Cscale;
        private Fly m_Fly;
        private GenericAction m_GenericAction;
        /// <summary>
        /// When set, InPosition nudges the character's position after it is seated.
        /// </summary>
        public bool Kitten;

        /// <summary>
        /// Caches sibling components; m_Rigidbody and m_CharacterStatus are used later without null
        /// checks, so the character needs both.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Colliders = GetComponentsInChildren<Collider>();
            m_Fall = GetComponent<Fall>();
            m_GenericAction = GetComponent<GenericAction>();
            // A default value must be specified.
            if (m_SitLayer.value == 0) 
            {
                // Shifts 1 by the layer index to make a mask; for example, layer 8 gives the mask
                // value 256.
                m_SitLayer = 1 << LayerMask.NameToLayer("Sit");
            }
            m_CharacterIK = GetComponent<CharacterIK>();

            m_CharacterStatus = GetComponent<CharacterStatus>();

            m_Fly = GetComponent<Fly>();
        }

        protected override void Start()
        {
            base.Start();

        }

        /// <summary>
        /// Can the ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            // Either path leaves m_SitObject set: the manual path through the raycast, or the
            // forced path copied from m_SitEventObject.
            if (m_SitEventObject == null)
            {   // 手動☆
                if (!enabled) { return false; }
                if (m_Fly != null && m_Fly.IsActive) { return false; }
                // Only player-tagged characters can find a seat themselves; other characters sit
                // only through SetSitObject.
                if (CompareTag("Player"))
                {
                    // The ray starts 0.1 up from the feet, points forward, and is as long as
                    // m_MountDistance; it hits only the sit layers and ignores triggers. On a hit,
                    // m_SitObject is assigned even when CanSit then refuses.
                    if (Physics.Raycast(m_Transform.position + m_Transform.up * 0.1f, m_Transform.forward, out m_RaycastHit, m_MountDistance, m_SitLayer.value, QueryTriggerInteraction.Ignore))
                    {
                        if ((m_SitObject = m_RaycastHit.transform.GetComponent<SitObject>()) != null)
                        {
                            return m_SitObject.CanSit();
                        }
                    }
                }
                return false;
            }
            else
            {   // 趣味☆
                // A forced seat is taken without checking enabled, Fly or CanSit.
                m_SitObject = m_SitEventObject;
            }
            return true;
        }
        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            // Disables IK for the duration and records its prior state in CIK_ON.
            if (m_CharacterIK != null)
            {
                CIK_ON = m_CharacterIK.enabled;
                m_CharacterIK.enabled = false;
            }
            // Keeps the animator out of sitting poses until InPosition runs after the move.
            m_RideID = RideID.None;

            // Gravity off and forced root motion are both undone in AbilityStopped.
            m_Rigidbody.useGravity = false;
            m_Controller.ForceRootMotion = true;

            base.AbilityStarted();

            //fall中断
            if (m_Fall != null && m_Fall.IsActive)
            {
                m_Fall.StopAbility();
            }
            //アニメーターオフでも座る
            if (!m_Animator.enabled) { m_Animator.enabled = true; }

            //接触判定無視
            var collider = m_SitObject.GetComponentsInChildren<Collider>();
                // Every enabled seat collider is paired with every enabled collider on an active
                // object of the character; for example, 2 seat colliders and 3 character colliders
                // give 6 ignored pairs. AbilityStopped reverts the seat colliders with
                // RevertCollision.
                for (int i = 0; i < collider.Length; i++)
                {
                    if (collider[i].enabled)
                    {
                        for (int j = 0; j < m_Colliders.Length; j++)
                        {
                            if (m_Colliders[j].enabled && m_Colliders[j].gameObject.activeSelf)
                                LayerManager.IgnoreCollision(collider[i], m_Colliders[j]);
                        }
                    }
                }

        // キャラの当たり判定オフ
        if (!m_SitObject.ColliderON) {
                    // This turns off every child collider, and AbilityStopped turns back on the
                    // capsule and every child collider that was on here.
                    m_Controller.CapsuleCollider.enabled = false;
                    var colliders = GetComponentsInChildren<Collider>();
                    foreach (var col in colliders) { if (col.enabled) { m_DisabledColliders.Add(col); col.enabled = false; } }
                }
                //scaleリセット
                if (m_SitObject.ScaleReset)
                {
                    // Stores the scale before the seat can change it, so AbilityStopped can put it
                    // back.
                    Cscale = transform.localScale;
                }
                if (CompareTag("Player"))
                {
                    //髪揺れオフ
                    if (m_SitObject.HairPhysicsOFF)
                    {
                        SystemManager.Instance.HairPhysicsONOFF(false);
                    }
                    if (m_SitObject.SitEventInstantON)
                    {
                        // Starts the seat event immediately; otherwise isSatON may start it after
                        // the delay when SitEventON is set.
                        m_SitObject.SitEventStart();
                    }
                }
                //座る位置取得
                var target = m_SitObject.GetSitPosition(CharacterHeightType, true, 0);
                // The index is read after GetSitPosition is called with true and 0, and that index
                // picks the seat point from then on.
                Sitting = m_SitObject.GetSittingNum();
                //Position Set
                if (!m_SitObject.MoveInstant && m_CharacterStatus.m_IsRendered._isRendered)
                {
                    // A visible character walks to the seat and calls InPosition on arrival; an
                    // instant seat, or a character that is not rendered, is snapped in place and
                    // InPosition runs at once.
                    MoveToTarget(target.position, target.rotation, m_MinMoveToTargetSpeed, InPosition);
                }
                else //一旦もぐって直したい
                {
                    m_Controller.SetPosition(target.position);
                    m_Controller.SetRotation(target.rotation);
                    InPosition();
                }
                FallON = m_SitObject.FallON;

                // StopOnSitEnd tells AbilityStopped to stop the generic action it set here.
                if (m_SitObject.ActionType != GenericAction.Type.None && m_GenericAction != null)
                {
                    m_GenericAction.type = m_SitObject.ActionType;
                    m_GenericAction.StopOnSitEnd = true;
                }

                if (m_SitObject.Freeze)
                {
                    // Cleared on stop, which leaves only rotation frozen.
                    m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                }
                if (!FallON && m_Fall != null)
                {
                    m_Fall.enabled = false;
                }

        //座れるThisobjceltのｷｬﾗAIを探し、それを含むArray[0]はパペットか所有者
        for (int i = 0; i < m_CharacterStatus.GetDefenderCharaNum(); i++)
                {
                    // Each defender whose CharacterAI is enabled is flagged as sitting. With
                    // SitNearDefender, each nearby defender that is not already sitting is given
                    // the same seat through SetSitObject and started, so it takes the forced path
                    // of CanStartAbility.
                    var ai = m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>();
                    if (ai.enabled)
                    {
                        ai.isDefendCharaSit = true;
                        if (m_SitObject.SitNearDefender)
                        {
                            var defender = m_CharacterStatus.DefenderChara[i];
                            // Compares squared distance; a defender 4 units away gives 16 and
                            // qualifies, while one 5 units away gives 25 and does not.
                            if ((defender.transform.position - transform.position).sqrMagnitude < 20)
                            {
                                var sit = defender.GetComponent<Sit>();
                                if (!sit.IsActive)
                                {
                                    // Checked per defender because each one that sits takes
                                    // another place on the seat.
                                    if (m_SitObject.CanSit())
                                    {
                                        sit.SetSitObject(m_SitObject);
                                        sit.StartAbility();
                                        ai.NavMeshOFF();
                                    }
                                }
                            }
                        }
                    }
                }

        }
        //座った後
        private void InPosition()
        {
            // Switching to Mount makes DetermineStates pick the pose state from
            // GetDestinationState.
            m_RideID = RideID.Mount;
            m_AnimatorMonitor.DetermineStates();
            //アニメーション後終了
            SatOnFlag = true;

            if (gameObject.CompareTag("Player"))
            {
                SystemManager.Instance.isCharacterSitting = true;
                if (m_SitObject.TrophySitCheck) { TrophyManager.Instance.SitAreaCheckAll(m_SitObject); }

                // The player is marked seated after 0.6 s and other characters after 1.0 s; both
                // callbacks do nothing if the ability stopped first.
                Invoke("isSatON", 0.6f);

                // Applies only when the right-shoulder item is one of the two bag types and the
                // seat name matches the character's sex, "MySeatBoy" for 0 and "MySeatGirl" for 1.
                if ((m_CharacterStatus.EquipSubItemShoulderR == DeskObjManager.Type.KabanBoy || m_CharacterStatus.EquipSubItemShoulderR == DeskObjManager.Type.KabanGirl) && ((m_SitObject.name.IndexOf("MySeatBoy") >= 0 && m_CharacterStatus.Sex == 0) || (m_SitObject.name.IndexOf("MySeatGirl") >= 0 && m_CharacterStatus.Sex == 1)))
                {
                    GetComponent<CharacterAI>().KabanOku(m_SitObject, GetComponentInChildren<Kaban>().transform);
                }
            }
            else
            {
                Invoke("isSatON_Mob", 1.0f);
            }

            //kitten
            if (Kitten)
            {
                if (m_SitObject.DrivePassengerSeatPose)
                {
                    // Position nudges applied once on arrival; they are not stored and not undone
                    // by this class.
                    transform.position = transform.position + new Vector3(0, -0.08f, -0.1f);
                }
                else
                {
                    if (m_SitObject.name.IndexOf("sofa") >= 0)
                        transform.position = transform.position + new Vector3(0, 0.28f, 0);
                    else
                        transform.position = transform.position + new Vector3(0, 0.1f, 0);
                }
            }
            //スイーツコル
            if (m_SitObject.name.IndexOf("CupColl") >= 0)
            {
        // Seats whose name contains "CupColl" trigger a smile and a chat line lasting 10 seconds.
        m_CharacterStatus.SetShapeSmile(10.0f);
                GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ぐるぐる楽しい！"), 10.0f);
            }

        // 物理演算OFFに
        //collider触ってもホッピングしない
        if (m_SitObject.IsKinematicON) {
                // Undone in AbilityStopped, which sets non-kinematic and freezes only rotation.
                m_Rigidbody.isKinematic = true;
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
            //親設定
            ParentBU = transform.parent;
            // ParentBU is captured whether or not a parent is set; if both flags are on,
            // ParentSet_SitPosition runs second and its parent is the one that stays.
            if (m_SitObject.ParentSet)
            {
                //キャラの親をオブジェクトに
                transform.SetParent(m_SitObject.gameObject.transform);
            }
            if (m_SitObject.ParentSet_SitPosition)
            {
                //キャラの親をポジションを含めた位置に
                transform.SetParent(m_SitObject.GetSitPosition(CharacterHeightType, false, Sitting));
                Debug.Log(name + " Sit m_SitObject.GetSitPosition" + m_SitObject.GetSitPosition(CharacterHeightType, false, Sitting).name + " Parent " + m_SitObject.GetSitPosition(CharacterHeightType, false, Sitting).parent.name);
            }

            //カメラ背面
            if (m_SitObject.CameraBehind && gameObject.CompareTag("Player"))
            {
                // The camera call is made whenever the flag is set, and the cage component only
                // changes the argument to false.
                bool change = true;
                //洋館檻はカメラカメラ変更しない
                if (m_SitObject.GetComponent<YuenchiFreeFallCage>() != null)
                {
                    change = false;
                }
                SystemManager.Instance.CameraChangeBehind(change);
            }

        }
        /// <summary>
        /// Runs through Invoke by name, so renaming it breaks the delayed call.
        /// </summary>
        private void isSatON()
        {
            if (!SatOnFlag) { return; }
            //一回起きると判定消えるので反映させる
            isSat = true;
            SystemManager.Instance.isCharacterSat = true;
            //チャットイベント
            if (m_SitObject.SitEventON)
            {
                //カフェオーダーは無条件に実行でイベントに移行する
                bool EventChecK = true;
                // For a seat with CafeOrder, enabling the EatTrigger collider replaces the event;
                // if no EatTrigger is found, the event starts as usual.
                if (m_SitObject.GetComponent<CafeOrder>() != null)
                {
                    var triger = m_SitObject.GetComponentInChildren<EatTrigger>();
                    if (triger != null)
                    {
                        triger.GetComponent<Collider>().enabled = true;
                        EventChecK = false;
                    }
                }
                if (EventChecK)
                {
                    m_SitObject.SitEventStart();
                }
            }

        }

        /// <summary>
        /// The non-player version sets only the local flag and touches no shared manager state.
        /// </summary>
        private void isSatON_Mob()
        {
            if (!SatOnFlag) { return; }
            //一回起きると判定消えるので反映させる
            isSat = true;
        }

        /// <summary>
        /// Returns the name of the state that will be entered when the ability is active. This method is called once per animator layer.
        /// </summary>
        /// <param name="layer">The layer index.</param>
        /// <returns>The name of the state that will be entered.</returns>
        public override string GetDestinationState(int layer)
        {
            // Returns empty until the ride state is Mount, and for every layer except the base and
            // upper layers.
            if (m_RideID == RideID.None || (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex))
            {
                return string.Empty;
            }
            // The pose flags are checked in this order and the first one set wins; a seat with
            // none of them set uses "Movement".
            if (m_SitObject.FreeFallPose) { return "FreeFallSit"; }
            if (m_SitObject.SeizaPose) { return "sit_04"; }
            if (m_SitObject.SankakuMokubaPose) { return "gomon_sankaku_man"; }
            if (m_SitObject.DenkiIsuPose) { return "gomon_denki_sibire_man"; }
            if (m_SitObject.HaritukePose) { return "gomon_harituke_man"; }
            if (m_SitObject.KousokuPose) { return "gomon_kousoku_man"; }
            if (m_SitObject.DrivePassengerSeatPose) { return "sit_drive_Passenger_seat"; }
            if (m_SitObject.SisoPose) { return "action_siso"; }

            return "Movement";
        }

        /// <summary>
        /// The character has moved.
        /// </summary>
        /// <returns>True of the ability should be stopped.</returns>
        public override bool Move()
        {
            //座ってる間に後ろ/横に移動すると、立ち上がり終了してしまう
            if(m_Controller.RelativeInputVector.z < -0.1f || m_Controller.RelativeInputVector.x < -0.1f || m_Controller.RelativeInputVector.x > 0.1f)
            {
                // Backward input below -0.1 or sideways input beyond ±0.1 stands the character up;
                // for example, input x 0.05 and z -0.2 stops it. Forward input is ignored, and
                // nothing stops it before isSat is set.
                if (isSat) { StopAbility(); }
            }

            // Always true; stopping happens through StopAbility rather than through the return
            // value.
            return true;
        }

        /// <summary>
        /// Update the ability. This will allocate less memory than the Update() function.
        /// </summary>
        /// <returns>True to use the default movement.</returns>
        public override bool UpdateMovement()
        {
            //キャラ移動先の補正
            var target = m_SitObject.GetSitPosition(CharacterHeightType, false, Sitting).position;
            // The seat point is re-read each update so a moving seat carries the character; only
            // vertical root motion is kept, and the horizontal motion and velocity are discarded.
            target.y += m_Controller.RootMotionForce.y;
            m_Controller.SetPosition(target);
            m_Controller.Velocity = Vector3.zero;
            m_Controller.RootMotionForce = Vector3.zero;

            return false;
        }

        /// <summary>
        /// Update the rotation of the character.
        /// </summary>
        /// <returns>True to use the default rotation.</returns>
        public override bool UpdateRotation()
        {
            // Returning false keeps default rotation off, so the rotation comes from the seat
            // placement.
            return false;
        }

        /// <summary>
        /// Can the ability be stopped?
        /// </summary>
        public override bool CanStopAbility()
        {
            return true;
        }

        /// <summary>
        /// The ability has stopped running.
        /// </summary>
        protected override void AbilityStopped()
        {
            // Undoes the start steps, using the seat's flags to decide which ones apply.
            base.AbilityStopped();
            if (CIK_ON)
            {
                m_CharacterIK.enabled = true;
            }
            m_Rigidbody.useGravity = true;
            m_Controller.ForceRootMotion = false;
            m_RideID = RideID.None;

            // キャラの当たり判定オン
            if (!m_SitObject.ColliderON)
            {
                // Re-enables the capsule and any SphereCollider directly, then the listed
                // colliders, and clears the list for the next sit.
                m_Controller.CapsuleCollider.enabled = true;

                var shair = GetComponent<SphereCollider>();
                if (shair != null) { shair.enabled = true; }
                foreach (var col in m_DisabledColliders) { col.enabled = true; }
                m_DisabledColliders.Clear();
            }

            //物理演算ON
            if (m_SitObject.IsKinematicON)
            {
                // Restores a non-trigger capsule, a dynamic body with rotation frozen, and the
                // controller's grounded-idle friction material.
                GetComponent<CapsuleCollider>().isTrigger = false;
                //collider触ってもホッピングしない
                m_Rigidbody.isKinematic = false;
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                GetComponent<CapsuleCollider>().material = m_Controller.GroundedIdleFrictionMaterial;

            }
            //親設定Reset
            if (m_SitObject.ParentSet || m_SitObject.ParentSet_SitPosition)
            {
                //キャラの親を戻す Parren
                if (ParentBU != null)
                {
                    // Returns to the saved parent; if there is none, it detaches now when the
                    // current parent is active, or else in 0.01 s through SetParentNull.
                    transform.SetParent(ParentBU);
                }
                //キャラの親を戻す ないならnull
                else if (transform.parent.gameObject.activeInHierarchy)
                {
                    transform.SetParent(null);
                }
                else
                {
                    //SitPositionはプレイヤー廊下で呼び出したときにアクティブだからエラる
                    Invoke("SetParentNull", 0.01f);
                }
            }

            //チャット禁止フラグの解除
            if (m_SitObject.SitEventON)
            {
                // Resets the chat flags only for seats that run a sit event.
                m_CharacterStatus.EatDrinkChatFlagReset();
            }

            //座れないものの消去
            if (DisableObject != null)
            {
                // Destroys the object recorded as one the character cannot sit on, then resets the
                // related generic animation and AI state.
                Destroy(DisableObject);
                GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
                GetComponent<CharacterAI>().WillDestroyObjReset();
            }

            //カメラ背面
            if (m_SitObject.CameraBehind && gameObject.CompareTag("Player"))
            {
                SystemManager.Instance.CameraResetFromBehind();
            }

            //オペミス対策
            if (m_SitObject == null) { return; }

            //衝突判定復元
            var collider = m_SitObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < collider.Length; i++)
                {
                    if (collider[i].enabled)
                    {
                        // Only the seat colliders that are enabled now are reverted.
                        LayerManager.RevertCollision(collider[i]);
                    }
                }
                m_SitEventObject = null;
                if (!FallON && m_Fall != null)
                {
                    m_Fall.enabled = true;
                }

                // Clearing these makes a pending isSatON or isSatON_Mob return without effect.
                SatOnFlag = false;
                isSat = false;
                if (gameObject.CompareTag("Player"))
                {
                    SystemManager.Instance.isCharacterSitting = false;
                    SystemManager.Instance.isCharacterSat = false;
            
            //髪揺れ
            if (m_SitObject.HairPhysicsOFF)
                    {
                        SystemManager.Instance.HairPhysicsONOFF(true);
                    }
                }
            if (m_CharacterStatus.m_IsRendered != null)
            {
                // A character that is not rendered gets its animator turned off again, unless the
                // seat set FallON to false.
                if (!m_CharacterStatus.m_IsRendered._isRendered)
                {
                    if (m_Animator.enabled && FallON)
                    {
                        m_Animator.enabled = false;
                    }
                }
            }
            if (m_SitObject.ActionType != GenericAction.Type.None && m_GenericAction != null)
            {
                // Stops the generic action only if the start step flagged it, and always resets
                // its type.
                if (m_GenericAction.StopOnSitEnd)
                {
                    m_GenericAction.StopOnSitEnd = false;
                    m_GenericAction.StopAbility();
                }
                m_GenericAction.type = GenericAction.Type.None;
            }
            if (m_SitObject.Freeze)
            {
                // The second assignment overrides the first, so the end result is rotation frozen
                // only.
                m_Rigidbody.constraints = RigidbodyConstraints.None;
                m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            }

            //マウントするオブジェクトに乗っている人の数デクリメント
            m_SitObject.ResetSittingNum(Sitting);
                // Minus one marks the character as standing once its place has been handed back.
                Sitting = -1;

            //座れるThisobjceltのｷｬﾗAIを探し、それを含むArray[0]のisDefendCharaSitを元に戻す
            for (int i = 0; i < m_CharacterStatus.GetDefenderCharaNum(); i++)
                {
                    // Clears the sit and order flags on every defender's AI, not just the ones
                    // this call started.
                    m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>().isDefendCharaSit = false;
                    m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>().isDefendCharaOrder = false;
                }

                //キャラ回転の戻し
                transform.localRotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);

                // Characters with Sex equal to 1 get their skirt shape reset.
                if (m_CharacterStatus.Sex == 1)
                {
                    m_CharacterStatus.SetShapeSkirtReset();
                }

                //scale戻し
                if (m_SitObject.ScaleReset)
                {
                    // Restores the scale saved at start.
                    transform.localScale = Cscale;
                    
                }
            
        }

        /// <summary>
        /// Called by name through Invoke; besides detaching, it levels the character to a yaw-only
        /// rotation.
        /// </summary>
        public void SetParentNull()
        {
            transform.SetParent(null);
            transform.localRotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
        }

        /// <summary>
        /// Sets both fields so the next CanStartAbility takes the forced path and skips the raycast
        /// and CanSit.
        /// </summary>
        public void SetSitObject(SitObject sitObj)
        {
            m_SitEventObject = sitObj;
            m_SitObject = sitObj; 
        }

        public CharacterHeightTypeID GetHeight()
        {
            return CharacterHeightType;
        }
        public void SetHeight(CharacterHeightTypeID tID)
        {
            CharacterHeightType = tID; 
        }

        /// <summary>
        /// Shows or hides the text indicator if one is assigned.
        /// </summary>
        public override void ChangeIndicator(bool bl)
        {
            if (m_TextIndicator != null)
            {
                m_TextIndicator.SetActive(bl);
            }
        }

        /// <summary>
        /// Applies torque only when the seat has an AddToruku component on an object named
        /// "sisoita" and this character holds place 0; any other case is ignored.
        /// </summary>
        public void AddTorque(float trq)
        {
            AddToruku refme = m_SitObject.GetComponent<AddToruku>();
            if (refme != null && refme.gameObject.name == "sisoita")
            {
                if (Sitting != 0)
                {
                    return;
                }
                Debug.Log("trq=" + trq + " " + name);
                refme.AddTorque(trq);
            }
        }

    }
}
