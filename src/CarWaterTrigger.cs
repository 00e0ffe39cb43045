/*
 * Trigger-volume version of CarWaterCollider: a "Car"-tagged collider that enters deals 100000
 * damage to its parent CarHealth while health is above zero. There is no Photon ownership check.
 */
using UnityEngine;

//海トリガー
public class CarWaterTrigger : MonoBehaviour
{
    /// <summary>
    /// 何かが入った時
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car")
        {
            //  車を壊す
            CarHealth carHealth = other.GetComponentInParent<CarHealth>();
            if (carHealth != null)
            {
                if (carHealth.CurrentHealth > 0)
                {
                    // One hit this size empties any health at or below 100000.
                    carHealth.Damage(100000.0f, transform.position, Vector3.zero);
                }
            }

        }
    }
}
