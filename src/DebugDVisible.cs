/*
 * Deactivates its object on the first frame that the SoundManager's LogON flag is false.
 */
using UnityEngine;

public class DebugDVisible : MonoBehaviour
{
    void Update()
    {
        if( !SingletonMonoBehaviour<SoundManager>.Instance.LogON) {
            this.gameObject.SetActive(false);
        }
    }
}
