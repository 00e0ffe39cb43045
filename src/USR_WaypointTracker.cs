/*
 * Moves this child object of a car onto its current target waypoint each frame, and USR_AICar
 * steers toward it. When the parent comes within maxNearDistance, it advances to a randomly chosen
 * successor and sets slowWaypoint from the bend ahead.
 */
using UnityEngine;

public class USR_WaypointTracker : MonoBehaviour
{

    public USR_Waypoint waypointTarget;

    public float maxNearDistance = 2f;
    public float maxFullspeedAngle = 15f;

    private USR_Waypoint nextWaypointTarget;
    public bool slowWaypoint;

    // Use this for initialization
    void Start()
    {
        // Every waypoint reached needs at least one NextWaypoints entry; Random.Range(0, 0)
        // returns 0, and indexing an empty list throws.
        nextWaypointTarget = waypointTarget.NextWaypoints[Random.Range(0, waypointTarget.NextWaypoints.Count)];
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 vDist = waypointTarget.transform.position - transform.parent.position;

        if (vDist.sqrMagnitude < maxNearDistance * maxNearDistance)
        {
            USR_Waypoint lastWaypointTarget = waypointTarget;

            waypointTarget = nextWaypointTarget;
            nextWaypointTarget = waypointTarget.NextWaypoints[Random.Range(0, waypointTarget.NextWaypoints.Count)];

            // Angle, at the waypoint just passed, between the current and next targets: passed at
            // the origin, current at (10,0,0) and next at (10,0,10) give 45 degrees, above 15, so
            // the car slows.
            if (Vector3.Angle(nextWaypointTarget.transform.position - lastWaypointTarget.transform.position, waypointTarget.transform.position - lastWaypointTarget.transform.position) > maxFullspeedAngle)
            {
                slowWaypoint = true;
            }
            else
            {
                slowWaypoint = false;
            }


        }

        transform.position = waypointTarget.transform.position;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.parent.position);
        Gizmos.DrawWireSphere(transform.position, maxNearDistance);
    }

}
