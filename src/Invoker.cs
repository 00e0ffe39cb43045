using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a plain Action after a delay in real seconds (so popups also close while the game is
/// paused), on a hidden object that survives scene loads.
/// </summary>
public class Invoker : MonoBehaviour
{
    private static Invoker instance;

    public static void InvokeDelayed(Action action, float delay)
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("Invoker");
            DontDestroyOnLoad(obj);
            instance = obj.AddComponent<Invoker>();
        }
        instance.StartCoroutine(instance.Delayed(action, delay));
    }

    private IEnumerator Delayed(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }
}
