/*
 * Marks a node in the AI road network: NextWaypoints lists its successors, which the editor draws
 * as lines, yellow normally and green when selected. Through the required sphere collider's
 * trigger callbacks, aiCarDetected is set while a collider whose root object has USR_AICar
 * overlaps it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[System.Serializable]
public class USR_Waypoint : MonoBehaviour
{
    public List<USR_Waypoint> NextWaypoints = new List<USR_Waypoint>();
    public bool aiCarDetected;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDrawGizmos()
    {
        DrawGizmos(false);
    }

    void OnDrawGizmosSelected()
    {
        DrawGizmos(true);
    }

    //将经路点之间用线连接
    void DrawGizmos(bool selected)
    {
        if (NextWaypoints != null && NextWaypoints.Count > 0)
        {
            if (selected == false)
            {
                Gizmos.color = Color.yellow;
            }
            else
            {
                Gizmos.color = Color.green;
            }

            Vector3 start = transform.position;
            for (int i = 0; i < NextWaypoints.Count; i++)
            {
                // Null entries, such as unassigned Inspector slots, are skipped instead of
                // throwing.
                if (NextWaypoints[i] != null)
                {
                    Vector3 end = NextWaypoints[i].transform.position;
                    Gizmos.DrawLine(start, end);
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // Checking the root lets a car's child colliders count.
        if (other.transform.root.GetComponent<USR_AICar>() != null)
        {
            aiCarDetected = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.transform.root.GetComponent<USR_AICar>() != null)
        {
            aiCarDetected = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.root.GetComponent<USR_AICar>() != null)
        {
            // One AI car leaving clears the flag even if another is still inside; OnTriggerStay
            // sets it again.
            aiCarDetected = false;
        }
    }

}
