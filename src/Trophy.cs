/*
 * Describes one trophy as a serializable record with its ID and its Clear, Skip and Secret flags.
 * This lets TrophyManager set arrays of it in the inspector and save them with ES2.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using MeshCombineStudio;

[System.Serializable]
public class Trophy
{
    public Trophy.ID tID;
    /// <summary>
    /// Clear is the only field TrophyManager restores from a save, copied by array position; Skip
    /// and Secret keep their inspector values.
    /// </summary>
    public bool Clear;
    public bool Skip;
    public bool Secret;

    /// <summary>
    /// IDs are compared by value against trophy entries, and their names serve as localization keys
    /// in the clear message.
    /// </summary>
    public enum ID
    {
        None,
        Jugyou_Kateika_Ankou,
        Jugyou_Kokugo,
        Jugyou_PC,
        Jugyou_Taiiku_Marathon,
        Jugyou_Taiiku_Ballet,
        Jugyou_Taiiku_Swim,
        Event_Ga,
        Event_Gaikotu,
        Event_Yakuza,
        Yuenchi_CoffeeCup,
        Yuenchi_FreeFall,
        Yuenchi_Kanransya,
        Yuenchi_JetCoaster,
        Yuenchi_SwanBoat,
        Yuenchi_Teddy,
        Sushiya_Eat,
        Car230kmh,
        SitMySeat,
        Event_Ankou,
        CarSchoolRoof,
        GoumonSankakuMokuba,
        GoumonKousoku,
        GoumonHarituke,
        GoumonDenkiIsu,
        Event_UFO,
        Event_Zou,
        Jugyou_Eigo,
        LikeMinus500,
        LikeMinus100,
        LikePlus100,
        LikePlus200,
        LikePlus300,
        LikePlus400,
        LikePlus500,
        Event_LostPerson,
        Kill_100over,
        Event_Momogumi,
        LikeMinus1000,
        Event_TeddyShowClear,
        Event_PartyPeople,
        Event_Wedding1,
        Suiro,
        JetAoiRun,
        FindBijuuMike,
        ScrubCollect,
        SuiroGaikotu,
    }
}
