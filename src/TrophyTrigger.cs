/*
 * Awards a trophy when the player's non-trigger collider enters this trigger, with extra
 * conditions per trophy ID set in the inspector. IDs other than the marathon and ballet ones award
 * nothing here.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Integrations.EVP;
using UnityEngine;

public class TrophyTrigger : MonoBehaviour
{
    [SerializeField]
    Trophy.ID m_trophy;

    void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are ignored, so only the player's solid collider counts.
        if (other.isTrigger) { } else
        {
            if (other.CompareTag("Player"))
            {
                // The marathon counts only on foot, with Fly, SegwayRide, Ride and DriveEdyVehicle
                // all inactive. Game time must be at least 30600, and the collider's object name
                // must contain "Jaji" or "Gym".
                if(m_trophy== Trophy.ID.Jugyou_Taiiku_Marathon)
                {
                    if (other.GetComponent<Fly>().IsActive == false)
                    {
                        if (other.GetComponent<SegwayRide>().IsActive == false)
                        {
                            if (other.GetComponent<Ride>().IsActive == false)
                            {
                                if (other.GetComponent<DriveEdyVehicle>().IsActive == false)
                                {
                                    if (SystemManager.Instance.GameTime >= 30600f)
                                    {
                                        if (other.gameObject.name.IndexOf("Jaji") >= 0 || other.gameObject.name.IndexOf("Gym") >= 0)
                                        {
                                            TrophyManager.Instance.MissionClear(m_trophy);
                                        }
                                    }
                                }
                            }


                        }
                    }
                }
                // The ballet skips the Fly check and needs an object name containing "Hakutyo".
                if (m_trophy == Trophy.ID.Jugyou_Taiiku_Ballet)
                {
                    if (other.GetComponent<SegwayRide>().IsActive == false)
                    {
                        if (other.GetComponent<Ride>().IsActive == false)
                        {
                            if (other.GetComponent<DriveEdyVehicle>().IsActive == false)
                            {
                                if (other.gameObject.name.IndexOf("Hakutyo") >= 0)
                                {

                                    // Entering while a generic animation runs stops it; otherwise
                                    // the trophy is reported and the DanceRotate animation starts.
                                    // Successive entries therefore alternate between starting and
                                    // stopping the dance.
                                    if (other.GetComponent<GenericAnime>().IsActive)
                                    {
                                        other.GetComponent<RigidbodyCharacterController>().TryStopGenericAnime();
                                    }
                                    else
                                    {
                                        TrophyManager.Instance.MissionClear(m_trophy);
                                        other.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("DanceRotate", "DanceRotate", false, true, false);
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }
}
