/*
 * Sets the player's GenericAction type to the configured value while a non-trigger collider tagged
 * Player is inside this trigger, and resets it to None when that collider leaves.
 */
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

/// <summary>
/// アクション
/// </summary>
public class ActionTrigger : MonoBehaviour
{
    [SerializeField]
    private GenericAction.Type atype;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger && other.CompareTag("Player"))
        {
            other.GetComponent<GenericAction>().type = atype;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.isTrigger && other.CompareTag("Player"))
        {
            other.GetComponent<GenericAction>().type = GenericAction.Type.None;
        }
    }
}
