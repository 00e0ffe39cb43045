using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    /// <summary>
    /// The VehicleAbility allows the character to mount/dismount from the vehicle.
    /// </summary>
    public class CarRide : Ability
    {
        [SerializeField]
        [Tooltip("The layer of the vehicle")]
        private LayerMask m_VehicleLayer;
        [SerializeField]
        [Tooltip("The Camera for the vehicle")]
        private Camera m_CameraVehicle;

        private bool m_TriggerEnter;
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;
        private RaycastHit m_RaycastHit;
        private Collider[] m_Colliders;
        private CarRideableObject m_CarRideableObject;

        [SerializeField]
        [Tooltip("キャラクターがマウントを開始できるRideableObjectからの距離 The distance away from the RideableObject that the character can start to mount")]
        protected float m_MountDistance = 1f;
        [SerializeField]
        [Tooltip("文字がCarRideableObjectにマウントできる最大角度 The maximum angle that the character can mount onto the RideableObject")]
        protected float m_MaxMountAngle = 120f;

        private bool m_CanStartAbility = true;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_Rigidbody = GetComponent<Rigidbody>();
            m_PlayerInput = GetComponent<PlayerInput>();
            var camera = Utility.FindCamera(gameObject);
            m_CameraHandler = camera.GetComponent<CameraHandler>();
            m_CameraController = camera.GetComponent<CameraController>();
        }

        /// <summary>
        /// Can the ability start?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            // All four must hold: the dismount cooldown has passed, a Vehicle trigger is still
            // overlapped, the character is grounded, and a vehicle has been stored. The stored
            // vehicle is kept after the trigger exits, so m_TriggerEnter alone shows that it is
            // out of range.
            return m_CanStartAbility && m_TriggerEnter && m_Controller.Grounded && null != m_CarRideableObject;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            // Passing false hands control to the vehicle: its input and camera turn on and the
            // character's cameras turn off.
            SwitchControllers( false);

            SystemManager.Instance.CF2_ChangeButtonVisible_Car();
        }
        public override bool Move()
        {
            return false;
        }

        /// <summary>
        /// Switch between the character or vehicle controllers.
        /// </summary>
        /// <param name="characterActive">Should the character be active?</param>
        private void SwitchControllers(bool characterActive)
        {
            Debug.Log("SwitchControllers characterActive=" + characterActive  );
            m_CarRideableObject.InputON(!characterActive);

            CameraHandler cameraFarControl =  m_CameraHandler;
            m_CameraController.enabled = characterActive; // 一人称カメラ：Player
            cameraFarControl.enabled = characterActive;// 三人称カメラ：Player

            m_CameraVehicle.enabled = !characterActive; // 三人称カメラ：vehicle

            // Mounting: the character is placed inside the vehicle, so it must stop colliding with
            // it and stop being driven by its own physics.
            if ( !characterActive ) {
                int vehicleLayer = LayerMask.NameToLayer("Vehicle");
                int playerLayer = LayerMask.NameToLayer("Player");
                // This setting is global for the layer pair, so every Vehicle object ignores every
                // Player object until the dismount branch restores it.
                Physics.IgnoreLayerCollision(vehicleLayer, playerLayer);

                m_Controller.CapsuleCollider.enabled = false;

                m_Transform.localRotation = m_CarRideableObject.transform.rotation;

                m_Controller.StopMovement();
                m_AnimatorMonitor.DetermineStates();

                // Snapping the world position before parenting leaves the character's local
                // position at zero under MountParent.
                m_Transform.position = m_CarRideableObject.MountParent.position;
                m_Transform.parent = m_CarRideableObject.MountParent;
            } else {
                m_Controller.CapsuleCollider.enabled = true;

                // Unparent first so the character no longer follows the car. Pitch and roll are
                // zeroed so it stands upright even if the car was tilted.
                m_Transform.parent = null;
                var rotation = m_Transform.eulerAngles;
                rotation.x = rotation.z = 0;
                m_Transform.eulerAngles = rotation;
                // Ensure the camera doesn't lag behind.
                m_CameraController.ImmediatePosition();

                // Collisions are restored only after the capsule is back on and the character has
                // left the mount.
                int vehicleLayer = LayerMask.NameToLayer("Vehicle");
                int playerLayer = LayerMask.NameToLayer("Player");
                Physics.IgnoreLayerCollision(vehicleLayer, playerLayer, false);
            }
 
            // The vehicle is controlling the movement so disable the Rigidbody.
            m_Rigidbody.isKinematic = !characterActive;
        }

        /// <summary>
        /// The ability has stopped.
        /// </summary>
        protected override void AbilityStopped()
        {
            Debug.Log("AbilityStopped");
            base.AbilityStopped();

            SwitchControllers( true);

            // The trigger flag is still set while standing by the car, so without this 0.1 s block
            // CanStartAbility would be true again at once and the character would remount.
            m_CanStartAbility = false;
            Scheduler.Schedule(0.1f, AllowAbilityStart);
            SystemManager.Instance.CF2_ChangeButtonVisible_Adventure();
        }

        /// <summary>
        /// Used to prevent a race condition from occurring where the vehicle can immediately be mounted.
        /// </summary>
        private void AllowAbilityStart()
        {
            m_CanStartAbility = true;
        }

        /// <summary>
        /// Trigger ON.
        /// </summary>
        /// <param name="other">Collider other</param>
        private void OnTriggerEnter(Collider other)
        {
            // Only objects on the layer named "Vehicle" that also carry a CarRideableObject arm
            // the ability.
            if (LayerMask.LayerToName(other.gameObject.layer) == "Vehicle")
            {
                Debug.Log("CarRide TriggerHit");

                // ヒットオブジェクトがCarRideableObjectを保持で判定
                if (other.gameObject.GetComponent<CarRideableObject>() != null)
                {
                    // ヒットオブジェクトに保持しているCarRideableObjectを格納
                    m_CarRideableObject = other.gameObject.GetComponent<CarRideableObject>();

                    // アビリティの開始
                    m_TriggerEnter = true;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == "Vehicle")
            {
                Debug.Log("CarRide TriggerExit");
                // Any Vehicle-layer exit clears the flag, even if another vehicle trigger is still
                // overlapped.
                m_TriggerEnter = false;
            }
        }

        /// <summary>
        /// Returns the state that the ability is attempting to transition to.
        /// </summary>
        /// <param name="layer">The ability layer.</param>
        /// <returns>The state that the ability is attempting to transition to.</returns>
        public override string GetDestinationState(int layer)
        {
            // Only the base and upper layers move to Movement. Other layers get an empty state.
            if (layer != m_AnimatorMonitor.BaseLayerIndex && layer != m_AnimatorMonitor.UpperLayerIndex)
            {
                return string.Empty;
            }
            return "Movement";
        }
    }
}
