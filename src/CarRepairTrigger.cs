/*
 * A repair-station trigger. When a "Car"-tagged collider enters, its grandparent is taken as the
 * car root; at most once every 5 seconds, a car that is not at full health is healed and
 * EVP-repaired, and Price_CarRepair is deducted from the player's money. If the player cannot pay,
 * a message and a sound play and nothing is repaired.
 */
using Opsive.ThirdPersonController.Integrations.EVP;
using UnityEngine;

public class CarRepairTrigger : MonoBehaviour
{
    public int Price_CarRepair = 3000;
    private float LastTime;

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Car"))
        {
            // Assumes car colliders sit exactly two levels below the object that holds CarHealth.
            GameObject CarObj = col.gameObject.transform.parent.parent.gameObject;

            // One cooldown is shared by all cars. LastTime starts at 0, so a car entering at 3 s
            // of play is ignored.
            if (Time.time - LastTime < 5.0f)
            {
                return;
            }
            LastTime = Time.time;

            CarHealth carHealth = CarObj.GetComponent<CarHealth>();
            if (carHealth != null)
            {
                // A car at full health returns here without being charged.
                if (carHealth.CurrentHealth == carHealth.MaxHealth)
                {
                    return;
                }

                if (carHealth.DamagedEffectON && SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().Money >= Price_CarRepair)
                {
                    // Healing is part of the paid repair: a player who cannot pay gets no health back.
                    carHealth.Heal(carHealth.MaxHealth);
                }
            }

            // Only cars with VehicleDamage are charged; a car that has CarHealth but no
            // VehicleDamage is healed above without any payment.
            if (CarObj.GetComponent<EVP.VehicleDamage>() != null)
            {
                //自分の持ち金少ないときに修理台で修理したら、メッセージ出ること
                if (SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().Money < Price_CarRepair)
                {
                    SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("You dont have enough money"));
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("buis");
                    return;
                }
                CarObj.GetComponent<EVP.VehicleDamage>().Repair();
                SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("Car Repaired!") + "\n-￥" + Price_CarRepair);
                // A negative amount deducts the price.
                SystemManager.Instance.MoneyAddPay(-Price_CarRepair, true);
            }
        }
    }
}
