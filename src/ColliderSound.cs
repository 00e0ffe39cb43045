/*
 * Plays a hit sound when something strikes this object hard enough near the player, then
 * deactivates the object three minutes later. An empty soundfile falls back to "hit1".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// まとめてコリジョン、なんとか動くもの
/// </summary>
public class ColliderSound : MonoBehaviour
{
    [SerializeField]
    private string soundfile;

    void Awake()
    {
        if( string.IsNullOrEmpty(soundfile) ) {
            soundfile = "hit1";
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // A threshold of 20 on squared relative speed means about 4.47 units per second; each
        // qualifying hit schedules its own deactivation.
        if (collision.relativeVelocity.sqrMagnitude > 20f && SystemManager.Instance.GetDistancePlayer(transform.position) < 500) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe(soundfile);
            Invoke("DestroyObj", 180.0f);
        }
    }

    void DestroyObj()
    {
        this.gameObject.SetActive(false);
    }

}
