/*
 * Update drives everything: AttackStart sets the target and arms the fire timer, then each frame
 * turns the turret, counts the timer down and, on a shot, rearms it.
 */
using UnityEngine;

/// <summary>
/// Turns toward its target at RotationSpeed degrees a second once AttackStart is called, and fires
/// its bullet prefab from the muzzle every FireInterval seconds while roughly aimed.
/// </summary>
public class SimpleTurret : MonoBehaviour
{
    [SerializeField]
    private float RotationSpeed = 20f;
    public GameObject Bullet;
    public Transform Muzzle;
    public float FireInterval = 1f;
    public float BulletSpeed = 30f;

    private Transform target;
    private float fireWait;

    public void AttackStart(Transform t)
    {
        target = t;
        // The first shot waits a full FireInterval after AttackStart.
        fireWait = FireInterval;
    }

    public void SetRotationSpeed(int speed)
    {
        RotationSpeed = speed;
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }
        Vector3 dir = target.position - transform.position;
        // A target at the turret's own position gives no direction to look along, so the frame is
        // skipped and the timer does not tick.
        if (dir.sqrMagnitude < 0.0001f)
        {
            return;
        }
        Quaternion look = Quaternion.LookRotation(dir);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, look, RotationSpeed * Time.deltaTime);

        // The timer keeps falling while off aim, so with FireInterval 1 and 1.5 s of turning, the
        // shot comes on the frame it gets within 10 degrees.
        fireWait -= Time.deltaTime;
        if (fireWait <= 0f && Bullet != null && Quaternion.Angle(transform.rotation, look) < 10f)
        {
            fireWait = FireInterval;
            Transform from = Muzzle != null ? Muzzle : transform;
            GameObject b = Instantiate(Bullet, from.position, from.rotation);
            Rigidbody rb = b.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = from.forward * BulletSpeed;
            }
        }
    }
}
