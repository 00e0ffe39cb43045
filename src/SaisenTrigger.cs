/*
 * Trigger zone that raises the Action_SaisenON flag for a Player holding at least 100 money and
 * unequips its current item; leaving clears the flag and resets the ability indicator.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Ultimate4ADV;

public class SaisenTrigger : MonoBehaviour
{
    [SerializeField] private Transform ItemPoint;

    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger) return;
        if (other.CompareTag("Player"))
        {
            if (SystemManager.Instance.m_CharacterStatus.Money >= 100)
            {
                SystemManager.Instance.Action_SaisenON = true;
                other.GetComponent<Inventory>().UnequipCurrentItem();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger) return;
        if (other.CompareTag("Player"))
        {
            // Exit always clears the flag, even if entry did not set it because of low money.
            SystemManager.Instance.ResetAbilityIndicatorShare();
            SystemManager.Instance.Action_SaisenON = false;
        }
    }
}
