/*
 * Shows a traffic light's state from the stop flag, which USR_TrafficLightGroup sets. While stop
 * is true the light is orange for two seconds and red afterwards; when stop is false it is green
 * and the timer resets. The box colliders are off only in green, so the AI obstacle sensor meets
 * the light only when it is orange or red. Pedestrian lamps are the inverse: red when the light is
 * green, green when it is red.
 */
using UnityEngine;

public class USR_TrafficLight : MonoBehaviour {

    public bool stop = true;
    public GameObject[] greenLights;
    public GameObject[] orangeLights;
    public GameObject[] redLights;
    public GameObject[] greenLightsWalk;
    public GameObject[] redLightsWalk;
    private Collider[] m_Colliders;
    private float timeElapsed;

    void Awake()
    {
        // Only BoxCollider components are collected, so other collider types on the object are
        // never toggled.
        m_Colliders = GetComponents<BoxCollider>();
    }

    // Update is called once per frame
    void Update () {
        if (stop)
        {
            // For example, stop set at time 0 shows orange until 2 s and red after that; setting
            // stop to false at any point resets the count.
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= 2f)
            {
                SetRed();
            }
            else
            {
                SetOrange();
            }
        }
        else
        {
            SetGreen();
            timeElapsed = 0f;
        }
	}

    public void SetGreen()
    {
        foreach(GameObject go in greenLights)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in orangeLights)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in redLights)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in greenLightsWalk)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in redLightsWalk)
        {
            go.SetActive(true);
        }
        for (int i = 0; i < m_Colliders.GetLength(0); i++)
        {
            m_Colliders[i].enabled = false;
        }
    }

    /// <summary>
    /// Pedestrian lamps are left as they were, so coming from green they stay at walk-red.
    /// </summary>
    public void SetOrange()
    {
        foreach (GameObject go in greenLights)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in orangeLights)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in redLights)
        {
            go.SetActive(false);
        }
        for (int i = 0; i < m_Colliders.GetLength(0); i++)
        {
            m_Colliders[i].enabled = true;
        }
    }

    public void SetRed()
    {
        foreach (GameObject go in greenLights)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in orangeLights)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in redLights)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in greenLightsWalk)
        {
            go.SetActive(true);
        }
        foreach (GameObject go in redLightsWalk)
        {
            go.SetActive(false);
        }
        for (int i = 0; i < m_Colliders.GetLength(0); i++)
        {
            m_Colliders[i].enabled = true;
        }
    }
}
