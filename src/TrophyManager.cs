/*
 * Tracks trophy progress for the current save slot in an array set in the inspector. The first
 * time a trophy is reported, MissionClear shows a message, plays a sound, grants a stat or money
 * reward, and saves both the trophy array and the character status. SitAreaCheckAll works out
 * which seated trophies apply from the player's position, the seat's name and nearby teachers, and
 * reports each one through MissionClear. Save and Load store the array under a key suffixed with
 * the slot.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

public class TrophyManager : MonoBehaviour
{
    public enum AreaName
    {
        None,
        cup,
        kanran,
        swan,
        freefall,
        jetcoaster,
        teddy,
    }

    public static TrophyManager Instance;

    [SerializeField]
    public Trophy[] trophys;

    public bool ScrubCollectRunning;



    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Every entry with a matching ID is handled, and entries already cleared are skipped. Repeat
    /// reports therefore do nothing, and the reward is given once per entry.
    /// </summary>
    public void MissionClear(Trophy.ID tid)
    {
        for (int i = 0; i < trophys.GetLength(0); i++)
        {
            if (trophys[i].tID == tid)
            {
                if (trophys[i].Clear == false)
                {
                    // The text joins the localized "Trophy " key, the localized ID name, " ] " and
                    // the localized "Complete!" key.
                    CanvasTrophyMessageManager.Instance.Show(  Localize.Instance.FindKey("Trophy ") + Localize.Instance.FindKey(trophys[i].tID.ToString()) + " ] " + Localize.Instance.FindKey("Complete!"),3f);
                    SoundManager.Instance.PlaySe("bukimiC");
                    // Clear is set before TrophyReward and Save, so the saved array already holds
                    // it. The status is saved last so that it includes the reward.
                    trophys[i].Clear = true;
                    TrophyReward(tid);
                    Save();
                    SaveGameManager.Instance.SaveStatus(SystemManager.Instance.m_CharacterStatus);
                }
            }
        }
    }
    /// <summary>
    /// Returns the Clear flag of the first entry with this ID, or false when no entry has it.
    /// </summary>
    public bool MissionCheck(Trophy.ID tid)
    {
        for (int i = 0; i < trophys.GetLength(0); i++)
        {
            if (trophys[i].tID == tid)
            {
                return trophys[i].Clear ;
            }
        }
        return false;
    }

    /// <summary>
    /// Rewards are fixed. Class trophies add 1 intelligence and PE trophies add 5 leg strength.
    /// Event_Ga and Event_LostPerson pay 2000 and 3000 money. Yakuza, Zou and Gaikotu add 3, 3 and
    /// 2 arm strength. Other IDs give nothing.
    /// </summary>
    public void TrophyReward(Trophy.ID tID)
    {
        if (tID == Trophy.ID.Jugyou_Eigo) SystemManager.Instance.m_CharacterStatus.AddIntelligence(1, true);
        if (tID == Trophy.ID.Jugyou_Kokugo) SystemManager.Instance.m_CharacterStatus.AddIntelligence(1, true);
        if (tID == Trophy.ID.Jugyou_PC) SystemManager.Instance.m_CharacterStatus.AddIntelligence(1, true);
        if (tID == Trophy.ID.Jugyou_Kateika_Ankou) SystemManager.Instance.m_CharacterStatus.AddIntelligence(1, true);

        if (tID == Trophy.ID.Jugyou_Taiiku_Ballet) SystemManager.Instance.m_CharacterStatus.AddLegStrength(5, true);
        if (tID == Trophy.ID.Jugyou_Taiiku_Marathon) SystemManager.Instance.m_CharacterStatus.AddLegStrength(5, true);
        if (tID == Trophy.ID.Jugyou_Taiiku_Swim) SystemManager.Instance.m_CharacterStatus.AddLegStrength(5, true);

        if (tID == Trophy.ID.Event_Ga) SystemManager.Instance.MoneyAddPay(2000, true);
        if (tID == Trophy.ID.Event_LostPerson) SystemManager.Instance.MoneyAddPay(3000, true);

        if (tID == Trophy.ID.Event_Yakuza) SystemManager.Instance.m_CharacterStatus.AddArmStrength(3, true);
        if (tID == Trophy.ID.Event_Gaikotu) SystemManager.Instance.m_CharacterStatus.AddArmStrength(2, true);
        if (tID == Trophy.ID.Event_Zou) SystemManager.Instance.m_CharacterStatus.AddArmStrength(3, true);
    }

    public void SitAreaCheckAll(SitObject obj=null)
    {
        // With no seat given, the checks run only while the character is sitting; passing a seat
        // skips that test.
        if (obj == null)
        {
            if (SystemManager.Instance.isCharacterSitting == false)
            {
                return;
            }
        }

        if (SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn)
        {
            // A teacher counts when within 2 units of the player's height, being rendered, and
            // running an AI title that contains "Teach".
            if (Mathf.Abs(StudentManager.Instance.Teacher_Kokugo.transform.position.y - SystemManager.Instance.My) < 2f)
            {
                if (StudentManager.Instance.Teacher_Kokugo.GetComponent<CharacterStatus>().m_IsRendered._isRendered)
                {
                    if (StudentManager.Instance.Teacher_Kokugo.GetComponent<CharacterAI>().AItitle.IndexOf("Teach") >= 0)
                    {
                        MissionClear(Trophy.ID.Jugyou_Kokugo);
                    }
                }
            }

            if (SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn)
            {
                if (Mathf.Abs(StudentManager.Instance.Teacher_Eigo.transform.position.y - SystemManager.Instance.My) < 2f)
                {
                    if (StudentManager.Instance.Teacher_Eigo.GetComponent<CharacterStatus>().m_IsRendered._isRendered)
                    {
                        if (StudentManager.Instance.Teacher_Eigo.GetComponent<CharacterAI>().AItitle.IndexOf("Teach") >= 0)
                        {
                            MissionClear(Trophy.ID.Jugyou_Eigo);
                        }
                    }
                }
            }

            if (SystemManager.Instance.m_CharaPlace == SystemManager.PlaceID.SchoolIn )
            {
                // The player must be inside the box x 19.6 to 35.23, y 4 to 7.174, z 88 to 97.73.
                // The teacher then counts when teaching and either rendered or within 40 units at
                // a height between 3 and 6.
                if (     SystemManager.Instance.Mx > 19.6f && SystemManager.Instance.My > 4 && SystemManager.Instance.Mz > 88 
                      && SystemManager.Instance.Mx < 35.23f && SystemManager.Instance.My < 7.174f && SystemManager.Instance.Mz < 97.73)
                {
                    if (StudentManager.Instance.Teacher_Kateika.GetComponent<CharacterAI>().AItitle.IndexOf("Teach") >= 0)
                    {
                        if (StudentManager.Instance.Teacher_Kateika.GetComponent<CharacterStatus>().m_IsRendered._isRendered
                            || (SystemManager.Instance.GetDistancePlayer(StudentManager.Instance.Teacher_Kateika.transform.position) <= 40
                                && StudentManager.Instance.Teacher_Kateika.transform.position.y > 3f && StudentManager.Instance.Teacher_Kateika.transform.position.y < 6f))
                        {
                            MissionClear(Trophy.ID.Jugyou_Kateika_Ankou);
                        }
                    }
                }
            }
        }


        // Amusement-park boxes test only x and z and ignore the place ID. For example, a player at
        // x -110, z -150 is inside the coffee-cup box (x -120 to -102, z -161 to -145).
        if(    SystemManager.Instance.Mx > -120  && SystemManager.Instance.Mz >  -161 
            && SystemManager.Instance.Mx < -102  && SystemManager.Instance.Mz < -145 )
        {
            MissionClear(Trophy.ID.Yuenchi_CoffeeCup);
        }

        if (    SystemManager.Instance.Mx > -148 && SystemManager.Instance.Mz > -152 
             && SystemManager.Instance.Mx < -137 && SystemManager.Instance.Mz < -85 )
        {
            MissionClear(Trophy.ID.Yuenchi_Kanransya);
        }
        if (SystemManager.Instance.Mx > -227 && SystemManager.Instance.Mz > -141
             && SystemManager.Instance.Mx < -179 && SystemManager.Instance.Mz < -85)
        {
            MissionClear(Trophy.ID.Yuenchi_SwanBoat);
        }
        if (SystemManager.Instance.Mx > -240 && SystemManager.Instance.Mz > -191
          && SystemManager.Instance.Mx < -108 && SystemManager.Instance.Mz < -179)
        {
            MissionClear(Trophy.ID.Yuenchi_FreeFall);
        }
        // The coaster is detected by the Sit ability's current seat object having "coaster" in its
        // name, not by position.
        if(SystemManager.Instance.m_Character.GetComponent<Sit>().m_SitObject.name.IndexOf("coaster")>=0)
        {
            MissionClear(Trophy.ID.Yuenchi_JetCoaster);
        }
        if (SystemManager.Instance.Mx > -120 && SystemManager.Instance.Mz > -88
          && SystemManager.Instance.Mx < -87 && SystemManager.Instance.Mz < -46)
        {
            MissionClear(Trophy.ID.Yuenchi_Teddy);
        }

        if (obj != null)
        {
            // Torture seats must match these object names exactly.
            if (obj.name == "GoumonDenkiIsu") MissionClear(Trophy.ID.GoumonDenkiIsu);
            if (obj.name == "GoumonHarituke") MissionClear(Trophy.ID.GoumonHarituke);
            if (obj.name == "GoumonKousoku") MissionClear(Trophy.ID.GoumonKousoku);
            if (obj.name == "GoumonSankakuMokuba") MissionClear(Trophy.ID.GoumonSankakuMokuba);
        }
    }

    public void Save()
    {
        // The whole array is saved, and the slot suffix keeps each save slot's trophies under its
        // own key.
        ES2.Save(trophys, "trophys" + SaveGameManager.Instance.SlotStr());
    }
    public void Load()
    {
        string SaveStr= "trophys" + SaveGameManager.Instance.SlotStr();

        Trophy[] trp = null;
        // A missing key leaves the current flags as they are.
        if(ES2.Exists(SaveStr))       trp = ES2.LoadArray<Trophy>(SaveStr);       
        if(trp!=null)                 ClearCopy(trp);
        // After loading, the Car230kmh result is mirrored into a SystemManager flag.
        if (MissionCheck(Trophy.ID.Car230kmh)) SystemManager.Instance.TrophyCar230Clear = true;
    }
    public void ClearCopy(Trophy[] trp)
    {
        int max = trophys.GetLength(0);
        for (int i = 0; i < max; i++)
        {
            // Entries are matched by position, not by ID, and a shorter saved array stops the copy
            // early. With 40 saved entries and 46 current ones, entries 0 to 39 take the saved
            // flags and the last 6 keep theirs.
            if (i >= trp.GetLength(0)) break;//古いデータのため、実配列数オーバーしてるなら中断

            trophys[i].Clear = trp[i].Clear;
        }
    }
    /// <summary>
    /// The Conditional attributes drop every call to this method unless UNITY_EDITOR or
    /// DEVELOPMENT_BUILD is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    private void DebugLog(object message)
    {
        Debug.Log(message);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    private void DebugLogError(object message)
    {
        Debug.LogError(message);
    }

}
