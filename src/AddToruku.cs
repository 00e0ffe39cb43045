/*
 * Caches the Rigidbody in Awake so AddTorque can spin it about this object's forward axis, scaled
 * by the torque argument.
 */
using UnityEngine;

public class AddToruku : MonoBehaviour
{
    public float amount = 50f;

    Rigidbody mrigidbody;

    void Awake()
    {
        mrigidbody = GetComponent<Rigidbody>();
    }

    // トルクを加える
    public void AddTorque(float torque)
    {
        mrigidbody.AddTorque(transform.forward * torque);
    }
}
