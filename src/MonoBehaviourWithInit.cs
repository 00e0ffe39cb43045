using UnityEngine;

/// <summary>
/// Base of the singletons: Init runs once, from Awake or from the first InitIfNeeded, whichever
/// comes first.
/// </summary>
public class MonoBehaviourWithInit : MonoBehaviour
{
    private bool isInitialized = false;

    protected virtual void Awake()
    {
        InitIfNeeded();
    }

    public void InitIfNeeded()
    {
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;
        Init();
    }

    protected virtual void Init()
    {
    }
}
