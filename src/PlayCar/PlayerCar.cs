/*
 * Drives a rigidbody car from two input axes. Update derives an engine force, a steering torque
 * and a sideways grip force from the car's flat velocity and heading, then reads input, so each
 * frame's forces use the previous frame's input; FixedUpdate applies the stored vectors, and
 * LateUpdate turns the wheel meshes and sets engine pitch. Initialize must run first, as the later
 * steps use its cached transform, rigidbody and mass.
 */
using UnityEngine;
using UnityEngine.UI;


namespace PlayCar
{
    public class PlayerCar : MonoBehaviour
    {
        /// <summary>
        /// Filled by setUpWheels in left-front, left-rear, right-front, right-rear order.
        /// </summary>
        Transform[] wheelTransform = new Transform[4];

        Vector3 accel;

        /// <summary>
        /// Speed below which FixedUpdate applies neither steering torque nor grip force.
        /// </summary>
        float maxSpeedToTurn = 0.2f;


        public float power = 300f;
        public float maxSpeed = 50f;
        public float throttle;
        Vector3 myRight;
        Vector3 velo, flatVelo;
        Vector3 relativeVelocity;

        Vector3 dir, flatDir;

        Vector3 carUp;

        Transform carTransform;

        Rigidbody carRigidbody;
        Vector3 engineForce;
        Vector3 turnVec;
        Vector3 imp;

        float rev;
        float actualTurn;
        float carMass;
        public float carGrip = 70f;
        public float actualGrip;
        public float turnSpeed = 3f;

        public float horizontal;

        private float deviceAccelerometerSensitivity = 2f;
        public float BrakeInput { get; private set; }


        public Transform frontLeftWheel;
        public Transform frontRightWheel;
        public Transform rearLeftWheel;
        public Transform rearRightWheel;
        public RaycastWheelSimple frontLeftRayCast;
        public RaycastWheelSimple frontRightRayCast;

        public Transform LFWheelTransform, RFWheelTransform;

        float slideSpeed;
        public float mySpeed;

        Vector3 carRight;
        Vector3 carFwd;
        Vector3 tempVEC;
        float xr;

        AudioSource audio;
        private Vector3 rotationAmount;

        void Start()
        {
            Initialize();
        }

        void Initialize()
        {
            carTransform = transform;
            carRigidbody = GetComponent<Rigidbody>();
            carUp = carTransform.up;
            carMass = GetComponent<Rigidbody>().mass;

            carFwd = Vector3.forward;
            carRight = Vector3.right;

            setUpWheels();

            carRigidbody.centerOfMass = new Vector3(0f, -1.7f, 0.35f);

            audio = GetComponent<AudioSource>();


            frontLeftRayCast = frontLeftWheel.GetComponentInParent<RaycastWheelSimple>();
            frontRightRayCast = frontRightWheel.GetComponentInParent<RaycastWheelSimple>();
        }

        void Update()
        {
            carPhysicsUpdate();
            checkInput();
        }

        void LateUpdate()
        {
            rotateVisualWheels();
            engineSound();
        }

        void setUpWheels()
        {
            // If any wheel is missing, this logs, pauses the editor and returns, leaving
            // wheelTransform unfilled.
            if (
                (null == frontLeftWheel)
                || (null == frontRightWheel)
                || (null == rearLeftWheel)
                || (null == rearRightWheel)
            )
            {
                Debug.LogError("One or more of the wheel transforms have not been plugged in on the car");
                Debug.Break();
                return;
            }

            wheelTransform[0] = frontLeftWheel;
            wheelTransform[1] = rearLeftWheel;
            wheelTransform[2] = frontRightWheel;
            wheelTransform[3] = rearRightWheel;
        }

