/*
 * Singleton that survives scene loads and holds a LoadSlot (default -1) and a LoadFlag. Any extra
 * copy removes its own component in Awake.
 */
using UnityEngine;

public class LoadGameManager : SingletonMonoBehaviour<LoadGameManager>
{
    public int LoadSlot = -1;
    public bool LoadFlag;
    void Awake()
    {
        if (this != LoadGameManager.Instance)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);

    }
    void Start()
    {

    }
}
