/*
 * Positions a networked hair object on a character's head. When a Photon-instantiated instance
 * wakes during online play, Awake saves the object's spawned name and looks it up in a
 * name-to-number table to get a hair number. It then renames the object from the owner's nickname,
 * the character type and the DestroyManager player index, and for a "Yes" spawn asks the matching
 * face object to initialise. HairPosSet later reads the hair number and the character number and
 * overwrites the local position, rotation and scale with fixed per-hair values. Awake must run
 * before HairPosSet; otherwise the hair number stays 0 and the character number keeps its default.
 */
using Photon.Pun;
using UnityEngine;
using Photon.Pun.Demo.Asteroids;
using System.Collections.Generic;

/// <summary>
/// Derives from MonoBehaviourPunCallbacks to get photonView and implements IPunObservable, though
/// its serialize callback moves no data.
/// </summary>
public class HairPositionController : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Selects the boy (0) or girl (1) branch in HairPosSet and indexes FaceNum there. It starts at
    /// 1 and is replaced by m_Type only during online setup in Awake, so instances that skip that
    /// setup keep the girl branches.
    /// </summary>
    public int CharaNum = (int)SexType.girl; //キャラクター番号

    /// <summary>
    /// Keys are the spawned object names, including the "(Clone)" suffix Unity adds to instantiated
    /// objects. Several names may share a number, but every key must be unique, because
    /// Dictionary.Add throws on a duplicate key and would abort Awake.
    /// </summary>
    private Dictionary<string, int> hairDic = new Dictionary<string, int>();

    /// <summary>
    /// Has six slots, but HairPosSet writes only slots 0 to 2; the other slots keep the int default
    /// of 0.
    /// </summary>
    private int[] FaceNum = new int[6];

    public Vector3 facePosition;
    public Quaternion faceRotation;
    public Vector3 faceScale;

    /// <summary>
    /// The integer values line up with the CharaNum branches in HairPosSet. The ToString text
    /// ("boy" or "girl") becomes part of the object names built in Awake.
    /// </summary>
    public enum SexType
    {
        boy = 0,
        girl = 1,
    }

    /// <summary>
    /// Copied into CharaNum and written into the renamed object names; set on the component, not
    /// computed here.
    /// </summary>
    public SexType m_Type;
    /// <summary>
    /// Holds the name the object had when spawned. It is captured before Awake renames the object
    /// and is used only for the hairDic lookup.
    /// </summary>
    public string SetHairName;
    /// <summary>
    /// Selects the placement block in HairPosSet. It stays 0 for names missing from hairDic, so
    /// unknown hair gets the hnum 0 placement.
    /// </summary>
    private int hnum = 0; //ヘアー番号

    /// <summary>
    /// Runs once when Unity creates the instance. All setup is skipped when the view has no owner
    /// or DestroyManager reports offline play; hnum then stays 0, CharaNum stays 1 and the spawned
    /// name is kept.
    /// </summary>
    void Awake()
    {
        // The owner's nickname is needed for every name built below.
        if (photonView.Owner != null) //オンラインの時だけ
        {
            if (DestroyManager.Instance.isOnLine)
            {
                //ここは毎回する
                CharaNum = (int)m_Type;
                // Must be read before the renaming further down, because afterwards the name no
                // longer matches any hairDic key.
                SetHairName = name;
                // The girl hair names map to the distinct numbers 0 to 17, and each number has its
                // own block in HairPosSet.
                hairDic.Add("Girl_HairPonyB(Clone)", 0);
                hairDic.Add("Girl_Hair_Fumitsu(Clone)", 1);
                hairDic.Add("Girl_Hair_SatomiTwin(Clone)", 2);
                hairDic.Add("Girl_Hair_SemiLongYokoMusubiS(Clone)", 3);
                hairDic.Add("Girl_Hair_SemiWaveLight(Clone)", 4);
                hairDic.Add("Girl_Hair_ShortMaegamiPattun(Clone)", 5);
                hairDic.Add("Girl_HairTwin 1(Clone)", 6);
                hairDic.Add("Girl_HairLong1(Clone)", 7);
                hairDic.Add("Girl_HairSemilTamaki(Clone)", 8);
                hairDic.Add("Girl_HairSemiLongMaePattun(Clone)", 9);//0-9
                hairDic.Add("Girl_Hair_Long2 (1)(Clone)", 10);
                hairDic.Add("Girl_Hair_LongTwin1(Clone)", 11);
                hairDic.Add("Girl_Hair_BobTails(Clone)", 12);
                hairDic.Add("Girl_Hair_Long3(Clone)", 13);
                hairDic.Add("Girl_Hair_LongTwin2(Clone)", 14);
                hairDic.Add("AiHair(Clone)", 15);
                hairDic.Add("RikoHair(Clone)", 16);
                hairDic.Add("CandyRockStar(Clone)", 17);

                // Every boy hair name maps to 0, so all of them share the hnum 0 block, whose
                // CharaNum 0 branch holds the boy placement.
                hairDic.Add("hairMain(Clone)", 0);
                hairDic.Add("hairTaichi(Clone)", 0);
                hairDic.Add("Hair_Rizento(Clone)", 0);
                hairDic.Add("Hair_otoko_SarasaraB(Clone)", 0);
                hairDic.Add("Hair_otoko_SarasaraC(Clone)", 0);
                hairDic.Add("Hair_otoko_SarasaraD(Clone)", 0);
                hairDic.Add("Hair_otoko_SarasaraE(Clone)", 0);
                hairDic.Add("Hair_otoko_Tanpatu(Clone)", 0);
                hairDic.Add("Hair_otoko_TanpatuB_S(Clone)", 0);

                if (hairDic.ContainsKey(SetHairName))  //名前の中にkeyがあったら、
                {
                    // The ContainsKey guard means this lookup always succeeds. A miss would also
                    // leave hnum at 0, since TryGetValue writes the default int to its out
                    // argument on failure.
                    hairDic.TryGetValue(SetHairName, out hnum);
                }

                // The first element of the spawn data chooses the naming scheme. Any value other
                // than "No" or "Yes" leaves the name as spawned.
                if (photonView.InstantiationData != null)
                {
                    if (photonView.InstantiationData[0].ToString() == "No")
                    {
                        // Example: owner nickname "P1", m_Type girl and PlayerIndex 2 give
                        // "P1_girl_hair_No_2". The index is read from the local DestroyManager,
                        // not taken from the owner.
                        name = photonView.Owner.NickName + "_" + m_Type.ToString() + "_hair_No_" + DestroyManager.Instance.PlayerIndex;
                    }
                    else if (photonView.InstantiationData[0].ToString() == "Yes")
                    {
                        // Same pattern without the "No" part; with the same inputs this gives
                        // "P1_girl_hair_2".
                        name = photonView.Owner.NickName + "_" + m_Type.ToString() + "_hair_" + DestroyManager.Instance.PlayerIndex;
                        // Builds the face name from the same nickname, type and index with
                        // "_face_No_" in the middle. GameObject.Find returns null when no active
                        // object has that name, so the face is initialised only if it already
                        // exists.
                        GameObject FaceObj = GameObject.Find(photonView.Owner.NickName + "_" + m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex);
                        if (FaceObj)
                        {
                            // The found object is expected to carry a FacePositionController.
                            // InitFace runs after this hair object has been renamed.
                            FaceObj.GetComponent<FacePositionController>().InitFace();
                        }
                    }
                }
                else
                {
                    // Reached when the object was spawned without instantiation data; the object
                    // then keeps its spawned name.
                    Debug.LogError("HairPositionController InstantiationData is Null");
                }
            }
        }
    }

    /*顔ポジション*/
    public void HairPosSet()
    {
        // Places the hair relative to its parent using hnum and CharaNum, which Awake sets.
        // FaceNum slots 0 to 2 are set to 10 first, so FaceNum[CharaNum] is 10 for both character
        // numbers and the nested comparisons with 1 and 2 below do not match. The outer values of
        // each block are therefore the ones applied.
        FaceNum[0] = 10; //全ヘアーIndex 10(毎回id読み込むのめんどくさいから）
        FaceNum[1] = 10; //まずは女の子全部したので
        FaceNum[2] = 10;
        //以下アジャスト
        //基本FreeのIndex
        gameObject.transform.localPosition = Vector3.zero;
        // Position, rotation and scale are reset first, so a block that sets only some of them, or
        // none, leaves the rest at identity. For example, hnum 6 with CharaNum 1 ends at zero
        // position and unit scale.
        gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        // These are separate ifs, but hnum holds a single value, so at most one block runs; an
        // hnum outside 0 to 17 keeps the reset transform.
        if (hnum == 0)
        {
            // Every boy hair lands here, since all boy names map to hnum 0.
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.001f, 0f);
                // This scale equals the reset value, so the only change from the reset is the
                // 0.001 drop on Y.
                gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.005f, -0.001f);
                    gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.005f, 0f);
                }
            }

            if (CharaNum == 1)
            {
                // Girl default hair: raised 0.0538 on Y with small X and Z offsets, and scaled
                // down uniformly to 0.95.
                gameObject.transform.localPosition = new Vector3(-0.003f, 0.0538f, -0.0041f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(-0.003f, 0.0783f, -0.0351f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 1)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.006f, 0f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.007f, 0f);
                    gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                }
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.027f, 0.0121f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                // Scale 0.92 is applied on all three axes, slightly below the hnum 0 girl scale.
                gameObject.transform.localScale = new Vector3(0.92f, 0.92f, 0.92f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.0418f, -0.0243f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 2)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.017f, 0f);
                gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.017f, 0f);
                    gameObject.transform.localScale = new Vector3(1f, 0.9f, 1f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.022f, 0f);
                }
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.021f, 0.029f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                // Only X is widened, to 1.05, while Y and Z stay at 1.
                gameObject.transform.localScale = new Vector3(1.05f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.041f, 0.0011f);
                    gameObject.transform.localScale = new Vector3(1.1f, 1.02f, 1.05f);
                }
            }
        }
        if (hnum == 3)
        {
            if (CharaNum == 0)
            {
                // For CharaNum 0, hair numbers 3 to 8 are turned 180 degrees about Y and shrunk to
                // roughly a third of their size; hnum 3 does the same for CharaNum 1.
                gameObject.transform.localPosition = new Vector3(0.0031f, -0.0307f, 0.0148f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.35f, 0.37f, 0.37f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0.005f, -0.04f, 0.0148f);
                    gameObject.transform.localScale = new Vector3(0.39f, 0.4f, 0.41f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0.0031f, -0.0302f, 0.0148f);
                }
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(-0.011f, 0.005f, 0f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.36f, 0.37f, 0.37f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(-0.011f, 0.024f, -0.021f);
                    gameObject.transform.localScale = new Vector3(0.37f, 0.37f, 0.37f);
                }
            }
        }
        if (hnum == 4)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.0607f, 0.018f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.35f, 0.39f, 0.39f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.0657f, 0.0316f);
                    gameObject.transform.localScale = new Vector3(0.37f, 0.42f, 0.45f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.051f, 0.018f);
                }
            }

            if (CharaNum == 1)
            {
                // Unlike hnum 3, the girl branch here keeps zero rotation and a scale near 0.93.
                gameObject.transform.localPosition = new Vector3(0f, -0.009f, 0.0096f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(0.93f, 0.94f, 0.92f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.01f, -0.01f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 5)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.034f, 0.0309f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.36f, 0.35f, 0.35f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.058f, 0.043f);
                    gameObject.transform.localScale = new Vector3(0.38f, 0.41f, 0.42f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.034f, 0.031f);
                    gameObject.transform.localScale = new Vector3(0.36f, 0.37f, 0.355f);
                }
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.0905f, 0f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                // Only the position changes from the reset; the rotation and scale written here
                // equal the reset values.
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.115f, -0.01f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 6)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.0771f, 0.037f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.34f, 0.36f, 0.37f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0.0018f, -0.106f, 0.0559f);
                    gameObject.transform.localScale = new Vector3(0.36f, 0.4f, 0.45f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.0766f, 0.037f);
                }
            }

            // This branch has only the nested check, so with FaceNum[1] at 10 it keeps the reset
            // transform.
            if (CharaNum == 1)
            {
                /*------無し------*/
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.022f, -0.022f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 7)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.011f, 0.0333f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.36f, 0.39f, 0.36f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.0398f, 0.0502f);
                    gameObject.transform.localScale = new Vector3(0.4f, 0.45f, 0.48f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.006f, 0.0333f);
                }
            }

            if (CharaNum == 1)
            {
                // Uses a much larger downward offset, 1.593 on Y, than most blocks; hair numbers
                // 15 to 17 also sit around 1.3 lower for CharaNum 1.
                gameObject.transform.localPosition = new Vector3(0f, -1.593f, 0f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(0.94f, 0.94f, 0.94f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -1.676f, -0.021f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 8)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.025f, 0.018f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                gameObject.transform.localScale = new Vector3(0.38f, 0.39f, 0.39f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.042f, 0.0262f);
                    gameObject.transform.localScale = new Vector3(0.4f, 0.43f, 0.49f);
                }
                if (FaceNum[CharaNum] == 2)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.02f, 0.0151f);
                    gameObject.transform.localScale = new Vector3(0.38f, 0.39f, 0.39f);
                }
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.012f, 0f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.0032f, -0.01f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 9)
        {
            if (CharaNum == 0)
            {
                // From hnum 9 upward, CharaNum 0 only moves the hair 0.016 down and keeps the
                // rotation and unit scale from the reset.
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.1f, 0f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.0729f, -0.01f);
                    gameObject.transform.localScale = new Vector3(1.1f, 1f, 1.1f);
                } 
            }
        }

        if (hnum == 10)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.023f, 0.004f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                // Z is scaled to 0.95 while X and Y stay at 1.
                gameObject.transform.localScale = new Vector3(1f, 1f, 0.95f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.0064f, -0.0381f);
                    gameObject.transform.localScale = new Vector3(1.02f, 1f, 1f);
                }
            }
        }
        if (hnum == 11)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.007f, -0.005f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0f, -0.037f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 12)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.028f, -0.01f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                // Scale differs per axis: 0.93 on X, 1.01 on Y and 0.9 on Z.
                gameObject.transform.localScale = new Vector3(0.93f, 1.01f, 0.9f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.058f, -0.0384f);
                    gameObject.transform.localScale = new Vector3(1f, 1.01f, 1f);
                }
            }
        }
        if (hnum == 13)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.021f, -0.001f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(0.9f, 1f, 0.9f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -0.005f, -0.01f);
                    gameObject.transform.localScale = new Vector3(0.9f, 1f, 0.9f);
                }
            }
        }
        if (hnum == 14)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                gameObject.transform.localPosition = new Vector3(0f, 0.003f, 0.057f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, 0.03f, 0.0241f);
                    gameObject.transform.localScale = new Vector3(1.02f, 1.01f, 1.05f);
                }
            }
        }
        if (hnum == 15)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                // Moved 1.323 down and 0.07 forward on Z; rotation and scale match the reset.
                gameObject.transform.localPosition = new Vector3(0f, -1.323f, 0.07f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -1.295f, 0.04f);
                    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (hnum == 16)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                // Close to hnum 15, but 0.003 higher and 0.026 less far forward on Z.
                gameObject.transform.localPosition = new Vector3(0f, -1.32f, 0.044f);
                gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -1.292f, 0.038f);
                    gameObject.transform.localScale = new Vector3(1.1f, 1f, 1f);
                }
            }
        }
        if (hnum == 17)
        {
            if (CharaNum == 0)
            {
                gameObject.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }

            if (CharaNum == 1)
            {
                // No rotation is set, so the identity rotation from the reset remains.
                gameObject.transform.localPosition = new Vector3(0f, -1.28f, 0.04f);
                gameObject.transform.localScale = new Vector3(0.95f, 1f, 0.97f);
                if (FaceNum[CharaNum] == 1)
                {
                    gameObject.transform.localPosition = new Vector3(0f, -1.253f, 0f);
                    gameObject.transform.localScale = new Vector3(0.95f, 1f, 1.1f);
                }
            }
        }
    }

    /// <summary>
    /// Required by IPunObservable. It writes and reads nothing, so no hair state travels through
    /// this stream, and placement depends on each instance's own Awake and HairPosSet calls.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
