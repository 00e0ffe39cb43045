/*
 * Water collider that wrecks cars on contact: a collision with a "Car"-tagged collider deals
 * 100000 damage to the CarHealth above it while health is still above zero. When online, cars
 * whose PhotonView belongs to another client are left alone.
 */
using UnityEngine;
using Photon.Pun;

//海トリガー
public class CarWaterCollider : MonoBehaviour
{
    /// <summary>
    /// 何かが触れた時
    /// </summary>
    /// <param name="collision">触れた対象</param>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Car")
        {
            if (collision.collider.GetComponent<PhotonView>() && DestroyManager.Instance.isOnLine && (!collision.collider.GetComponent<PhotonView>().IsMine))
            {
                // 線上で自分が管理を持っていない場合、処理を行わない
                return;
            }

            //  車を壊す
            CarHealth carHealth = collision.collider.GetComponentInParent<CarHealth>();
            if (carHealth != null)
            {
                // Skipping cars already at zero keeps repeated contact from re-damaging a wreck.
                if (carHealth.CurrentHealth > 0)
                {
                    // Goes through CarHealth.Damage, so a car that IsRendered reports as not
                    // rendered is not wrecked by this contact.
                    carHealth.Damage(100000.0f, transform.position, Vector3.zero);
                }
            }

        }

    }
}
