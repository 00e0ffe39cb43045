/*
 * Lets a Player-tagged character enter and drive an EVP vehicle as an ability. Trigger contacts
 * with Car-tagged colliders choose the vehicle and count how many of its colliders are touched.
 * CanStartAbility allows a start only when the character is not a ragdoll and the vehicle is
 * present and not broken. AbilityStarted and AbilityStopped hand control over through
 * SwitchControllers(false) and SwitchControllers(true). That method seats or unseats the
 * character, toggles its colliders, cameras, physics and IK, and gives input to the vehicle or
 * back to the character. The start and stop methods also set scene-wide state on singletons such
 * as the speed display, the spotlight and the car's CarAttack. AbilityStopped clears the vehicle
 * reference, so a fresh trigger entry is needed before the next start.
 */
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities.Starters;
using Opsive.ThirdPersonController.Input;
using EVP;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
        public class DriveEdyVehicle : Ability
        {
                [UnityEngine.SerializeField]
                [UnityEngine.Tooltip("The distance away from the vehicle that the character can enter the car")]
                private float m_EnterDistance = 0.75f;

                [SerializeField]
                [Tooltip("The layer of the vehicle")]
                public LayerMask m_VehicleLayer;

                /// <summary>
                /// Read first by CanStartAbility; AllowAbilityStart sets it back to true.
                /// </summary>
                private bool m_CanStartAbility = true;
                private Rigidbody m_Rigidbody;
                private PlayerInput m_PlayerInput;
                private CameraHandler m_CameraHandler;
                private CameraController m_CameraController;
                private VehicleCameraController m_VehicleCameraController;
                /// <summary>
                /// Set by OnTriggerEnter, and cleared by OnTriggerExit when the count reaches zero
                /// and by AbilityStopped. AbilityStarted, SwitchControllers and GetDestinationState
                /// use it without a null check, so a start must first pass CanStartAbility's null
                /// check.
                /// </summary>
                public VehicleController m_VehicleController;
                private VehicleAudio m_VehicleAudio;
                private CarSitPoint m_CarSitPoint;
                private Inventory m_Inventory;
                private Sit m_Sit;
                private CharacterStatus m_CharacterStatus;
                [SerializeField] public GameObject m_TextIndicator;
                private Fly m_Fly;
                private RagdollGenerater m_RagdollGenerater;
                private Vector3 SearchHeight;
                /// <summary>
                /// Number of the referenced car's trigger colliders that the character currently
                /// overlaps.
                /// </summary>
                private int TriggerCnt;

                protected override void Awake()
                {
                        base.Awake();

                        m_Rigidbody = GetComponent<Rigidbody>();
                        m_PlayerInput = GetComponent<PlayerInput>();
                        var camera = Utility.FindCamera(gameObject);
                        m_CameraHandler = camera.GetComponent<CameraHandler>();
                        m_CameraController = camera.GetComponent<CameraController>();
                        m_VehicleCameraController = camera.GetComponentInParent<VehicleCameraController>();
                        m_CharacterStatus = GetComponent<CharacterStatus>();
                        m_RagdollGenerater = GetComponent<RagdollGenerater>();
                        m_Inventory = GetComponent<Inventory>();
                        m_Sit = GetComponent<Sit>();
                        m_Fly = GetComponent<Fly>();
                        SearchHeight = new Vector3(0, 0.6f, 0);
                        // Replaces the inspector value with a mask holding only the layer named
                        // "Vehicle": 1 shifted by that layer's index, so layer 9 gives 512.
                        m_VehicleLayer = 1 << LayerMask.NameToLayer("Vehicle");
                }

                /// <summary>
                /// Checks run in order: the start flag, the ragdoll state, the vehicle's presence,
                /// then its BrokenFlag. The first failing check decides the result.
                /// </summary>
                public override bool CanStartAbility()
                {
                        if (!m_CanStartAbility)
                        {
                                Debug.Log("Dvehicle !m_CanStartAbility " + name);
                                return false;
                        }

                        {
                                if (m_RagdollGenerater != null && m_RagdollGenerater.isRagDoll)
                                {
                                        return false;
                                }

                                if (m_VehicleController == null)
                                {
                                        return false;
                                }
                                if(m_VehicleController.BrokenFlag) {
                                        Debug.Log("Dvehicle BrokenFlag " + name);
                                        return false;
                                }
                        }
                        return true;
                }

                private void OnTriggerEnter(Collider other)
                {
                        // Only a Player-tagged character picks up vehicles. A later car overwrites
                        // the earlier reference and starts the count again, so only the
                        // referenced car's colliders are counted.
                        if (other.CompareTag("Car") && CompareTag("Player"))
                        {
                                // GetComponentInParent searches upward from the touched collider,
                                // so any child collider of a car resolves to that car's
                                // VehicleController.
                                var vehicle = other.GetComponentInParent<VehicleController>();
                                if (vehicle != m_VehicleController) TriggerCnt = 0;
                                m_VehicleController = vehicle;
                                if (m_VehicleController == null)
                                {
                                        return;
                                }
                                // The count only grows when the vehicle also has a VehicleAudio.
                                // Without one, the reference stays set but the count does not
                                // change.
                                m_VehicleAudio = m_VehicleController.GetComponent<VehicleAudio>();
                                if (m_VehicleAudio == null)
                                {
                                        return;
                                }
                                TriggerCnt++;
                        }
                }

                private void OnTriggerExit(Collider other)
                {
                        // Unlike enter, there is no Player-tag check here; leaving another car
                        // than the referenced one counts for nothing. Clamping at zero also drops
                        // the vehicle and audio references.
                        if (other.CompareTag("Car") && other.GetComponentInParent<VehicleController>() == m_VehicleController)
                        {
                                // For example, with the count at 2, the first exit leaves 1 and
                                // keeps the car, and the second exit reaches 0 and drops it.
                                TriggerCnt--;
                                if (TriggerCnt <= 0)
                                {
                                        TriggerCnt = 0;
                                        m_VehicleController = null;
                                        m_VehicleAudio = null;
                                }
                        }
                }

                protected override void AbilityStarted()
                {
                        base.AbilityStarted();

                        // An active Fly ability is stopped before the character takes the wheel.
                        if (m_Fly != null && m_Fly.IsActive)
                        {
                                m_Fly.StopAbility();
                        }
                        // AbilityStopped resets the attacker to the vehicle's own object. A
                        // Car-tagged attacker is left alone. Any other attacker is detached from
                        // its parent and gets its animator, collider, physics, controller and AI
                        // back. It says a localized chat line, runs away with this character added
                        // as its attacker, and has its animator culling set to
                        // CullUpdateTransforms.
                        CarAttack CarAttack = m_VehicleController.GetComponent<CarAttack>();
                        if (CarAttack != null)
                        {
                                if (!CarAttack.GetAttacker().CompareTag("Car"))
                                {
                                        CarAttack.GetAttacker().transform.SetParent(null);
                                        CarAttack.GetAttacker().GetComponent<Animator>().enabled = true;
                                        CarAttack.GetAttacker().GetComponent<Collider>().enabled = true;
                                        CarAttack.GetAttacker().GetComponent<Rigidbody>().isKinematic = false;
                                        CarAttack.GetAttacker().GetComponent<RigidbodyCharacterController>().enabled = true;
                                        CarAttack.GetAttacker().GetComponent<ChatEvent>().Chat(
                                            Localize.Instance.FindChat("I had my car robbed!"), 4f);
                                        var chai = CarAttack.GetAttacker().GetComponent<CharacterAI>();
                                        chai.enabled = true;
                                        chai.AttackerAdd(gameObject);
                                        chai.RunawayStart();
                                        chai.GetComponent<CharacterStatus>().SetShapeEyeSmall(0);
                                        CarAttack.GetAttacker().GetComponent<Animator>().cullingMode =
                                            AnimatorCullingMode.CullUpdateTransforms;
                                }
                                CarAttack.isPlayer = true;
                        }
                        // Besides switching control, SwitchControllers sets this character as the
                        // CarAttack attacker.
                        SwitchControllers(false);
                        SystemManager.Instance.ShowCarSpeed(true);
                        SystemManager.Instance.m_Vehicle = m_VehicleController;
                        // 50 while driving; AbilityStopped sets 40 again.
                        Camera.main.fieldOfView = 50f;
                        // The vehicle's kind is read from case-sensitive substrings of its object
                        // name. "Sports" and "PatoCar" exclude each other, while "Syoubou" is
                        // checked on its own.
                        if (m_VehicleController.gameObject.name.IndexOf("Sports") >= 0)
                        {
                                SystemManager.Instance.isSportsCar = true;
                        }
                        else if (m_VehicleController.gameObject.name.IndexOf("PatoCar") >= 0)
                        {
                                PoliceManager.Instance.KeikanChase(true, gameObject);
                        }
                        if (m_VehicleController.gameObject.name.IndexOf("Syoubou") >= 0)
                        {
                                SystemManager.Instance.CF2_WaterJet.SetActive(true);
                        }
                        // The shared spotlight is parented to the vehicle at a stored local pose.
                        // Vehicles named with "sedan" or "Sedan" get it shifted 0.18 further along
                        // the car's local z.
                        CarManager.Instance.SpotLight.transform.parent = m_VehicleController.gameObject.transform;
                        CarManager.Instance.SpotLight.transform.localPosition = CarManager.Instance.SpotLightPos;
                        if (m_VehicleController.name.IndexOf("sedan") >= 0 || m_VehicleController.name.IndexOf("Sedan") >= 0)
                        {
                                CarManager.Instance.SpotLight.transform.localPosition += new Vector3(0, 0, 0.18f);
                        }
                        CarManager.Instance.SpotLight.transform.localRotation = CarManager.Instance.SpotLightRotate;
                        if (SystemManager.Instance.isMidnight())
                        {
                                SystemManager.Instance.CF2_CarLight.SetActive(true);
                        }
                        SystemManager.Instance.CF2_ChangeButtonVisible_Car();

                        // Delayed by 0.5 seconds. WeaponUnVisibleInvoke checks IsActive, so a ride
                        // that ends within the delay leaves the weapon UI shown.
                        Invoke("WeaponUnVisibleInvoke", 0.5f);
                }

                private void WeaponUnVisibleInvoke()
                {
                        if (!IsActive) return;
                        SystemManager.Instance.TPCCanvas_RightHandWeapon.SetActive(false);
                }
                public override bool Move()
                {
                        if (!IsActive)
                        {
                                return false;
                        }

                        return false;
                }

                /// <summary>
                /// characterActive true returns the character to foot control, and false hands
                /// control to the vehicle. Most toggles below set opposite states on the character
                /// and vehicle sides.
                /// </summary>
                private void SwitchControllers(bool characterActive)
                {
                        // Each defender character is told whether this character is driving.
                        for (int i = 0; i < m_CharacterStatus.GetDefenderCharaNum(); i++)
                        {
                                m_CharacterStatus.DefenderChara[i].GetComponent<CharacterAI>().isDefendCharaDrive = !characterActive;
                        }
                        // On foot the vehicle's rigidbody is kinematic and its standard input off;
                        // driving reverses both.
                        m_VehicleController.gameObject.GetComponent<Rigidbody>().isKinematic = characterActive;
                        m_VehicleController.gameObject.GetComponent<VehicleStandardInput>().enabled = !characterActive;

                        var attack = m_VehicleController.gameObject.GetComponent<CarAttack>();
                        // The attacker is set to this character in both directions; AbilityStopped
                        // later replaces it with the vehicle's own object.
                        attack.SetAttacker(gameObject);
                        var cam = m_CameraHandler;
                        m_CameraController.enabled = characterActive;
                        cam.enabled = characterActive;
                        // A USR_AICar on the vehicle has its speed reset and is disabled while the
                        // player drives, then re-enabled once the player leaves.
                        var control = m_VehicleController.gameObject.GetComponent<USR_AICar>();
                        if (control != null)
                        {
                                if (!characterActive)
                                {
                                        control.ResetSpeed();
                                }
                                control.enabled = characterActive;
                        }
                        if (attack != null)
                        {
                                attack.AttackSwitch(!characterActive, true);
                        }
                        attack.enabled = true;
                        m_CarSitPoint = m_VehicleController.gameObject.GetComponent<CarSitPoint>();

                        // The blob shadow follows the character's on-foot state only while the
                        // scene light casts no shadows.
                        if (SystemManager.Instance.BlobShadow != null && SystemManager.Instance.m_light.shadows == LightShadows.None)
                                SystemManager.Instance.BlobShadow.SetActive(characterActive);
                        if (m_CharacterStatus.m_MeleeWeapon != null)
                        {
                                // While driving, the melee weapon's sphere collider becomes a
                                // trigger, and it is solid again on foot.
                                var sphere = m_CharacterStatus.m_MeleeWeapon.gameObject.GetComponent<SphereCollider>();
                                if (sphere != null)
                                {
                                        sphere.isTrigger = (!characterActive);
                                }
                        }

                        if (!characterActive)
                        {
                                ColliderOFF();
                                m_Inventory.UnequipCurrentItem();
                                m_Controller.StopMovement();
                                if (m_CarSitPoint != null)
                                {
                                        // The seat depends on the height type: CatButler, Small1
                                        // and Middle2 each have their own point, while Middle1 and
                                        // any other type use m_SitPosR. For example, Small1 seats
                                        // the character at m_SitPosR_Child.
                                        var carSitPosR = m_CarSitPoint.m_SitPosR;
                                        if (m_Sit.GetHeight() == Sit.CharacterHeightTypeID.CatButler)
                                        {
                                                carSitPosR = m_CarSitPoint.m_SitPosR_CatButler;
                                        }
                                        else if (m_Sit.GetHeight() == Sit.CharacterHeightTypeID.Small1)
                                        {
                                                carSitPosR = m_CarSitPoint.m_SitPosR_Child;
                                        }
                                        else if (m_Sit.GetHeight() == Sit.CharacterHeightTypeID.Middle2)
                                        {
                                                carSitPosR = m_CarSitPoint.m_SitPosR_Girl;
                                        }
                                        else if (m_Sit.GetHeight() == Sit.CharacterHeightTypeID.Middle1)
                                        {
                                                carSitPosR = m_CarSitPoint.m_SitPosR;
                                        }
                                        // Parenting to the seat with zero local position and the
                                        // seat's rotation puts the character exactly on it. The
                                        // animator states are then determined again.
                                        m_Transform.parent = carSitPosR;
                                        m_Transform.rotation = carSitPosR.rotation;
                                        m_Transform.localPosition = Vector3.zero;
                                        m_AnimatorMonitor.DetermineStates();
                                }
                                else
                                {
                                        // Without a CarSitPoint, the character is only parented to
                                        // the vehicle where it stands.
                                        m_Transform.parent = m_VehicleController.transform;
                                }
                                // The character camera's pose is reset, and the vehicle camera
                                // follows the car.
                                m_CameraController.transform.position = Vector3.zero;
                                m_CameraController.transform.rotation = Quaternion.identity;
                                m_VehicleCameraController.target = m_VehicleController.transform;
                        }
                        else
                        {
                                // While still parented, the character moves 1 unit along the
                                // parent's x axis. Clearing the parent afterwards keeps that world
                                // position beside the seat.
                                m_Transform.localPosition += new Vector3(1f, 0, 0);
                                m_Controller.CapsuleCollider.enabled = true;
                                // Child objects are reactivated before the collider loop below,
                                // because GetComponentsInChildren skips inactive objects by
                                // default.
                                for (int i = 0; i < m_Transform.childCount; i++)
                                {
                                        m_Transform.GetChild(i).transform.gameObject.SetActive(true);
                                }
                                m_Transform.parent = null;
                                // Pitch and roll are zeroed and yaw is kept, so the character
                                // stands upright: (5, 90, -3) becomes (0, 90, 0).
                                Vector3 tmp = m_Transform.eulerAngles;
                                tmp.x = tmp.z = 0f;
                                m_Transform.eulerAngles = tmp;
                                m_VehicleCameraController.transform.position = Vector3.zero;
                                m_VehicleCameraController.transform.rotation = Quaternion.identity;
                                // Snaps the character camera to its place instead of moving it
                                // there over time.
                                m_CameraController.ImmediatePosition();
                                // Re-enables every collider that ColliderOFF turned off on entry.
                                foreach (var col in GetComponentsInChildren<Collider>())
                                {
                                        col.enabled = true;
                                }
                                // The current primary item, if any, is equipped again, since
                                // entering the car unequipped it.
                                var mitem = m_Inventory.GetCurrentItem(typeof(PrimaryItemType));
                                if (mitem != null)
                                {
                                        var tmp2 = mitem.ItemType as PrimaryItemType;
                                        m_Inventory.EquipItem(tmp2);

                                }
                                Debug.Log("mitem="+ mitem);
                                // If the seat has a SitObject, any Sit ability under its
                                // SitPosition is stopped and the attack chat is turned off.
                                var SitObject = m_CarSitPoint != null ? m_CarSitPoint.GetComponent<SitObject>() : null;
                                if (SitObject != null) { 
                                        var sit = SitObject.SitPosition.GetComponentInChildren<Sit>();
                                        if (sit != null)
                                        {
                                                sit.StopAbility();
                                        }
                                        attack.ChatOFF();
                                }
                        }
                        // The character's own rigidbody is kinematic while it rides.
                        m_Rigidbody.isKinematic = !characterActive;
                        var chIK = m_CharacterStatus.GetComponent<CharacterIK>();
                        if (chIK != null)
                        {
                                chIK.enabled = characterActive;
                        }
                        // The vehicle camera, controller and audio run only while the player
                        // drives.
                        var activeOrInActive = !characterActive;
                        m_VehicleCameraController.enabled = activeOrInActive;

                        m_VehicleController.enabled = activeOrInActive;
                        if (m_VehicleAudio != null) m_VehicleAudio.enabled = activeOrInActive;
                        // Hair physics runs only on foot.
                        SystemManager.Instance.HairPhysicsONOFF(characterActive);
                }

                protected override void AbilityStopped()
                {
                        Debug.Log("Edy AbilityStopped()");
                        base.AbilityStopped();
                        // Zeroing the count means the next entry has to come from new trigger
                        // contacts.
                        TriggerCnt = 0;
                        SwitchControllers(true);
                        SystemManager.Instance.CF2_ChangeButtonVisible_Adventure();
                        SystemManager.Instance.ShowCarSpeed(false);
                        var tireEffects = m_VehicleController.gameObject.GetComponent<VehicleTireEffects>();
                        if (tireEffects != null) tireEffects.SirenOFF();
                        var CarAttack = m_VehicleController.GetComponent<CarAttack>();
                        if (CarAttack != null)
                        {
                                // Setting the attacker to the vehicle's own object undoes
                                // SwitchControllers' assignment. This is the state AbilityStarted
                                // checks the tag against.
                                CarAttack.SetAttacker(m_VehicleController.gameObject);
                                CarAttack.isPlayer = false;
                        }
                        m_Inventory.enabled = true;
                        Camera.main.fieldOfView = 40f;
                        // Cleared only after every use of the vehicle above, so this line must
                        // stay last among them.
                        m_VehicleController = null;
                        // A Player-tagged character is put back on the layer named "Player".
                        if (CompareTag("Player"))
                        {
                                gameObject.layer = LayerMask.NameToLayer("Player");
                        }
                }

                private void AllowAbilityStart()
                {
                        m_CanStartAbility = true;
                }

                /// <summary>
                /// 表示テキストの表示・非表示を切り替える
                /// </summary>
                /// <param name="bl">表示するかどうか</param>

                public override void ChangeIndicator(bool bl)
                {
                        if (m_TextIndicator != null)
                        {
                                m_TextIndicator.SetActive(bl);
                        }
                        return;
                }

                /// <summary>
                /// Only the base and upper layers get a state, and any other layer gets an empty
                /// string. A seat-specific state is chosen only if the vehicle has
                /// VehicleTireEffects and the character's name contains neither "nekoS" nor
                /// "Child". The tests run in order, by seat type or vehicle name. For example, a
                /// Sedan seat type gives "drive_sports", and a vehicle without VehicleTireEffects
                /// gives "Movement".
                /// </summary>
                public override string GetDestinationState(int layer)
                {
                        if (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex)
                        {
                                return string.Empty;
                        }
                        var vehicleTireEffects = m_VehicleController.GetComponent<VehicleTireEffects>();
                        if (vehicleTireEffects != null && name.IndexOf("nekoS") == -1 && name.IndexOf("Child") == -1)
                        {
                                if (vehicleTireEffects.seatType == VehicleTireEffects.SeatType.Keitora || m_VehicleController.name.IndexOf("Keitora") >= 0)
                                {
                                        return "drive_keitora";
                                }
                                if (vehicleTireEffects.seatType == VehicleTireEffects.SeatType.Miniban || m_VehicleController.name.IndexOf("Miniban") >= 0)
                                {
                                        return "drive_kyukyu";
                                }
                                if (vehicleTireEffects.seatType == VehicleTireEffects.SeatType.Sports || vehicleTireEffects.seatType == VehicleTireEffects.SeatType.Mini || vehicleTireEffects.seatType == VehicleTireEffects.SeatType.Sedan || m_VehicleController.name.IndexOf("Sports") >= 0)
                                {
                                        return "drive_sports";
                                }
                        }
                        return "Movement";
                }

                /// <summary>
                /// Turns off the capsule and every collider on this object and its active children.
                /// GetComponentsInChildren includes the object itself but skips inactive children
                /// by default.
                /// </summary>
                public void ColliderOFF()
                {
                        m_Controller.CapsuleCollider.enabled = false;
                        foreach (var col in GetComponentsInChildren<Collider>())
                        {
                                col.enabled = false;
                        }
                }
        }
}
