/*
 * Drives a rigidbody from the Vertical and Horizontal input axes each physics step, pushing it
 * forward or back and turning the front wheel transforms to steer.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class Controller : MonoBehaviour
{
    private Rigidbody rb;

    [SerializeField]
    public float torque = 100.0f;
    [SerializeField]
    public float maxAngle = 30.0f;
    public Transform FL = null;
    public Transform FR = null;
    public Transform BL = null;
    public Transform BR = null;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Moving the center of mass 0.5 units below the origin makes the body harder to tip over.
        rb.centerOfMass = new Vector3(0, -0.5f, 0);
    }

    void FixedUpdate()
    {
        float targetAxisRate = Input.GetAxis("Vertical");
        float steeringAxisRate = Input.GetAxis("Horizontal");
        // With torque 100 and a Vertical value of 0.5, a force of 50 acts along the body's local
        // forward axis.
        Vector3 driveTorque = Vector3.forward * torque * targetAxisRate;
        rb.AddRelativeForce(driveTorque);

        // Steering is applied only when both front wheel transforms are assigned.
        if (FL && FR)
        {
            // A Horizontal value of 1 turns the wheel 30 degrees about its local up axis; -0.5
            // turns it -15.
            FR.localRotation = Quaternion.AngleAxis(steeringAxisRate * maxAngle, Vector3.up);
            FL.localRotation = Quaternion.AngleAxis(steeringAxisRate * maxAngle, Vector3.up);
        }
    }
}
