/*
 * Records the world-space center of this object's Renderer bounds once at Start; pos does not
 * follow later movement, and a Renderer must be present.
 */
using UnityEngine;

public class PivotCenterSearch : MonoBehaviour
{
    public Vector3 pos;

    void Start()
    {
        pos = GetComponent<Renderer>().bounds.center;
    }
}
