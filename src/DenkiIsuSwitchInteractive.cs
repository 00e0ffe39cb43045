/*
 * An interactable target that always reports being ready and does nothing when Interact is called.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;

public class DenkiIsuSwitchInteractive : MonoBehaviour, IInteractableTarget
{
    void Awake()
    {
        
    }

    public void Interact()
    {

    }

    public bool IsInteractionReady()
    {
        return true;
    }
}
