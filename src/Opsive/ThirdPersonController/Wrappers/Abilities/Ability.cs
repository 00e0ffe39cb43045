/*
 * Empty subclasses that expose the swim, speed change, vault, short climb and sit abilities in a
 * wrappers namespace without changing any behaviour.
 */
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    public class Swim : Opsive.ThirdPersonController.Abilities.Swim
    {
    }

    public class SpeedChange : Opsive.ThirdPersonController.Abilities.SpeedChange
    {
    }    



    public class Vault : Opsive.ThirdPersonController.Abilities.Vault
    {
    }
    public class ShortClimb : Opsive.ThirdPersonController.Abilities.ShortClimb
    {
    }
    public class Sit : Opsive.ThirdPersonController.Abilities.Sit
    {
    }

}
