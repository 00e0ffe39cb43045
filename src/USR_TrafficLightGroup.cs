/*
 * Alternates right of way between two lists of traffic lights every switchDelay seconds, setting
 * each light's stop flag every frame. The stopped group is set at once, but the released group
 * only after two seconds of the phase, so both groups are stopped in that gap. With switchDelay
 * 10, group 1 is green from 2 to 10 s and group 2 from 12 to 20 s.
 */
using System.Collections.Generic;
using UnityEngine;

public class USR_TrafficLightGroup : MonoBehaviour
{
    public List<USR_TrafficLight> trafficLightsGroup1 = new List<USR_TrafficLight>();
    public List<USR_TrafficLight> trafficLightsGroup2 = new List<USR_TrafficLight>();
    public float switchDelay = 10.0f;

    private float elapsedTime;
    private bool group1IsGreen = true;


    // Use this for initialization
    void Start()
    {
        elapsedTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= switchDelay)
        {
            group1IsGreen = !group1IsGreen;
            elapsedTime = 0f;
        }

        if (group1IsGreen)
        {
            SetGroup1Green();
        }
        else
        {
            SetGroup2Green();
        }

    }

    public void SetGroup1Green()
    {
        foreach (USR_TrafficLight tl in trafficLightsGroup2)
        {
            tl.stop = true;
        }
        // This two-second hold matches USR_TrafficLight's two seconds of orange.
        if (elapsedTime >= 2f)
        {
            foreach (USR_TrafficLight tl in trafficLightsGroup1)
            {
                tl.stop = false;
            }
        }

    }

    public void SetGroup2Green()
    {
        foreach (USR_TrafficLight tl in trafficLightsGroup1)
        {
            tl.stop = true;
        }
        if (elapsedTime >= 2f)
        {
            foreach (USR_TrafficLight tl in trafficLightsGroup2)
            {
                tl.stop = false;
            }
        }
    }


}
