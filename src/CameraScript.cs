using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public float distance = 10f;
    public float height = 3f;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;
    public Transform target;

    /// <summary>
    /// LateUpdate runs after the target has moved this frame, so the camera does not lag a frame
    /// behind.
    /// </summary>
    private void LateUpdate()
    {
        // Does nothing until a target is assigned.
        if (!target)
            return;

        var wantedRotationAngle = target.eulerAngles.y;
        var wantedHeight = target.position.y + this.height;

        var currentRotationAngle = transform.eulerAngles.y;
        var currentHeight = transform.position.y;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, this.rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, this.heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // Only the damped yaw sets the offset, so target pitch and roll never swing the camera;
        // with distance 10 it sits 10 m behind on the x-z plane.
        transform.position -= currentRotation * Vector3.forward * this.distance;

        // Set the height of the camera
        var workPos = transform.position;
        // The height is replaced after the offset, so the damped height wins over the target's own
        // y.
        workPos.y = currentHeight;
        transform.position = workPos;

        // Always look at the target
        transform.LookAt(this.target);
    }
}
