/*
 * Carries a maxSpeed value for a zone and hides its renderer, if present, at Start.
 */
using UnityEngine;

public class LimitedSpeedZone : MonoBehaviour
{

    public float maxSpeed = 100f;

    void Start()
    {
        if (transform.GetComponent<Renderer>())
        {
            transform.GetComponent<Renderer>().enabled = false;
        }
    }
}