        void rotateVisualWheels()
        {
            // Accumulates wheel spin in degrees: forward speed times 1.6 times the frame time,
            // converted from radians by 57.29578; at 10 units/s and 0.02 s per frame that adds
            // about 18.3 degrees.
            xr = xr + (float)((relativeVelocity.z * 1.6) * Time.deltaTime * 57.2957801818848);

            for (int i = 0; i < 4; i++)
            {
                float ang = 0;
                // Only the two front wheels steer, by up to 30 degrees either way at full
                // horizontal input, so 0.5 gives 15.
                if (wheelTransform[i] == RFWheelTransform || wheelTransform[i] == LFWheelTransform)
                {
                    ang = horizontal * 30;
                }

                wheelTransform[i].localRotation = Quaternion.Euler(xr, ang, 0);
            }
            if (xr >= 360f)
            {
                xr = xr - 360;
            }
        }

        void checkInput()
        {
            horizontal = ControlFreak2.CF2Input.GetAxis("Horizontal");


            throttle = ControlFreak2.CF2Input.GetAxis("Vertical");

            // Brake is the negative part of the vertical axis turned positive: throttle -0.6 gives
            // 0.6, and any positive throttle gives 0.
            BrakeInput = (-1) * Mathf.Clamp(throttle, -1, 0);
        }

        void carPhysicsUpdate()
        {
            myRight = carTransform.right;

            velo = carRigidbody.velocity;
            flatVelo = new Vector3(velo.x, 0, velo.z);

            dir = transform.TransformDirection(carFwd);
            flatDir = new Vector3(dir.x, 0, dir.z);
            flatDir = Vector3.Normalize(flatDir);

            relativeVelocity = carTransform.InverseTransformDirection(flatVelo);

            slideSpeed = Vector3.Dot(myRight, flatVelo);
            mySpeed = flatVelo.magnitude;
            // Mathf.Sign yields 1 for zero, so a stationary car counts as moving forward; the
            // result is -1 only when travelling against the heading.
            rev = Mathf.Sign(Vector3.Dot(flatVelo, flatDir));

            engineForce = (flatDir * power * throttle) * carMass;

            actualTurn = horizontal;
            // rev is only 1 or -1, so this flips steering exactly when moving backwards.
            if (rev < 0.1f)
            {
                actualTurn = -actualTurn;
            } //reverse steering. If we don't steer the rigdibody manually, steering is the same in reverse as in forward gear

            turnVec = carUp * turnSpeed * actualTurn * carMass * 800f;

            // Grip eases from 100 at rest to carGrip at speed 50 and stays there: at speed 25 with
            // carGrip 70, t is 0.5 and grip is 85.
            actualGrip = Mathf.Lerp(100, carGrip, (mySpeed * 0.02f));

            // Sideways force opposing the lateral velocity, scaled by mass and grip, so higher
            // grip cancels sliding faster.
            imp = (myRight * (-slideSpeed * carMass) * actualGrip);
        }

        void slowVelocity()
        {
            carRigidbody.AddForce((-flatVelo) * 0.8f);
        }

        void engineSound()
        {
            if (audio)
            {
                // Pitch rises with speed along four segments with shrinking slope, capped at 2:
                // speed 20 gives 0.8, speed 45 gives 0.2 + 0.585 = 0.785.
                audio.pitch = 0.3f + (mySpeed * 0.025f);
                if (mySpeed > 30)
                {
                    audio.pitch = 0.25f + (mySpeed * 0.015f);
                }
                if (mySpeed > 40)
                {
                    audio.pitch = 0.20f + (mySpeed * 0.013f);
                }
                if (mySpeed > 49)
                {
                    audio.pitch = 0.15f + (mySpeed * 0.011f);
                }
                if (audio.pitch > 2)
                {
                    audio.pitch = 2;
                }
            }
        }

        void FixedUpdate()
        {
            if (mySpeed < maxSpeed)
            {
                carRigidbody.AddForce(engineForce * Time.deltaTime);
            }

            // Below maxSpeedToTurn grip is skipped too; at exactly that speed no torque is added
            // but grip still acts.
            if (mySpeed > maxSpeedToTurn)
            {
                carRigidbody.AddTorque(turnVec * Time.deltaTime);
            }else if (mySpeed < maxSpeedToTurn)
            {
                return;
            }
            carRigidbody.AddForce(imp * Time.deltaTime);
        }
    }
}
