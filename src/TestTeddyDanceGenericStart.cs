using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController;

/// <summary>
/// Starts the Generic ability when the character becomes visible.
/// </summary>
[DisallowMultipleComponent]
public class TestTeddyDanceGenericStart : MonoBehaviour
{
  //For NPC

    /// <summary>
    /// Try to start the ability.
    /// </summary>
    private void OnBecameVisible()
    {
        //死体の場合の処理を変更
        Opsive.ThirdPersonController.Health health = GetComponentInParent<Opsive.ThirdPersonController.Health>();
        // Health, CharacterAI and Animator are looked up on this object or its parents.
        CharacterAI ai = GetComponentInParent<CharacterAI>();

        // Dead characters are left as they are when they come into view.
        if (health.CurrentHealth > 0)
        {
            // Runaway characters only get their Animator back. They never start the dance.
            if(ai.isMoveMode != CharacterAI.MoveMode.Runaway)
            {
                DanceStart();
            }
            else
            {
                //逃げ出すキャラに対して、unityがなんか勝手に呼び出そうとするらしい。
                //でも、たたいて起こしてあげる。.
                GetComponentInParent<Animator>().enabled = true;
            }

        }
    }

    void DanceStart()
    {
        GetComponentInParent<Animator>().enabled = true;

        var controller = GetComponentInParent<Opsive.ThirdPersonController.RigidbodyCharacterController>();
        var generic = GetComponentInParent<Opsive.ThirdPersonController.Abilities.Generic>();
        // Starts the Generic ability found on the same hierarchy.
        controller.TryStartAbility(generic);
    }

    /// <summary>
    /// Stops the NPC from moving.
    /// </summary>
    private void OnBecameInvisible()
    {
      // Paired with OnBecameVisible: the Animator is off while off-screen and turned back on when
      // the character is seen again.
      GetComponentInParent<Animator>().enabled = false;
    }
}
