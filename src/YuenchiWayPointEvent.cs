using UnityEngine;

/// <summary>
/// Jet coaster cars: remembers where each car starts; a reset (the waypoint event at the end of
/// the track) puts them all back there and starts their path again.
/// </summary>
public class YuenchiWayPointEvent : MonoBehaviour
{
    public Transform[] JetCoasters = new Transform[0];

    private Vector3[] startPositions;
    private Quaternion[] startRotations;

    void Start()
    {
        startPositions = new Vector3[JetCoasters.Length];
        startRotations = new Quaternion[JetCoasters.Length];
        for (int i = 0; i < JetCoasters.Length; i++)
        {
            startPositions[i] = JetCoasters[i].position;
            startRotations[i] = JetCoasters[i].rotation;
        }
    }

    public void JetCoasterReset()
    {
        if (startPositions == null)
        {
            return;
        }
        for (int i = 0; i < JetCoasters.Length; i++)
        {
            JetCoasters[i].SetPositionAndRotation(startPositions[i], startRotations[i]);
            Rigidbody rb = JetCoasters[i].GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
            }
            SWS.splineMove move = JetCoasters[i].GetComponent<SWS.splineMove>();
            if (move != null)
            {
                move.StartMove();
            }
        }
    }
}
