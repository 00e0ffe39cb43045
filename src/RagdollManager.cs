/*
 * Holds four ragdoll prefab references and publishes the most recently awakened instance through
 * static Instance.
 */
using UnityEngine;

public class RagdollManager : MonoBehaviour
{
    public static RagdollManager Instance;

    public GameObject RagdollGirl;
    public GameObject RagdollBoy;
    public GameObject RagdollGirlMixamo;
    public GameObject RagdollBoyMixamo;

    void Awake()
    {
        Instance = this;
    }

}
