/*
 * Sets up the player's GenericAction to eat this sushi while the player is inside the trigger, and
 * clears the action type on exit.
 */
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;

public class SusiEatTrigger : MonoBehaviour
{   
    [SerializeField]
    GameObject SushiObj;

    public enum Type
    {
        Tokujou,
        Jou,
        Nami,
        WasabiYamamori,
        WasabiGunkan,
        SakanaHone
    }

    public Type type;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            print("SusiEatTrigger SushiObj.activeSelf=" + SushiObj.activeSelf);
            // A hidden SushiObj is not set up again.
            if (SushiObj.activeSelf == false)
            {
                return;
            }

            var p = other.GetComponent<GenericAction>();
            if (p != null)
            {
                p.type = GenericAction.Type.EatSushi;
                p.StopOnSitEnd = true;
                // Tells the action which object to hide and to stop when sitting ends.
                p.DisableObject = SushiObj;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {

            var p = other.GetComponent<GenericAction>();
            if (p != null)
            {
                // Only the type is reset; StopOnSitEnd and DisableObject keep their last values.
                p.type = GenericAction.Type.None;
            }
        }
    }
}
