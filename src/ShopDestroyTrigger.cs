/*
 * A Health subclass that reacts only to the first hit on the shop. Damage disables the component.
 * If the attacker has a CharacterStatus, each clerk adds the attacker as an attacker, lowers its
 * liking for that character by 100, and HumanConveniRunaway is set. No health is subtracted.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

public class ShopDestroyTrigger : Opsive.ThirdPersonController.Health
{
    [SerializeField]
    GameObject[] Clerk;

    public override void Damage(float amount,
           Vector3 position,
           Vector3 force,
           float radius,
           GameObject attacker,
           GameObject hitGameObject)
    {
        if (!enabled) return;
        // Disabled before the attacker check, so a hit from an object without CharacterStatus also
        // uses up the trigger.
        enabled = false;

        var cs = attacker.GetComponent<CharacterStatus>();
        if (cs == null) { return; }

        for(int i = 0; i < Clerk.GetLength(0); i++)
        {
            var ca = Clerk[i].GetComponent<CharacterAI>();
            if (ca != null) { ca.AttackerAdd(attacker); }
            var cs1 = Clerk[i].GetComponent<CharacterStatus>();
            if (cs1 != null) { cs1.AddLike(cs.ID,-100); }
            // The flag is set once per loop pass, so an empty Clerk array leaves it unchanged.
            SystemManager.Instance.HumanConveniRunaway = true;
        }
    }

}
