/*
 * Drives a Rigidbody from the ControlFreak2 Vertical and Horizontal axes on every physics step.
 * Forward input becomes a relative force scaled by torque, with a fixed push when starting near
 * rest, and that force is dropped once Speed exceeds MaxSpeed. Horizontal input yaws the transform
 * directly, and pitch and roll are zeroed each step to keep it upright.
 */
using UnityEngine;
using ControlFreak2;
using Sirenix.OdinInspector;
using DG.Tweening;

/// <summary>
/// ノヴァ十三山でセグウェイに乗った時の動き
/// </summary> 
[RequireComponent(typeof(Rigidbody))]

public class SegwayController : MonoBehaviour
{
    Rigidbody rb;

    public float BrakeInput { get; private set; }
    
    public float torque = 100;
    public float maxAngle = 30;
    public float Speed;
    public float MaxSpeed = 5;

    public Transform RidePoint;

    public GameObject RidingCharacter;
    
    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {

        if (RidingCharacter == null) 
        {
            Debug.Log("RidingChara Null");
        }

        float vertical = CF2Input.GetAxis("Vertical");
        float horizontal = CF2Input.GetAxis("Horizontal");

        Vector3 forwardForce = Vector3.forward * torque * vertical;

        // With torque 100, a force from 5 to 70 in either direction becomes a fixed +100 while
        // Speed is under 1. For example, vertical -0.3 gives +100, not -30. Speed here still holds
        // the previous step's value.
        if (forwardForce.z > -70 && forwardForce.z < 70)
        {
            if (forwardForce.z <= -5 || forwardForce.z >= 5)
            {
                if (Speed < 1)
                {
                    forwardForce = Vector3.forward * 100;
                }
            }
        }
        // This is the squared magnitude, so MaxSpeed 5 corresponds to an actual speed of about
        // 2.24.
        Speed = rb.velocity.sqrMagnitude;

        Vector3 turnTorque = Vector3.up * torque * 0.08f * horizontal;

        Debug.Log("D ss " + turnTorque.y + " ff " + forwardForce.z);
        if (forwardForce.z < 0)
        {
            turnTorque = -turnTorque;
        }

        if (Speed > MaxSpeed)
        {
            forwardForce = Vector3.zero;
        }

        rb.AddRelativeForce(forwardForce);
       transform.Rotate(0, horizontal * 5, 0);

        if (transform.localEulerAngles.x != 0 || transform.localEulerAngles.z != 0)
        {
            transform.localRotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
        }
    }
}
