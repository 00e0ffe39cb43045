/*
 * Activates a money object the first time something enters the trigger and records the matching
 * trophy mission as cleared. With CarOnly set, only colliders tagged "Car" count, and only while
 * drive mode is on.
 */
using UnityEngine;

public class MoneyActiveTrigger : MonoBehaviour
{
    [SerializeField]
    GameObject MoneyObj;
    [SerializeField]
    int MoneyNum;
    [SerializeField]
    bool CarOnly;
    [SerializeField]
    bool GotFlag;



    private void OnTriggerEnter(Collider other)
    {
        if (!GotFlag)
        {
            if (CarOnly)
            {
                // Any tag other than "Car" returns here.
                if (other.tag == "Player" || other.tag == "Character 1" || other.tag == "Enemy" || other.tag != "Car") return;
                if (!SystemManager.Instance.DriveModeNow) return;
            }
            // GotFlag is serialized, so a scene that starts it as true never fires this trigger.
            GotFlag = true;
            MoneyObj.SetActive(true);
            TrophyManager.Instance.MissionClear(Trophy.ID.CarSchoolRoof);
        }
    }
}
