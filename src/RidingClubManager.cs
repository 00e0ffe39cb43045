/*
 * Spawns and removes rideable horses based on the in-game clock. CharacterBeginCheck is the entry
 * point: when GameTime is strictly between 54000 and 68400 and the place is not SchoolOut, it
 * starts CharacterShow once; outside that window it calls CharacterHide. Showed prevents double
 * spawning. HorseS holds the spawned instances, which CharacterHide prunes and SearchHorse scans
 * for a free horse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using Ultimate4ADV;

public class RidingClubManager : MonoBehaviour
{
    public static RidingClubManager Instance;
    [SerializeField] private GameObject Horse;
    [SerializeField] private Transform[] Point_Horse;
    [SerializeField] private bool Showed;
    private string HorseFilePath = "Animal/Blitz";
    private List<GameObject> HorseS = new List<GameObject>();
    [SerializeField] private int MaxHorse = 3;

    void Awake()
    {
        Instance = this;
    }

    public void CharacterBeginCheck()
    {
        // Inside the window while at SchoolOut nothing happens, so horses already shown stay.
        if (SystemManager.Instance.GameTime > 54000 && SystemManager.Instance.GameTime < 68400)
        {
            if (SystemManager.Instance.m_CharaPlace != SystemManager.PlaceID.SchoolOut && Showed == false)
            {
                StartCoroutine(CharacterShow());
            }
        }
        else
        {

            if (Showed)
            {
                CharacterHide();
            }
        }
    }

    public IEnumerator CharacterShow()
    {
        // Showed is set before the first yield, so checks that run during the one-second spawn
        // gaps do not start a second coroutine.
        Showed = true;

        Horse = Resources.Load<GameObject>(HorseFilePath);
        // Point_Horse must hold at least MaxHorse transforms, each spawn being parented to the one
        // at the same index.
        for (int num = 0; num < MaxHorse; num++)
        {
            Debug.Log("Horse Make" + num);
            HorseS.Add(Instantiate<GameObject>(Horse, Point_Horse[num]));
            HorseS[HorseS.Count - 1].SetActive(true);
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void CharacterHide()
    {
        // Horses currently being ridden are kept, so Showed stays true until a later call finds
        // every horse free and removes it.
        for (int i = 0; i < HorseS.Count; i++)
        {
            if (!HorseS[i].GetComponent<RideableObject>().isRiding)
            {
                if (HorseS[i] != null)
                {
                    HorseS[i].SetActive(false);
                    Destroy(HorseS[i]);
                }
                HorseS.RemoveAt(i);
                // Stepping back after RemoveAt keeps the next element from being skipped.
                i--;
            }
        }
        if (HorseS.Count == 0)
        {
            Showed = false;
            if (Horse != null)
            {
                Horse = null;
            }
        }
    }

    /// <summary>
    /// Returns the RideableObject of the first horse not being ridden, or null when the list is
    /// empty or every horse is ridden.
    /// </summary>
    public RideableObject SearchHorse()
    {
        if (HorseS != null && HorseS.Count > 0)
        {
            for (int i = 0; i < HorseS.Count; i++)
            {
                if (!HorseS[i].GetComponent<RideableObject>().isRiding)
                {
                    return HorseS[i].GetComponent<RideableObject>();
                }
            }
            return null;
        }
        return null;
    }
}
