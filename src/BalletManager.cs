/*
 * Publishes the most recently awakened instance through the static Instance field, with point
 * arrays set in the inspector.
 */
using UnityEngine;

public class BalletManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] RandomPoint1;
    [SerializeField]
    private Transform[] RandomPoint2;

    public static BalletManager Instance;

    private void Awake()
    {
        Instance=this;
    }

    public void Add(Transform trm)
    {
    }
}
