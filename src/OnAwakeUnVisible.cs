/*
 * Deactivates its GameObject as soon as it awakes, so the object starts hidden until other code
 * activates it.
 */
using UnityEngine;

public class OnAwakeUnVisible : MonoBehaviour
{

    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
