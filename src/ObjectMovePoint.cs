/*
 * Moves the object through MovePoints in order at a constant speed on each physics step,
 * optionally turning toward the current point. Arrival is tested only once every SkipFrame+1
 * steps. On arrival it advances to the next point, and past the last point it either disables
 * itself or wraps back to the first.
 */
using UnityEngine;

public class ObjectMovePoint : MonoBehaviour
{
    [SerializeField]
    float speed = 1f;
    [SerializeField]
    Transform[] MovePoints;
    [SerializeField]
    int SkipFrame = 10;
    [SerializeField]
    int pnum;
    int scnt;
    [SerializeField]
    bool Loop;
    [SerializeField]
    bool LookAtNextPoint;

    public void MoveStart()
    {
        // Does nothing once pnum is above 0. This blocks restarting a run in progress and also a
        // run that stopped at the end, where pnum stays equal to the point count.
        if (pnum > 0) return;
        scnt = 0;
        pnum = 0;
        this.enabled = true;
    }

    void FixedUpdate()
    {
        transform.position = Vector3.MoveTowards(transform.position, MovePoints[pnum].position, speed * Time.deltaTime);
        if (LookAtNextPoint)
        {
            var direction = (MovePoints[pnum].position - transform.position);
            if (direction != Vector3.zero)
            {
                // Turns at speed/20 radians per second, e.g. speed 1 gives 0.05 rad/s.
                var newDirection = Vector3.RotateTowards(transform.forward, direction, speed / 20 * Time.deltaTime, 0.0f);
                transform.rotation = Quaternion.LookRotation(newDirection);
            }
        }
        // With SkipFrame 10, the arrival test runs on every 11th step.
        if (scnt == SkipFrame)
        {
            // A squared distance under 0.05 means within about 0.22 units of the point.
            if ((transform.position - MovePoints[pnum].position).sqrMagnitude < 0.05f)
            {
                pnum++;
                if (pnum >= MovePoints.GetLength(0))
                {
                    if (!Loop)
                        this.enabled = false;
                    else
                        pnum = 0;
                }
            }
            scnt = 0;
            return;
        }
        scnt++;
    }
}
