/*
 * Awards the trophy set in m_trophy when a non-trigger collider tagged Player enters. The Fly,
 * SegwayRide, Ride and DriveEdyVehicle abilities on that object must all be inactive, and the
 * object's own name must contain a substring chosen by the trophy ID. Only three IDs are handled;
 * any other ID never awards.
 */
using UnityEngine;

public class TaiikuRunTrophyTrigger : MonoBehaviour
{
    [SerializeField]
    Trophy.ID m_trophy;

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are skipped, so only the player's solid collider counts.
        if (other.isTrigger == false && other.CompareTag("Player"))
        {
            // The player object must carry all four ability components, since each GetComponent
            // result is read without a null check.
            if (m_trophy == Trophy.ID.Jugyou_Taiiku_Marathon)
            {
                //乗り物に乗っている時は、トロフィーは発動しない
                if (other.GetComponent<Opsive.ThirdPersonController.Abilities.Fly>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.SegwayRide>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.Ride>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Integrations.EVP.DriveEdyVehicle>().IsActive == false)
                {
                    // IndexOf is case-sensitive and matches anywhere in the name; a name
                    // containing "Gym" passes just as one containing "Jaji".
                    if (other.gameObject.name.IndexOf("Jaji") >= 0|| other.gameObject.name.IndexOf("Gym") >= 0)
                    {
                        TrophyManager.Instance.MissionClear(m_trophy);
                    }
                }
            }
            if (m_trophy == Trophy.ID.Jugyou_Taiiku_Ballet)
            {
                //乗り物に乗っている時は、トロフィーは発動しない
                if (other.GetComponent<Opsive.ThirdPersonController.Abilities.Fly>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.SegwayRide>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.Ride>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Integrations.EVP.DriveEdyVehicle>().IsActive == false)
                {
                    if (other.gameObject.name.IndexOf("Hakutyo") >= 0)
                    {
                        TrophyManager.Instance.MissionClear(m_trophy);
                    }
                }
            }
            if (m_trophy == Trophy.ID.Jugyou_Taiiku_Swim)
            {
                //乗り物に乗っている時は、トロフィーは発動しない
                if (other.GetComponent<Opsive.ThirdPersonController.Abilities.Fly>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.SegwayRide>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Abilities.Ride>().IsActive == false &&
                    other.GetComponent<Opsive.ThirdPersonController.Integrations.EVP.DriveEdyVehicle>().IsActive == false)
                {
                    // Both capitalisations are tested because IndexOf is case-sensitive; for
                    // example a name containing only "swim" matches just the second test.
                    if (other.gameObject.name.IndexOf("Swim") >= 0 || other.gameObject.name.IndexOf("swim") >= 0)
                    {
                        TrophyManager.Instance.MissionClear(m_trophy);
                    }
                }
            }
        }
    }
}
