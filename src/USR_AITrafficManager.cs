/*
 * Holds Inspector-set waypoint and car prefab lists, a spawn cap and a counter; this class itself
 * never reads them.
 */
using System.Collections.Generic;
using UnityEngine;

public class USR_AITrafficManager : MonoBehaviour
{
    public List<USR_Waypoint> waypoints = new List<USR_Waypoint>();
    public int maxCarSpawned = 5;
    public List<GameObject> CarPrefabs = new List<GameObject>();
    public int carSpawned;

    // Use this for initialization
    void Start()
    {
    }

}
