/*
 * Singleton that maps a character ID and room to a chair. IDs come in blocks of 16 (1–16, 17–32,
 * up to 81–96). GetID reduces an ID to its 0–15 seat within its block for the per-room arrays.
 * Classroom chairs instead use GetIDClassroomChair, which spreads the blocks 20 apart.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class ChairManager : MonoBehaviour
{
    public SitObject[] ClassroomChair;
    public SitObject[] OngakuChair;
    public SitObject[] RikaChair;
    public SitObject[] KateikaChair;
    public SitObject[] TosyoChair;
    public SitObject[] BijutsuChair;
    public SitObject[] PCChair;
    public SitObject[] SeitokaiChair;

    public static ChairManager Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// For example, ID 20 in Ongaku gives GetID 3 and OngakuChair[3], while ID 20 in Classroom
    /// gives ClassroomChair[24]. Rooms with no branch here return null, and SeitokaiChair is never
    /// read.
    /// </summary>
    public SitObject IDCheck(int IDnum, CharacterAI.Room room)
    {
        int num = GetID(IDnum);

        if (room == CharacterAI.Room.Ongaku)
        {
            //音楽室ID
            return OngakuChair[num];
        }
        if (room == CharacterAI.Room.Bijutsu)
        {
            //美術室ID
            return BijutsuChair[num];
        }
        if (room == CharacterAI.Room.Rika)
        {
            //理科室ID
            return RikaChair[num];
        }
        if (room == CharacterAI.Room.Kateika)
        {
            //家庭科室ID
            return KateikaChair[num];
        }
        if (room == CharacterAI.Room.Tosyo)
        {
            //図書室ID
            return TosyoChair[num];
        }
        if (room == CharacterAI.Room.PC)
        {
            //PC
            return PCChair[num];
        }
        if (room == CharacterAI.Room.Classroom)
        {
            //教室は計算を調整したものを渡す
            return ClassroomChair[GetIDClassroomChair(IDnum)];
        }
        return null;
    }

    public int GetIDClassroomChair(int IDnum)
    {
        // IDs 1–16 are unchanged and each later block gets 4 more than the previous one, so blocks
        // start at 1, 21, 41, 61, 81 and 101. Index 0 and indexes 17–20, 37–40 and so on are never
        // produced, and ID 96 needs ClassroomChair[116].
        if (IDnum >= 17 && IDnum < 33)
        {
            IDnum += 4;
        }
        else if (IDnum >= 33 && IDnum < 49)
        {
            IDnum += 8;
        }
        else if (IDnum >= 49 && IDnum < 65)
        {
            IDnum += 12;
        }
        else if (IDnum >= 65 && IDnum < 81)
        {
            IDnum += 16;
        }
        else if (IDnum >= 81 && IDnum < 97)
        {
            IDnum += 20;
        }

        return IDnum;
    }

    public int GetID(int IDnum)
    {
        //ずれを0〜15に調整する
        //１〜１６・・・0〜15  １７〜３２・・・0〜15  ３３〜４８・・・0〜15  ４９〜６４・・・0〜15  ６５〜８０・・・0〜15  ８１〜９６・・・0〜15  
        if (IDnum >= 1 && IDnum < 17)
        {
            IDnum--;
        }
        else if (IDnum >= 17 && IDnum < 33)
        {
            IDnum -= 17;
        }
        else if (IDnum >= 33 && IDnum < 49)
        {
            IDnum -= 33;
        }
        else if (IDnum >= 49 && IDnum < 65)
        {
            IDnum -= 49;
        }
        else if (IDnum >= 65 && IDnum < 81)
        {
            IDnum -= 65;
        }
        else if (IDnum >= 81 && IDnum < 97)
        {
            IDnum -= 81;
        }


        return IDnum;
    }
}
