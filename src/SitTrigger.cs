/*
 * Hands a seat to the player's Sit ability. When a solid Player collider whose name lacks "Dummy"
 * enters, it gets Sitobj, with SitEventInstant copied onto the seat. On exit, the seat is cleared
 * and its instant flag reset only if the Sit ability isn't active, so leaving while seated keeps
 * the seat.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class SitTrigger : MonoBehaviour
{
    [SerializeField] SitObject Sitobj;

    public bool SitEventInstant;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            if (other.isTrigger == false)
                if (other.name.IndexOf("Dummy") == -1)
                {
                    Sitobj.SitEventInstantON = SitEventInstant;
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().SetSitObject(Sitobj);
                }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
            if (other.isTrigger == false)
                if (other.name.IndexOf("Dummy") == -1)
                {
                    if (!other.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().IsActive)
                    {
                        other.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().SetSitObject(null);
                        Sitobj.SitEventInstantON = false;
                    }
                }
    }
}
