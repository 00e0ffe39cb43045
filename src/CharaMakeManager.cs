/*
 * Keeps the look of two characters, index 0 and 1 chosen by CharaNum, as parallel per-character
 * arrays of part and colour indices, and mirrors changes onto preview models by activating one
 * object per part array. Awake loads both looks and the unlock arrays from ES2, then ShowModel
 * redraws the current character. The Change methods update an index and the model, while
 * ChangeColor writes a palette index into whichever part EditType and EditingMaterial point at;
 * the Change, Check and EditingMaterialSet methods overwrite that target as a side effect. Lock
 * flags come from inspector arrays and unlock flags from saved arrays that grow on demand.
 * MakeTPC_Ready keeps the object through the scene change, MakeTPC then builds each character from
 * the stored indices, and the manager destroys itself once both exist.
 */
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Character make: keeps the look of the two characters being made (0 boy, 1 girl: name, face,
/// hair, clothes, glasses, accessory, eyes and colours), shows it on the preview models, keeps the
/// ad-locked items and their unlocks, saves the look (ES2), and after the scene change builds the
/// made characters into CharaMakeTPCManager.Characters (MakeTPC).
/// </summary>
public class CharaMakeManager : MonoBehaviour
{
    public static CharaMakeManager Instance;

    // 色を変える対象
    public enum Type
    {
        /// <summary>
        /// None matters only as an argument to ChangeColor, where it keeps the current EditType.
        /// </summary>
        None,
        Cloth,
        Hair,
        Eye,
        Glasses,
        Acce,
    }

    /// <summary>
    /// One character's preview parts (switched on by index) and the TPC prefab of each cloth.
    /// </summary>
    [System.Serializable]
    public class MakeChara
    {
        /// <summary>
        /// Root is activated only for the character being made (ShowModel) and deactivated for both
        /// in MakeTPC_Ready.
        /// </summary>
        public GameObject Root;
        public GameObject[] Faces;
        public GameObject[] Hairs;
        public GameObject[] Cloths;
        public GameObject[] Glasses;
        public GameObject[] Acces;
        public Renderer[] Eyes;
        /// <summary>
        /// TPC shares its index with Cloths: MakeTPC takes TPC[ClothNum] as the body prefab, so
        /// both arrays must list the same cloths in the same order.
        /// </summary>
        public GameObject[] TPC;
        // 広告で解除するもの
        public bool[] LockCloth;
        /// <summary>
        /// LockCloth and LockHair are indexed like Cloths and Hairs; true marks an item that stays
        /// locked until the matching per-sex unlock array has true at the same index.
        /// </summary>
        public bool[] LockHair;
    }

    /// <summary>
    /// Size of the colour tables: rows are cloth indices 0 to 63 and columns material slots 0 to 7,
    /// so Save writes 64 × 8 = 512 ints per character, and a cloth or slot beyond these cannot hold
    /// a colour.
    /// </summary>
    public const int ClothMax = 64;
    public const int MatePartMax = 8;

    /// <summary>
    /// One entry per character; every per-character array below has two elements and is indexed by
    /// CharaNum or by the num of Save, Load and MakeTPC.
    /// </summary>
    public MakeChara[] Charas = { new MakeChara(), new MakeChara() };
    /// <summary>
    /// Glasses and accessory locks are shared by both characters, unlike LockCloth and LockHair
    /// inside MakeChara.
    /// </summary>
    public bool[] LockGlasses = new bool[0];
    public bool[] LockAcce = new bool[0];
    /// <summary>
    /// Colours are stored everywhere as indices into this palette, so reordering it makes saved
    /// indices point at other colours; GetChangeColor turns any index outside it, such as -1, into
    /// white.
    /// </summary>
    public Color[] ChangeColors = { Color.white, Color.black, Color.red, Color.blue, Color.green, Color.yellow };
    public Material[] EyeMates = new Material[0];

    public GameObject CanvasPlayMovieUnlock;
    public GameObject ColorWindow;
    public GameObject EyeMateWindow;
    /// <summary>
    /// ColorPartButtons[i] stands for cloth material slot i and is shown only when the worn cloth
    /// has more than i slots.
    /// </summary>
    public GameObject[] ColorPartButtons = new GameObject[0];

    // 作成中のキャラ 0:男 1:女
    public int CharaNum = 1;
    public string[] Cname = { "", "" };
    /// <summary>
    /// Marks a name typed here; MakeTPC writes Cname onto the status only when this is true,
    /// otherwise the placeholder's name stays.
    /// </summary>
    public bool[] CnameChange = new bool[2];
    public int[] FaceNum = new int[2];
    public int[] HairNum = new int[2];
    public int[] ClothNum = new int[2];
    /// <summary>
    /// -1 means nothing is worn: Part returns null and ShowPart hides every item.
    /// </summary>
    public int[] GlassesNum = { -1, -1 };
    public int[] AcceNum = { -1, -1 };
    public int[] EyeNum = new int[2];
    /// <summary>
    /// -1 means the part keeps its own material colour; a value of 0 or more is a palette index
    /// painted over it.
    /// </summary>
    public int[] HairColor = { -1, -1 };
    public int[] GlassesColor = { -1, -1 };
    public int[] AcceColor = { -1, -1 };
    /// <summary>
    /// Position in the worn cloth's Offsets cycle; reset by ChangeClothing and not written by Save.
    /// </summary>
    public int[] ClothUV = new int[2];
    // 服ごと・部位ごとの色番号（-1は初期色）
    public int[,] ClothMateColorBoy = NewMateColor();
    public int[,] ClothMateColorGirl = NewMateColor();

    /// <summary>
    /// Saved unlock flags, possibly shorter than the lock arrays; an index past the end counts as
    /// not unlocked (see IsLock).
    /// </summary>
    private bool[] UnlockedClothBoy = new bool[0];
    private bool[] UnlockedClothGirl = new bool[0];
    private bool[] UnlockedHairBoy = new bool[0];
    private bool[] UnlockedHairGirl = new bool[0];
    private bool[] UnlockedGlasses = new bool[0];
    private bool[] UnlockedAcce = new bool[0];
    /// <summary>
    /// Target of ChangeColor, together with EditingPart and EditingMaterial; whichever of the
    /// Change, Check or EditingMaterialSet methods ran last decides what the palette colours.
    /// </summary>
    private Type EditType = Type.Cloth;
    /// <summary>
    /// Cloth slot being edited; also the column ChangeColor writes into the colour table.
    /// </summary>
    private int EditingPart;
    private Material EditingMaterial;
    /// <summary>
    /// Set per character by MakeTPC; when both are true the manager destroys itself.
    /// </summary>
    private bool[] Made = new bool[2];

    /// <summary>
    /// Builds a 64 × 8 table with -1, "keep the cloth's own colour", in every slot.
    /// </summary>
    private static int[,] NewMateColor()
    {
        int[,] a = new int[ClothMax, MatePartMax];
        for (int i = 0; i < ClothMax; i++)
        {
            for (int j = 0; j < MatePartMax; j++)
            {
                a[i, j] = -1;
            }
        }
        return a;
    }

    /// <summary>
    /// Both looks and the unlock flags must be loaded before ShowModel, which redraws from these
    /// arrays with keepColor true so saved colours reappear.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Load(0);
        Load(1);
        LoadUnLock();
        ShowModel();
    }

    //============================================================
    // 保存
    //============================================================
    public void Save(int num)
    {
        // The nine values go in a fixed order that Load reads back by position d[0] to d[8];
        // changing one side without the other shifts every field.
        ES2.Save<int>(new int[] { FaceNum[num], HairNum[num], ClothNum[num], GlassesNum[num], AcceNum[num], EyeNum[num], HairColor[num], GlassesColor[num], AcceColor[num] }, "CharaMake" + num);
        int[,] mc = MateColor(num);
        // Flattened row by row: cloth i, slot j lands at i * 8 + j, so cloth 3 slot 2 is entry 26.
        int[] flat = new int[ClothMax * MatePartMax];
        for (int i = 0; i < ClothMax; i++)
        {
            for (int j = 0; j < MatePartMax; j++)
            {
                flat[i * MatePartMax + j] = mc[i, j];
            }
        }
        ES2.Save<int>(flat, "CharaMakeClothColor" + num);
        ES2.Save<string>(Cname[num], "CharaMakeName" + num);
        ES2.Save<bool>(CnameChange[num], "CharaMakeNameChange" + num);
    }

    private void Load(int num)
    {
        // Each key is checked on its own, so a missing key leaves that field at its default while
        // the others still load.
        if (ES2.Exists("CharaMake" + num))
        {
            int[] d = ES2.LoadArray<int>("CharaMake" + num);
            FaceNum[num] = d[0];
            HairNum[num] = d[1];
            ClothNum[num] = d[2];
            GlassesNum[num] = d[3];
            AcceNum[num] = d[4];
            EyeNum[num] = d[5];
            HairColor[num] = d[6];
            GlassesColor[num] = d[7];
            AcceColor[num] = d[8];
        }
        if (ES2.Exists("CharaMakeClothColor" + num))
        {
            int[] flat = ES2.LoadArray<int>("CharaMakeClothColor" + num);
            int[,] mc = MateColor(num);
            // Bounded by both lengths: a shorter saved array fills only the first entries and
            // anything past 512 is ignored.
            for (int i = 0; i < flat.Length && i < ClothMax * MatePartMax; i++)
            {
                // Reverses the flattening: entry 26 goes to row 26 / 8 = 3, column 26 % 8 = 2.
                mc[i / MatePartMax, i % MatePartMax] = flat[i];
            }
        }
        if (ES2.Exists("CharaMakeName" + num))
        {
            Cname[num] = ES2.Load<string>("CharaMakeName" + num);
        }
        if (ES2.Exists("CharaMakeNameChange" + num))
        {
            CnameChange[num] = ES2.Load<bool>("CharaMakeNameChange" + num);
        }
    }

    /// <summary>
    /// Returns the live table, not a copy, so callers write straight into the state Save stores;
    /// any num other than 0 selects the girl table.
    /// </summary>
    private int[,] MateColor(int num)
    {
        return num == 0 ? ClothMateColorBoy : ClothMateColorGirl;
    }

    /// <summary>
    /// Out-of-range indices, -1 included, give white, which is why callers test for 0 or more
    /// before painting.
    /// </summary>
    public Color GetChangeColor(int i)
    {
        if (i < 0 || i >= ChangeColors.Length)
        {
            return Color.white;
        }
        return ChangeColors[i];
    }

    public void SetName(string str)
    {
        // Applies to the character being made; an empty string clears CnameChange so the typed
        // name is not used.
        Cname[CharaNum] = str;
        CnameChange[CharaNum] = str.Length > 0;
    }

    //============================================================
    // 広告ロック
    //============================================================
    public void LoadUnLock()
    {
        // Keys differ by part and, for cloth and hair, by sex, and match the keys Unlock saves to.
        UnlockedClothBoy = LoadBools("UnLockClothBoy");
        UnlockedClothGirl = LoadBools("UnLockClothGirl");
        UnlockedHairBoy = LoadBools("UnLockHairBoy");
        UnlockedHairGirl = LoadBools("UnLockHairGirl");
        UnlockedGlasses = LoadBools("UnLockGlasses");
        UnlockedAcce = LoadBools("UnLockAcce");
    }

    private static bool[] LoadBools(string key)
    {
        // A missing key gives an empty array, meaning nothing has been unlocked yet.
        return ES2.Exists(key) ? ES2.LoadArray<bool>(key) : new bool[0];
    }

    // ロック対象で、まだ解除されていなければtrue
    private static bool IsLock(bool[] locks, bool[] unlocks, int i)
    {
        // Example: locks {false, true} and unlocks empty: i = 1 is locked; after Unlock at 1,
        // unlocks is {false, true} and i = 1 is open. i = 0, a negative i, any i past the locks
        // array or null locks are never locked.
        return i >= 0 && locks != null && i < locks.Length && locks[i] && !(i < unlocks.Length && unlocks[i]);
    }

    /// <summary>
    /// Sets flag i, grows the array when needed and saves the whole array under key; a negative i
    /// changes and saves nothing.
    /// </summary>
    private static bool[] Unlock(bool[] unlocks, int i, string key)
    {
        if (i < 0)
        {
            return unlocks;
        }
        if (i >= unlocks.Length)
        {
            // Array.Resize puts a new, longer array in the local variable, so the array is
            // returned and each caller assigns it back to its field; length 0 and i = 3 give
            // length 4 with only index 3 true.
            System.Array.Resize(ref unlocks, i + 1);
        }
        unlocks[i] = true;
        ES2.Save<bool>(unlocks, key);
        return unlocks;
    }

    public bool GetisLockCloth(int i)
    {
        // Uses the current character's own lock array and the unlock array for its sex.
        return IsLock(Charas[CharaNum].LockCloth, CharaNum == 0 ? UnlockedClothBoy : UnlockedClothGirl, i);
    }

    public bool GetisLockHair(int i)
    {
        return IsLock(Charas[CharaNum].LockHair, CharaNum == 0 ? UnlockedHairBoy : UnlockedHairGirl, i);
    }

    public bool GetisLockGlasses(int i)
    {
        return IsLock(LockGlasses, UnlockedGlasses, i);
    }

    public bool GetisLockAcce(int i)
    {
        return IsLock(LockAcce, UnlockedAcce, i);
    }

    public void UnlockCloth(int i)
    {
        // The unlock goes to the character being made, so CharaNum must already name the one whose
        // item was chosen.
        if (CharaNum == 0)
        {
            UnlockedClothBoy = Unlock(UnlockedClothBoy, i, "UnLockClothBoy");
        }
        else
        {
            UnlockedClothGirl = Unlock(UnlockedClothGirl, i, "UnLockClothGirl");
        }
    }

    public void UnlockHair(int i)
    {
        if (CharaNum == 0)
        {
            UnlockedHairBoy = Unlock(UnlockedHairBoy, i, "UnLockHairBoy");
        }
        else
        {
            UnlockedHairGirl = Unlock(UnlockedHairGirl, i, "UnLockHairGirl");
        }
    }

    public void UnlockGlasses(int i)
    {
        UnlockedGlasses = Unlock(UnlockedGlasses, i, "UnLockGlasses");
    }

    public void UnlockAcce(int i)
    {
        UnlockedAcce = Unlock(UnlockedAcce, i, "UnLockAcce");
    }

    // 被り物の服は髪・めがね・アクセを変えられない
    private MaterialChangeColorInfo ClothInfo()
    {
        GameObject cloth = Part(Charas[CharaNum].Cloths, ClothNum[CharaNum]);
        // Looks in the worn preview cloth of the current character, inactive children included;
        // null when no cloth is worn or it has no info component.
        return cloth != null ? cloth.GetComponentInChildren<MaterialChangeColorInfo>(true) : null;
    }

    public bool CanChangeHairCloth()
    {
        MaterialChangeColorInfo info = ClothInfo();
        // A cloth with a Mask blocks hair changes; a cloth without MaterialChangeColorInfo allows
        // everything.
        return info == null || info.Mask == null;
    }

    public bool CanChangeGlassesCloth()
    {
        return CanChangeHairCloth();
    }

    public bool CanChangeAcceCloth()
    {
        MaterialChangeColorInfo info = ClothInfo();
        // Accessories are also blocked when the cloth has a HairAcce.
        return info == null || (info.Mask == null && info.HairAcce == null);
    }

    //============================================================
    // 見た目の変更
    //============================================================
    private static GameObject Part(GameObject[] parts, int i)
    {
        // Null for a null array or any index outside it, so -1 gives null.
        return parts != null && i >= 0 && i < parts.Length ? parts[i] : null;
    }

    // 番号の部品だけ表示する
    private static void ShowPart(GameObject[] parts, int num)
    {
        // An index outside the array, such as -1, hides every part; objects already in the right
        // state are not touched.
        if (parts == null)
        {
            return;
        }
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] != null && parts[i].activeSelf != (i == num))
            {
                parts[i].SetActive(i == num);
            }
        }
    }

    private static void SetColor(GameObject obj, Color col)
    {
        if (obj == null)
        {
            return;
        }
        // Renderer.material gives each renderer its own material instance, so the colour reaches
        // only this object and not the shared material asset.
        Renderer[] rs = obj.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < rs.Length; i++)
        {
            rs[i].material.color = col;
        }
    }

    /// <summary>
    /// Shows the made character on its preview model: the chosen parts with their colours.
    /// </summary>
    private void ShowModel()
    {
        for (int n = 0; n < Charas.Length; n++)
        {
            if (Charas[n] != null && Charas[n].Root != null)
            {
                Charas[n].Root.SetActive(n == CharaNum);
            }
        }
        MakeChara c = Charas[CharaNum];
        if (c == null)
        {
            return;
        }
        ShowPart(c.Faces, FaceNum[CharaNum]);
        // keepColor true brings back the saved colours instead of clearing them.
        ChangeHair(HairNum[CharaNum], true);
        ChangeClothing(ClothNum[CharaNum], true);
        ChangeGlasses(GlassesNum[CharaNum]);
        ChangeHairAcce(AcceNum[CharaNum]);
        ChangeEyeMate(EyeNum[CharaNum], true);
        // 最初は服の色を編集
        ShowEyeMate(false);
        // ChangeGlasses and ChangeHairAcce leave the edit target on glasses or accessory and set
        // the colour window for that part; these two calls put the target back on cloth slot 0 and
        // redraw the window for the cloth.
        ClothColorWindowRedraw();
        ChangeEditingMaterial(0);
    }

    public void ChangeGender()
    {
        // Flips between 0 and 1; ShowModel then redraws everything from that character's stored
        // indices, so nothing of the other character is lost.
        CharaNum = CharaNum == 0 ? 1 : 0;
        ShowModel();
        CameraTargetToBody();
        // 開いているパネルを新しいキャラで出し直す
        CharaMakeCanvasManager cm = CharaMakeCanvasManager.Instance;
        if (cm == null)
        {
            return;
        }
        if (cm.isActiveCanvasCloth())
        {
            cm.ShowCloth();
        }
        else if (cm.isActiveCanvasHair())
        {
            cm.ShowHair();
        }
        else if (cm.isActiveCanvasGlasses())
        {
            cm.ShowGlasses();
        }
        else if (cm.isActiveCanvasAcce())
        {
            cm.ShowAcce();
        }
    }

    // -1で次の顔
    public void ChangeFace(int i)
    {
        MakeChara c = Charas[CharaNum];
        int max = c.Faces != null ? c.Faces.Length : 0;
        if (max == 0)
        {
            return;
        }
        // Negative i steps to the next face and wraps; other values are clamped. With 3 faces and
        // face 2 shown, -1 gives 0 and 7 gives 2.
        FaceNum[CharaNum] = i < 0 ? (FaceNum[CharaNum] + 1) % max : Mathf.Clamp(i, 0, max - 1);
        ShowPart(c.Faces, FaceNum[CharaNum]);
    }

    /// <summary>
    /// Wears cloth i. keepColor puts back the colours chosen for it before; otherwise it starts
    /// from its own colours.
    /// </summary>
    public void ChangeClothing(int i, bool keepColor)
    {
        MakeChara c = Charas[CharaNum];
        // An index outside Cloths changes nothing, not even ClothNum.
        if (c.Cloths == null || i < 0 || i >= c.Cloths.Length)
        {
            return;
        }
        ClothNum[CharaNum] = i;
        ClothUV[CharaNum] = 0;
        ShowPart(c.Cloths, i);
        int[,] mc = MateColor(CharaNum);
        MaterialChangeColorInfo info = ClothInfo();
        if (info != null)
        {
            info.SetStartColor();
            // Only slots present in both the cloth and the table are handled. Without keepColor
            // this cloth's stored colours reset to -1; with it, stored palette indices are painted
            // over the start colours and -1 slots keep them.
            for (int k = 0; k < MatePartMax && k < info.m_mate.Length; k++)
            {
                if (!keepColor)
                {
                    mc[i, k] = -1;
                }
                else if (mc[i, k] >= 0)
                {
                    info.m_mate[k].color = GetChangeColor(mc[i, k]);
                }
            }
        }
        // The new cloth may have a different slot count, so the edit target returns to slot 0 and
        // the colour window and its buttons are rebuilt.
        ChangeEditingMaterial(0);
        AbilitySetumeiReset();
        ClothColorWindowRedraw();
    }

    public void ChangeHair(int i, bool keepColor)
    {
        MakeChara c = Charas[CharaNum];
        if (c.Hairs == null || i < 0 || i >= c.Hairs.Length)
        {
            return;
        }
        HairNum[CharaNum] = i;
        ShowPart(c.Hairs, i);
        // One hair colour index per character, shared by all styles: with keepColor it is painted
        // onto the new style, otherwise it drops to -1 and the style keeps its own colour.
        if (keepColor && HairColor[CharaNum] >= 0)
        {
            SetColor(c.Hairs[i], GetChangeColor(HairColor[CharaNum]));
        }
        else
        {
            HairColor[CharaNum] = -1;
        }
    }

    // -1ではずす
    public void ChangeGlasses(int i)
    {
        // No range check: any index outside Glasses, -1 included, hides all glasses and stays in
        // GlassesNum; the stored colour is reapplied, then CheckGlassesMate makes glasses the edit
        // target.
        GlassesNum[CharaNum] = i;
        ShowPart(Charas[CharaNum].Glasses, i);
        if (GlassesColor[CharaNum] >= 0)
        {
            SetColor(Part(Charas[CharaNum].Glasses, i), GetChangeColor(GlassesColor[CharaNum]));
        }
        CheckGlassesMate();
    }

    public void ChangeHairAcce(int i)
    {
        // Same pattern as ChangeGlasses, for accessories and AcceColor.
        AcceNum[CharaNum] = i;
        ShowPart(Charas[CharaNum].Acces, i);
        if (AcceColor[CharaNum] >= 0)
        {
            SetColor(Part(Charas[CharaNum].Acces, i), GetChangeColor(AcceColor[CharaNum]));
        }
        CheckAcceMate();
    }

    public void ChangeEyeMate(int i, bool apply)
    {
        // Indices outside EyeMates are ignored; apply false records EyeNum without touching the
        // renderers.
        if (i < 0 || i >= EyeMates.Length)
        {
            return;
        }
        EyeNum[CharaNum] = i;
        Renderer[] eyes = Charas[CharaNum].Eyes;
        if (!apply || eyes == null)
        {
            return;
        }
        for (int k = 0; k < eyes.Length; k++)
        {
            if (eyes[k] != null)
            {
                eyes[k].material = EyeMates[i];
            }
        }
    }

    //============================================================
    // 色の編集
    //============================================================
    // 服の部位を編集対象にする
    public void ChangeEditingMaterial(int i)
    {
        // EditingPart is stored even when out of range; EditingMaterial is then null and
        // ChangeColor only records the index while EditingPart is below MatePartMax.
        MaterialChangeColorInfo info = ClothInfo();
        EditType = Type.Cloth;
        EditingPart = i;
        EditingMaterial = info != null && i >= 0 && i < info.m_mate.Length ? info.m_mate[i] : null;
    }

    public void EditingMaterialSetHair(bool bl)
    {
        // false leaves the edit target unchanged.
        if (!bl)
        {
            return;
        }
        EditType = Type.Hair;
        EditingMaterial = FirstMaterial(Part(Charas[CharaNum].Hairs, HairNum[CharaNum]));
    }

    public void EditingMaterialSetEye()
    {
        EditType = Type.Eye;
        Renderer[] eyes = Charas[CharaNum].Eyes;
        EditingMaterial = eyes != null && eyes.Length > 0 && eyes[0] != null ? eyes[0].material : null;
    }

    private static Material FirstMaterial(GameObject obj)
    {
        // First renderer in the part's hierarchy, inactive ones included; null when the part is
        // absent.
        Renderer r = obj != null ? obj.GetComponentInChildren<Renderer>(true) : null;
        return r != null ? r.material : null;
    }

    /// <summary>
    /// Colours the part being edited (type None: the current one) with palette colour i.
    /// </summary>
    public void ChangeColor(int i, Type type)
    {
        // None keeps whatever target the last Change, Check or EditingMaterialSet method chose.
        if (type != Type.None)
        {
            EditType = type;
        }
        Color col = GetChangeColor(i);
        switch (EditType)
        {
            case Type.Cloth:
                if (EditingMaterial != null)
                {
                    EditingMaterial.color = col;
                }
                if (EditingPart < MatePartMax)
                {
                    // Example: cloth 5 worn, slot 2 edited, i = 3 sets this character's table at
                    // [5, 2] to 3, which Save stores and ChangeClothing and MakeTPC paint again
                    // later.
                    MateColor(CharaNum)[ClothNum[CharaNum], EditingPart] = i;
                }
                break;
            case Type.Hair:
                HairColor[CharaNum] = i;
                // The index is kept per character, so ChangeHair with keepColor repaints any later
                // style with it.
                SetColor(Part(Charas[CharaNum].Hairs, HairNum[CharaNum]), col);
                break;
            case Type.Glasses:
                GlassesColor[CharaNum] = i;
                SetColor(Part(Charas[CharaNum].Glasses, GlassesNum[CharaNum]), col);
                break;
            case Type.Acce:
                AcceColor[CharaNum] = i;
                SetColor(Part(Charas[CharaNum].Acces, AcceNum[CharaNum]), col);
                break;
            default:
                // Reached by Type.Eye: only the material is coloured and no index is kept.
                if (EditingMaterial != null)
                {
                    EditingMaterial.color = col;
                }
                break;
        }
    }

    // 服の模様をずらす（MaterialChangeColorInfo.Offsets を順番に）
    public void ChangeMaterialUVOffset()
    {
        MaterialChangeColorInfo info = ClothInfo();
        // Nothing happens without offsets or a material to move.
        if (info == null || info.Offsets == null || info.Offsets.Length == 0 || EditingMaterial == null)
        {
            return;
        }
        // Cycles through Offsets: with 3 offsets and position 2, the next is 0. The offset goes
        // onto EditingMaterial, whatever part it currently holds.
        ClothUV[CharaNum] = (ClothUV[CharaNum] + 1) % info.Offsets.Length;
        EditingMaterial.SetTextureOffset("_MainTex", info.Offsets[ClothUV[CharaNum]]);
    }

    //============================================================
    // 画面
    //============================================================
    public void ShowColor(bool bl)
    {
        if (ColorWindow != null)
        {
            ColorWindow.SetActive(bl);
        }
    }

    public void ShowEyeMate(bool bl)
    {
        if (EyeMateWindow != null)
        {
            EyeMateWindow.SetActive(bl);
        }
    }

    // 今の服の色を変えられる部位だけボタンを出し、服の部位を編集対象にする
    public void ClothColorWindowRedraw()
    {
        // The material for the stored slot is looked up again because the worn cloth may have
        // changed.
        ChangeEditingMaterial(EditingPart);
        MaterialChangeColorInfo info = ClothInfo();
        int parts = info != null && info.m_mate != null ? info.m_mate.Length : 0;
        for (int i = 0; i < ColorPartButtons.Length; i++)
        {
            if (ColorPartButtons[i] != null)
            {
                // Example: a cloth with 3 slots shows buttons 0 to 2; with no info component every
                // button is hidden and the colour window closes.
                ColorPartButtons[i].SetActive(i < parts);
            }
        }
        ShowColor(parts > 0);
    }

    public void CheckGlassesMate()
    {
        // Makes the worn glasses the colour target; the colour window shows only when a pair is
        // worn.
        GameObject g = Part(Charas[CharaNum].Glasses, GlassesNum[CharaNum]);
        EditType = Type.Glasses;
        EditingMaterial = FirstMaterial(g);
        ShowColor(g != null);
    }

    public void CheckAcceMate()
    {
        // Same as CheckGlassesMate, for the accessory.
        GameObject a = Part(Charas[CharaNum].Acces, AcceNum[CharaNum]);
        EditType = Type.Acce;
        EditingMaterial = FirstMaterial(a);
        ShowColor(a != null);
    }

    public void AbilitySetumeiReset()
    {
        CharaMakeCanvasManager cm = CharaMakeCanvasManager.Instance;
        if (cm == null)
        {
            return;
        }
        // Hides each of these six canvas objects that is set; called whenever the cloth changes.
        GameObject[] objs = { cm.Setumei_SpecialAttack, cm.Setumei_NoWeapons, cm.Setumei_AttackPower, cm.Setumei_JumpPower, cm.Setumei_MoveSpeed, cm.Setumei_PistolUp };
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i] != null)
            {
                objs[i].SetActive(false);
            }
        }
    }

    public void CameraTargetToFace()
    {
        CharaMakeCanvasManager cm = CharaMakeCanvasManager.Instance;
        if (cm != null)
        {
            CameraTo(CharaNum == 0 ? cm.CameraPosBoyFace : cm.CameraPosGirlFace);
        }
    }

    public void CameraTargetToBody()
    {
        CharaMakeCanvasManager cm = CharaMakeCanvasManager.Instance;
        if (cm != null)
        {
            CameraTo(CharaNum == 0 ? cm.CameraPosBoy : cm.CameraPosGirl);
        }
    }

    private static void CameraTo(Transform pos)
    {
        if (pos != null && Camera.main != null)
        {
            // Position and rotation are copied together; nothing happens without a marker or a
            // main camera.
            Camera.main.transform.SetPositionAndRotation(pos.position, pos.rotation);
        }
    }

    //============================================================
    // キャラ作成
    //============================================================
    /// <summary>
    /// Before leaving the make scene: the previews are hidden and this manager is kept for the
    /// next scene, where MakeTPC builds the characters.
    /// </summary>
    public void MakeTPC_Ready()
    {
        // Both previews are hidden so they do not appear in the next scene.
        for (int n = 0; n < Charas.Length; n++)
        {
            if (Charas[n] != null && Charas[n].Root != null)
            {
                Charas[n].Root.SetActive(false);
            }
        }
        // DontDestroyOnLoad works on root objects, so this manager must sit at the scene root to
        // survive the scene change.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Builds character num from its look: the TPC prefab of its cloth with the cloth colours, and
    /// the chosen face, hair, glasses and accessory copied onto its head (online the body, face and
    /// hair are spawned through Photon and their controllers join them), and the status of the
    /// placeholder it replaces (ChangeCharacter[num]), then puts it into
    /// CharaMakeTPCManager.Characters. Once both are built this manager goes away, so later cloth
    /// changes in the game take their own path.
    /// </summary>
    public void MakeTPC(int num)
    {
        MakeChara c = Charas[num];
        // The body prefab is picked by the saved cloth number; without one nothing is built and
        // Made stays false.
        GameObject prefab = c != null ? Part(c.TPC, ClothNum[num]) : null;
        if (prefab == null)
        {
            Debug.LogError("MakeTPC: no TPC prefab for cloth " + ClothNum[num]);
            return;
        }
        bool online = DestroyManager.Instance.isOnLine;
        GameObject chara;
        if (online)
        {
            // オンラインは髪、顔、体の順にPhotonで生成する。名前と頭の位置は各PositionControllerが持ち主ごとに付ける
            GameObject hair = PhotonNetwork.Instantiate("Hair/" + Part(c.Hairs, HairNum[num]).name, Vector3.zero, Quaternion.identity, 0, new object[] { "Yes" });
            GameObject face = PhotonNetwork.Instantiate("Face/" + Part(c.Faces, FaceNum[num]).name, Vector3.zero, Quaternion.identity, 0, new object[] { "No" });
            // PhotonNetwork.Instantiate loads prefabs by these paths from a Resources folder, so
            // each chosen hair, face and TPC prefab needs one of the same name there; the body
            // receives num and the player index as instantiation data.
            chara = PhotonNetwork.Instantiate((num == 0 ? "CharaPlayerBoy/" : "CharaPlayerGirl/") + prefab.name, Vector3.zero, Quaternion.identity, 0, new object[] { num, DestroyManager.Instance.PlayerIndex });
            // The networked hair gets the hair colour and the networked face the eye material; -1
            // skips the other step for each.
            PaintPart(hair, HairColor[num], -1);
            PaintPart(face, -1, EyeNum[num]);
        }
        else
        {
            chara = Instantiate(prefab);
            chara.name = prefab.name;
        }
        chara.SetActive(true);

        // Same painting as ChangeClothing with keepColor: start colours first, then every stored
        // slot colour of the saved cloth.
        MaterialChangeColorInfo info = chara.GetComponentInChildren<MaterialChangeColorInfo>(true);
        int[,] mc = MateColor(num);
        if (info != null)
        {
            info.SetStartColor();
            for (int k = 0; k < MatePartMax && k < info.m_mate.Length; k++)
            {
                if (mc[ClothNum[num], k] >= 0)
                {
                    info.m_mate[k].color = GetChangeColor(mc[ClothNum[num], k]);
                }
            }
        }

        Animator animator = chara.GetComponent<Animator>();
        // Parts go onto the humanoid head bone; a body with no Animator or head gets none of them.
        Transform head = animator != null ? animator.GetBoneTransform(HumanBodyBones.Head) : null;
        if (head != null)
        {
            // Offline the face and hair preview parts are cloned onto the head; online they
            // already exist as networked objects.
            if (!online)
            {
                CopyPart(Part(c.Faces, FaceNum[num]), head, "face(Clone)", -1, EyeNum[num]);
            }
            if (!online)
            {
                CopyPart(Part(c.Hairs, HairNum[num]), head, "hair(Clone)", HairColor[num], -1);
            }
            // Glasses and accessory are copied in both modes; -1 gives a null part, which CopyPart
            // skips.
            CopyPart(Part(c.Glasses, GlassesNum[num]), head, "glasses(Clone)", GlassesColor[num], -1);
            CopyPart(Part(c.Acces, AcceNum[num]), head, "acce(Clone)", AcceColor[num], -1);
        }

        CharacterStatus cs = chara.GetComponent<CharacterStatus>();
        if (cs != null)
        {
            // 置き換える仮キャラ（ロードした値が入っている）のステータスを引き継ぐ
            cs.DeepCopy(SystemManager.Instance.ChangeCharacter[num].GetComponent<CharacterStatus>(), true, false);
            cs.Sex = num;
            // The typed name overrides the copied one only when a name was entered.
            if (CnameChange[num])
            {
                cs.Name = Cname[num];
                cs.NameChange = true;
            }
        }

        CharaMakeTPCManager.Instance.Characters[num] = chara;
        Made[num] = true;
        if (Made[0] && Made[1])
        {
            // CharaMakeDummy は1秒後にまだ参照するので少し待つ
            Destroy(gameObject, 2f);
        }
    }

    // 部品を頭に複製する。顔なら瞳のマテリアルも付ける
    private void CopyPart(GameObject part, Transform head, string partName, int color, int eye)
    {
        // Skips absent parts, such as glasses set to -1.
        if (part == null)
        {
            return;
        }
        // The clone is parented to the head and given the preview part's local position and
        // rotation, so it sits where the preview part sat relative to its own parent.
        GameObject obj = Instantiate(part, head);
        obj.name = partName;
        obj.transform.localPosition = part.transform.localPosition;
        obj.transform.localRotation = part.transform.localRotation;
        obj.SetActive(true);
        PaintPart(obj, color, eye);
    }

    // 部品に色を付ける。顔なら瞳のマテリアルも付ける
    private void PaintPart(GameObject obj, int color, int eye)
    {
        // color -1 keeps the part's colours; an eye index of -1 or out of range skips the eye
        // step.
        if (color >= 0)
        {
            SetColor(obj, GetChangeColor(color));
        }
        if (eye < 0 || eye >= EyeMates.Length)
        {
            return;
        }
        Renderer[] rs = obj.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < rs.Length; i++)
        {
            // Eye renderers are found by a case-sensitive "eye" in their name; every match gets
            // the eye material.
            if (rs[i].name.IndexOf("eye") >= 0)
            {
                rs[i].material = EyeMates[eye];
            }
        }
    }
}
