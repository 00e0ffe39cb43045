/*
 * A bell that falls once its health is gone. Every hit goes to the base CharacterHealth, and when
 * health reaches zero or below, all Rigidbody constraints are released so physics lets the bell
 * drop. Every collision calls SoundPlay and, until the bell is falling, rechecks health, so a bell
 * brought to zero some other way falls on its next collision.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Photon.Pun;

//鐘が落ちた時の処理
public class ChapelBellFallTriger : CharacterHealth
{
    /// <summary>
    /// Never reset once set, so a fallen bell stays unconstrained.
    /// </summary>
    bool Fall = false;
    public override void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker, GameObject hitGameObject)
    {
        base.Damage(amount, position, force, radius, attacker, hitGameObject);
        FallStart();
    }
    /// <summary>
    ///鐘落下を開始
    /// </summary>
    void FallStart()
    {
        if (CurrentHealth <= 0.0f)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            Fall = true;
        }
    }

    /// <summary>
    /// 何かが触れた時
    /// </summary>
    /// <param name="collision">触れた対象</param>
    private void OnCollisionEnter(Collision collision)
    {
        // Plays on every collision, including collisions during and after the fall.
        SoundPlay();

        //落下してる時はスルー
        if (Fall)
        {
            return;
        }
        FallStart();
    }
}
