/*
 * Steers an EVP VehicleController toward the tracker object each physics step. It lowers the speed
 * cap on sharp steering or when the tracker flags a slow waypoint, then picks full brake or full
 * throttle from the obstacle sensor and that cap. OnDisable restores the limit read at Start.
 */
using UnityEngine;
using EVP;

public class USR_AICar : MonoBehaviour
{

    public USR_WaypointTracker tracker;
    public USR_AICarObstacleSensor obstacleSensor;

    public float maxBlockedTime = 60.0f;
    /// <summary>
    /// Caps are in km/h and are scaled by 1000/3600 before use, so 50 becomes about 13.9 and 25
    /// about 6.9.
    /// </summary>
    public float maxFullSpeed = 50f;
    public float maxSlowSpeed = 25f;

    private float elapsedTime;
    private float SpeedP;
    private bool slowON;
    Transform prevPos;

    private VehicleController vehicleController;
    private float MaxSpeedOriginal;

    // Start is called before the first frame update
    void Start()
    {
        vehicleController = GetComponent<VehicleController>();
        MaxSpeedOriginal = vehicleController.maxSpeedForward;
    }

    void FixedUpdate()
    {
        Vector3 delta = tracker.transform.position - transform.position;
        // Vector3.Angle is unsigned, so angleDir adds the sign: positive when the tracker is to
        // the car's right, negative to its left.
        float angleToTarget = Vector3.Angle(transform.forward, delta.normalized) * angleDir(transform.forward, delta.normalized, transform.up);

        //Adjust car max speed at turns
        SpeedP = Mathf.Clamp(1f - vehicleController.speed / 8f, 0.2f, 1f);
        // SpeedP, set just above, is 1 at rest and falls linearly to its 0.2 floor at speed 6.4;
        // for example, speed 4 gives 0.5. slowON is recomputed from scratch every step.
        slowON = false;

        if (Mathf.Abs(angleToTarget) > vehicleController.maxSteerAngle)
        {
            float theValue = (Mathf.Abs(angleToTarget) / angleToTarget) * SpeedP;
            if (float.IsNaN(theValue) || float.IsInfinity(theValue))
            {
                theValue = 0;
            }
            vehicleController.steerInput = theValue;
        }
        else
        {
            // Steering is proportional inside the limit: maxSteerAngle 30 and a 15 degree error
            // give 0.5, and SpeedP 0.5 makes it 0.25, which exceeds 0.2 and sets slowON.
            float theValue = angleToTarget / vehicleController.maxSteerAngle;
            theValue *= SpeedP;
            if (float.IsNaN(theValue) || float.IsInfinity(theValue))
            {
                theValue = 0;
            }
            vehicleController.steerInput = theValue;
        }

        if (Mathf.Abs(vehicleController.steerInput) > 0.2f)
        {
            slowON = true;
        }

        //Adjust car max speed at slow waypoints
        if (tracker.slowWaypoint || slowON == true)
        {
            vehicleController.maxSpeedForward = maxSlowSpeed * 1000f / 3600f;
        }
        else
        {
            vehicleController.maxSpeedForward = maxFullSpeed * 1000f / 3600f;
        }

        //Obstacle Sensor behavior
        if (obstacleSensor.obstacleDetected == true)
        {
            vehicleController.brakeInput = 1.0f;
            vehicleController.throttleInput = 0.0f;
        }
        else
        {
            // With no obstacle the car is bang-bang controlled around the cap: full brake above
            // it, full throttle at or below it.
            if (vehicleController.speed > vehicleController.maxSpeedForward)
            {
                vehicleController.brakeInput = 1.0f;
                vehicleController.throttleInput = 0.0f;
            }
            else if (vehicleController.speed <= vehicleController.maxSpeedForward)
            {
                vehicleController.brakeInput = 0.0f;
                vehicleController.throttleInput = 1.0f;
            }
        }

    }

    /// <summary>
    /// A target straight ahead or straight behind yields 0 and hence no steering.
    /// </summary>
    float angleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);
        if (dir > 0.0)
        {
            return 1.0f;
        }
        else if (dir < 0.0)
        {
            return -1.0f;
        }
        else
        {
            return 0.0f;
        }
    }

    public void ResetSpeed()
    {
        if (vehicleController != null)
        {
            vehicleController.maxSpeedForward = maxFullSpeed * 1000f / 3600f;
        }
    }

    private void OnDisable()
    {
        // Null if the component is disabled before Start has run.
        if (vehicleController != null)
        {
            vehicleController.maxSpeedForward = MaxSpeedOriginal;
        }
    }
}
