/*
 * When the player enters, it sets the player's GenericAction to this trigger's action type and
 * gives it this GameObject to disable. For sitting spots it also points the player's Sit ability
 * at the parent SitObject. On exit the action type goes back to None, and for sit triggers this
 * trigger's collider is switched off.
 */
using UnityEngine;
using Invector.vCharacterController;
using Invector.vCharacterController.vActions;
using Invector.vMelee;
using Invector;
using Opsive.ThirdPersonController.Abilities;

public class EatTrigger : MonoBehaviour
{
	public GenericAction.Type type;
	public bool OnSit;

    private void OnTriggerEnter(Collider other)
    {
		if (other.CompareTag("Player"))
		{
			// Enter events are ignored while this object is inactive in itself.
			if (!this.gameObject.activeSelf) return;

            GenericAction ga = other.GetComponent<GenericAction>();
            if (ga != null)
            {
                    ga.type = type;
                    ga.StopOnSitEnd = true;
                    ga.DisableObject = gameObject;
                if (OnSit)
                {
                    // Searches this object and its parents; if no SitObject is found, the player's
                    // Sit is left unchanged.
                    Opsive.ThirdPersonController.SitObject s = GetComponentInParent<Opsive.ThirdPersonController.SitObject>();
                    if (s != null)
                    {
                        Sit sit = other.GetComponent<Sit>();
                        if (sit != null)
                        {
                            sit.m_SitObject = s;
                        }
                    }
                }

            }
        }
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
                GenericAction ga = other.GetComponent<GenericAction>();
                if (ga != null)
                {
                    ga.type = GenericAction.Type.None;
                    ga.DisableObject = null;
                    if (OnSit)
                    {
                        // GetComponent returns the first Collider on this object.
                        GetComponent<Collider>().enabled = false;
                    }
                }
		}
	}
}
