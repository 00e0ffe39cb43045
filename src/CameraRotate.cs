/*
 * Orbits this transform around its parent's position each physics step from the Control Freak 2
 * mouse axes, optionally removing roll.
 */
using ControlFreak2;
using UnityEngine;

public class CameraRotate : MonoBehaviour
{
    public GameObject targetObj;
    private Vector3 targetPos;

    public bool Zrotate = true;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        targetPos = transform.parent.transform.position;

        var axisX = CF2Input.GetAxis("Mouse X");
        var axisY = CF2Input.GetAxis("Mouse Y");

        if (axisX != 0 || axisY != 0)
        {
            // The rate is 50 degrees per second per axis unit: axisX 1 over a 0.02 s step turns 1
            // degree around world up, and vertical input pitches around the object's own right
            // axis.
            transform.RotateAround(targetPos, Vector3.up, axisX * Time.deltaTime * 50);
            transform.RotateAround(targetPos, transform.right, -axisY * Time.deltaTime * 50);

            // Pitching about transform.right can tilt the roll, so Zrotate false zeroes the local
            // z angle after each move.
            if (!Zrotate)
                transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
        }
    }
}
