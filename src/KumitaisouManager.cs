/*
 * Exposes its latest instance via Instance and holds two serialized point arrays; Add has an empty
 * body.
 */
using UnityEngine;

public class KumitaisouManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] RandomPoint1;
    [SerializeField]
    private Transform[] RandomPoint2;


    public static KumitaisouManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Add(Transform trm)
    {

    }
}
