/*
 * A shield pickup. When a non-trigger collider tagged Player that carries CharacterHealth enters,
 * the pickup sets the shield amount and the maximum shield, plays a sound, posts a message and
 * destroys itself.
 */
using Opsive.ThirdPersonController;
using UnityEngine;
public class ShieldUpTrigger : MonoBehaviour
{
    [SerializeField]
    int amount = 100;

    [SerializeField]
    int SetMax = 101;

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored, so only solid colliders collect the pickup.
        if (other.isTrigger) return;

        if (other.CompareTag("Player"))
        {
            var cs = other.GetComponent<CharacterHealth>();
            if (cs != null)
            {
                cs.SetShieldAmount(amount);
                // The amount is set before the maximum; with the defaults, 100 shield under a
                // maximum of 101.
                cs.SetMaxShield(SetMax);

                SoundManager.Instance.PlaySe("se_shield2");
                
                SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("アーマーを手に入れた！"));

                Destroy(gameObject);
            }

        }

    }
}
