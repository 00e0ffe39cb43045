/*
 * Publishes itself through a static Instance field on Awake and spawns the serialized basketball
 * prefab on request.
 */
using UnityEngine;

public class BasketManager : MonoBehaviour
{
    [SerializeField]
    private GameObject BasketBall;
    [SerializeField]
    private Transform[] RandomPoint1;
    [SerializeField]
    private Transform[] RandomPoint2;
    [SerializeField]
    private Transform[] ShootPoint1;
    [SerializeField]
    private Transform[] ShootPoint2;

    public static BasketManager Instance;

    private void Awake()
    {
        Instance=this;
    }

    public void Add(Transform trm)
    {
        // The ball is created as a child of trm, so it moves with that transform.
        Instantiate(BasketBall, trm);
    }
}
