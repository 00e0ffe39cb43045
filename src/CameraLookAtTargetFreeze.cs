/*
 * Each physics step aims the main camera at target and eases it toward target.position plus
 * Zoom_offset.
 */
using UnityEngine;

public class CameraLookAtTargetFreeze : MonoBehaviour
{
    public float speed = 0.5f;
    public Transform target;
    public Vector3 Zoom_offset;

    public bool ZoomTarget = true;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        Camera.main.transform.LookAt(target);
        // In FixedUpdate, Time.deltaTime is the fixed step, so speed 0.5 with a 0.02 s step closes
        // 1% of the gap per step.
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, target.position + Zoom_offset, speed * Time.deltaTime);
    }
}
