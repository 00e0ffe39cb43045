/*
 * Registers the most recently awakened instance as the static Instance and gives it an empty
 * ten-slot Characters array.
 */
using UnityEngine;

public class CharaMakeTPCManager : MonoBehaviour
{
    public static CharaMakeTPCManager Instance;

    [SerializeField] Material SkirtMate;
    [SerializeField] Texture Skirt_iOSTexture;

    public GameObject[] Characters;

    void Awake()
    {
        Instance = this;
        Characters = new GameObject[10];
    }
    void Start()
    {
    }
}
