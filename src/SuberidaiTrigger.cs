/*
 * Puts a character onto the action_suberidai run when its solid collider enters this trigger. For
 * the player it stops the Fly ability; for every matching character it starts that generic
 * animation, snaps it to StartTrm facing world forward, feeds constant forward input and makes its
 * physic material frictionless.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Photon.Pun;
using UnityEngine;

public class SuberidaiTrigger : MonoBehaviour
{
    [SerializeField] Transform StartTrm;

	private void OnTriggerEnter(Collider other)
	{
		// Ignores trigger colliders, so only a character's physical body starts the run.
		if (other.isTrigger) return;

        if (other.CompareTag("Player")|| other.CompareTag("Character 1") || other.CompareTag("Enemy"))
        {
            var player = other.GetComponent<RigidbodyCharacterController>();
            var rb = other.GetComponent<Rigidbody>();

            if (player != null)
            {
                if (other.CompareTag("Player"))
                {
                    var fly = other.GetComponent<Fly>();
                    player.TryStopAbility(fly);
                }

                player.TryStartGenericAnime("action_suberidai", "action_suberidai");
                player.SetPosition(StartTrm.position);
                player.SetRotation(Quaternion.Euler(0, 0, 0));

                other.GetComponent<AnimatorMonitor>().SetForwardInputValue(1);

                player.SetPhysicMaterialFrictionless();
            }
        }
    }
}
