/*
 * Sets one of two static SystemManager flags while a solid Player collider is inside; num 1 or 2
 * picks the flag, and any other value does nothing. Entries are not counted, so the first exit
 * clears the flag.
 */
using UnityEngine;

public class EnterAreaConvenienceHitColliders : MonoBehaviour
{
    public int num = 1;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player") && !collider.isTrigger)
        {
            if (num == 1) SystemManager.Visible_ConvenienceSyohinCollHit1 = true;
            if (num == 2) SystemManager.Visible_ConvenienceSyohinCollHit2 = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("Player") && !collider.isTrigger)
        {
            if (num == 1) SystemManager.Visible_ConvenienceSyohinCollHit1=false;
            if (num == 2) SystemManager.Visible_ConvenienceSyohinCollHit2 = false;
        }
    }

}
