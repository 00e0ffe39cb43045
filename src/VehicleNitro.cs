/*
 * Boosts the Rigidbody along its local forward axis from a ControlFreak2 key. Impulse mode adds an
 * instant velocity change of value on each key press; Acceleration mode adds value as acceleration
 * every physics step while the key is held.
 */
using UnityEngine;
using ControlFreak2;

public class VehicleNitro : MonoBehaviour
{
    public enum Mode
    {
        Acceleration,
        Impulse
    };

    public float value = 10.0f;
    public float maxVelocity = 50f;
    public KeyCode key = KeyCode.N;
    public Mode mode;

    Rigidbody m_rigidbody;

    void OnEnable()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (mode == Mode.Impulse)
        {
            if (CF2Input.GetKeyDown(key))
            {
                // The cap is checked before the push, so speed can overshoot by up to value; for
                // example, 45 plus 10 gives 55.
                if (m_rigidbody.velocity.magnitude < maxVelocity)
                {
                    m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (mode == Mode.Acceleration)
        {
            if (CF2Input.GetKey(key))
            {
                if (m_rigidbody.velocity.magnitude < maxVelocity)
                {
                    m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
                }
            }
        }
    }
}
