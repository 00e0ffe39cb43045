/*
 * Publishes this scene's YuenchiWayPointEvent reference through a static Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class YuenchiManager : MonoBehaviour
{
    public static YuenchiManager Instance;

    [SerializeField]
    public YuenchiWayPointEvent m_YuenchiWayPointEvent;

    void Start()
    {
        // Assigned in Start, so code reading Instance earlier sees null or an older value.
        Instance = this;
    }
}
