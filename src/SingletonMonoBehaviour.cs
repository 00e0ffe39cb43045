/*
 * Gives each type T one lazily found instance. The first read of Instance searches the scene with
 * FindObjectOfType, runs InitIfNeeded on the result and caches it; when nothing is found it logs
 * an error and returns null. Awake reads Instance and logs a duplicate error when the cached
 * object is not this one.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviourWithInit where T : MonoBehaviourWithInit
{
    /// <summary>
    /// The field is static per closed generic type, so each T keeps its own cache.
    /// </summary>
    private static T _instance = null;
    public static T Instance
    {
        get
        {
            if (SingletonMonoBehaviour<T>._instance == null)
            {
                SingletonMonoBehaviour<T>._instance = FindObjectOfType(typeof(T)) as T;
                if (SingletonMonoBehaviour<T>._instance == null)
                {
                    Debug.LogError(typeof(T) + " is nothing");
                }
                else
                    SingletonMonoBehaviour<T>._instance.InitIfNeeded();
            }

            return SingletonMonoBehaviour<T>._instance;
        }
    }
    protected sealed override void Awake()
    {
        if (this == SingletonMonoBehaviour<T>.Instance)
        {
            return;
        }

        Debug.LogError(typeof(T) + " is duplicated");
    }
}
