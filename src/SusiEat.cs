using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;

/// <summary>
/// Sushi that can be eaten only while the character is sitting; eating hides the sushi object.
/// </summary>
public class SusiEat : MonoBehaviour, IInteractableTarget
{
    public GameObject Susi;

    public GameObject Hasi;

    public Transform HandR;

    public Transform HasiPosition;

    void Awake()
    {
    }

    /// <summary>
    /// The character has interacted with the object.
    /// </summary>
    public void Interact()
    {
        Susi.SetActive(false);
    }

    /// <summary>
    /// Determine if the interaction should occur.
    /// </summary>
    /// <returns>True of the object can be interacted with.</returns>
    public bool IsInteractionReady()
    {
        // A null or already hidden sushi cannot be eaten again.
        return (Susi != null && Susi.activeSelf && SystemManager.Instance.isCharacterSitting);
    }
}
