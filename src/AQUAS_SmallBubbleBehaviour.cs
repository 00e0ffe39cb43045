using UnityEngine;

//Script for bubbles of particle system. Bubbles will update positions and destroy themselves when above the water level
public class AQUAS_SmallBubbleBehaviour : MonoBehaviour {
    public float averageUpdrift;
    public float waterLevel;
    public GameObject mainCamera;     
    float updriftFactor;
	void Start () {
        // The offset is within ±75% of the average, so speed ranges from 25% to 175% of it. For
        // example, 2 gives 0.5 to 3.5 units per second.
        updriftFactor = Random.Range(-averageUpdrift * 0.75f , averageUpdrift * 0.75f);
	}
	
	void Update () {
        transform.Translate(Vector3.up*Time.deltaTime * (averageUpdrift+updriftFactor), Space.World);
        // mainCamera must be assigned. The bubble is removed as soon as either the camera or the
        // bubble rises above waterLevel.
        if (mainCamera.transform.position.y > waterLevel || transform.position.y > waterLevel) 
        {
            Destroy(gameObject);
        }
    }

}
