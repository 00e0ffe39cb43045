/*
 * While a solid collider tagged Player is inside this trigger, a shared particle object is moved
 * under this transform, zeroed locally, enabled and played. On exit it only stops emitting, so
 * live particles fade out. Several triggers sharing one ParticleObj move it to whichever was
 * entered last.
 */
using UnityEngine;

public class ParticleParentSetStartTrigger : MonoBehaviour
{
    public GameObject ParticleObj;
    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            // Trigger colliders on the player are skipped, so only the player's solid collider
            // starts or stops the effect.
            if (!other.isTrigger)
            {

                ParticleObj.transform.SetParent(this.transform);
                ParticleObj.transform.localPosition = Vector3.zero;
                ParticleObj.transform.localRotation = Quaternion.identity;

                ParticleObj.SetActive(true);

                ParticleObj.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!other.isTrigger)
            {
                // StopEmitting with children included halts new particles across the hierarchy but
                // keeps existing ones alive until they expire.
                ParticleObj.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }
}
