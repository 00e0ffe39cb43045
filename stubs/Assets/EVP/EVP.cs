// Stand-in for Edy's Vehicle Physics (EVP), with the game's changes (BrokenFlag, the tire effects' seat
// type and siren): plain car movement of the Rigidbody from the inputs, a following camera, input read
// from ControlFreak2.
using ControlFreak2;
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float maxSpeedForward = 27.78f;
        public float maxSpeedReverse = 12f;
        public float maxSteerAngle = 35f;
        public float acceleration = 8f;
        public float deceleration = 12f;
        public float wheelbase = 2.5f;
        [Range(-1f, 1f)] public float steerInput;
        [Range(-1f, 1f)] public float throttleInput;
        [Range(0f, 1f)] public float brakeInput;
        // Set by the game while the car is broken down.
        public bool BrokenFlag;

        // Forward speed in m/s.
        public float speed
        {
            get
            {
                Rigidbody rb = GetComponent<Rigidbody>();
                return rb != null ? Vector3.Dot(rb.velocity, transform.forward) : 0f;
            }
        }

        void FixedUpdate()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb == null || rb.isKinematic)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            float v = speed + Mathf.Clamp(throttleInput, -1f, 1f) * acceleration * dt;
            v = Mathf.MoveTowards(v, 0f, Mathf.Clamp01(brakeInput) * deceleration * dt);
            v = Mathf.Clamp(v, -maxSpeedReverse, maxSpeedForward);
            float steer = Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle;
            transform.Rotate(0f, v * Mathf.Tan(steer * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt, 0f);
            rb.velocity = transform.forward * v + Vector3.up * rb.velocity.y;
        }
    }

    public class VehicleStandardInput : MonoBehaviour
    {
        public VehicleController target;

        void OnEnable()
        {
            if (target == null)
            {
                target = GetComponent<VehicleController>();
            }
        }

        void Update()
        {
            if (target == null)
            {
                return;
            }
            target.steerInput = CF2Input.GetAxis("Horizontal");
            target.throttleInput = CF2Input.GetAxis("Vertical");
            target.brakeInput = CF2Input.GetButton("Jump") ? 1f : 0f;
        }
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { SmoothFollow, AttachTo, MouseOrbit, LookAt, Free }

        public Mode mode = Mode.SmoothFollow;
        public Transform target;
        public float distance = 6f;
        public float height = 2f;

        public void NextCameraMode()
        {
            mode = (Mode)(((int)mode + 1) % 5);
        }

        // Free leaves the camera alone and LookAt only turns it; the others keep it behind and above
        // the target, looking at it.
        void LateUpdate()
        {
            if (target == null || mode == Mode.Free)
            {
                return;
            }
            if (mode != Mode.LookAt)
            {
                transform.position = target.position - target.forward * distance + Vector3.up * height;
            }
            transform.LookAt(target);
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
    }

    public class VehicleDamage : MonoBehaviour
    {
        // Meshes are never deformed here, so there is nothing to put back.
        public void Repair()
        {
        }
    }

    public class VehicleTireEffects : MonoBehaviour
    {
        public enum SeatType { Sedan, Sports, Mini, Miniban, Keitora }

        public SeatType seatType;
        public bool SirenON;

        public void SireONOFF()
        {
            SirenON = !SirenON;
        }

        public void SirenOFF()
        {
            SirenON = false;
        }
    }
}
