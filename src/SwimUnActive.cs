/*
 * Stops the Swim ability of a character tagged Character 1 when it enters the trigger.
 */
using Photon.Pun;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;

public class SwimUnActive : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Character 1")
        {
            // When online, a networked copy owned by another client is skipped, so only the owner
            // stops its own swim.
            if (other.GetComponent<PhotonView>() && DestroyManager.Instance.isOnLine && !other.GetComponent<PhotonView>().IsMine)
            {
                return;
            }

            var rb = other.GetComponent<Swim>();
            if (rb != null && rb.enabled)
            {
                rb.StopAbility();
            }
        }
    }
}
