/*
 * Each physics step adds to steerInput the signed angle to heading divided by maxSteerAngle,
 * clamped to ±1; yaw 0, heading 30 and max 60 add 0.5.
 */
using UnityEngine;

public class FollowHeading : MonoBehaviour
{
    [Range(-180f, 180f)]
    public float heading = 0f;
    EVP.VehicleController m_vehicle;
    void OnEnable()
    {
        m_vehicle = GetComponent<EVP.VehicleController>();
    }
    void FixedUpdate()
    {
        float input = Mathf.Clamp(Mathf.DeltaAngle(transform.eulerAngles.y, heading) / m_vehicle.maxSteerAngle, -1.0f, 1.0f);
        m_vehicle.steerInput += input;
    }
}
