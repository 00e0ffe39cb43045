/*
 * Raises obstacleDetected for the AI car while its trigger touches any collider outside two
 * ignored layers. Traffic light colliders are handled apart: the first light group met is
 * remembered, and only lights of that group stop the car until four seconds pass without touching
 * any light. The flag is cleared every two seconds and on any trigger exit, and OnTriggerStay sets
 * it again while contact lasts.
 */
using UnityEngine;

public class USR_AICarObstacleSensor : MonoBehaviour {

    public bool obstacleDetected;

    private float refreshDelay = 2.0f;
    private float memoryDuration = 4.0f;
    private float elapsedTimeRefresh;
    private float elapsedTimeMemory;
    private int lastTrafficLightGroup;


    // Use this for initialization
    void Start () {
        elapsedTimeRefresh = 0f;
        elapsedTimeMemory = 0f;
    }
	
	// Update is called once per frame
	void Update () {
        elapsedTimeRefresh += Time.deltaTime;
        elapsedTimeMemory += Time.deltaTime;
        if (elapsedTimeRefresh >= refreshDelay)
        {
            obstacleDetected = false;
            elapsedTimeRefresh = 0f;
        }

        if (elapsedTimeMemory >= memoryDuration)
        {
            // The group is cleared but the timer is not; the next traffic-light contact restarts
            // the timer.
            lastTrafficLightGroup = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        DetectObstacle(other);  

    }

    void OnTriggerStay(Collider other)
    {
        DetectObstacle(other);
    }

    void DetectObstacle(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("AICollisionIgnored") && other.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast"))
        {
            //Special case for traffic lights
            USR_TrafficLight myTLigth = other.GetComponent<USR_TrafficLight>();
            if (myTLigth != null)
            {
                elapsedTimeMemory = 0f;
                //Give priority to trafic light group with cars at waypoint
                if (myTLigth.GetComponentInParent<USR_TrafficLightGroup>().trafficLightsGroup1.Contains(myTLigth))
                {
                    if (lastTrafficLightGroup == 0)
                    {
                        lastTrafficLightGroup = 1;
                        obstacleDetected = true;
                    }
                    else if (lastTrafficLightGroup == 1)
                    {
                        obstacleDetected = true;
                    }
                    else
                    {
                        obstacleDetected = false;
                    }
                }
                else
                {
                    if (lastTrafficLightGroup == 0)
                    {
                        lastTrafficLightGroup = 2;
                        obstacleDetected = true;
                    }
                    else if (lastTrafficLightGroup == 2)
                    {
                        obstacleDetected = true;
                    }
                    else
                    {
                        obstacleDetected = false;
                    }
                }

            }
            else
            {
                obstacleDetected = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Any exit clears the flag, even if other colliders remain inside.
        obstacleDetected = false;
    }
}
