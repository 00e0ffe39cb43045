/*
 * Holds one character's person values, body references and timed effects. Update counts every
 * charm timer down in game seconds, 15 per real second, and LateUpdate compares the Health value
 * with the previous frame to give back half of any damage and add one point a second while the
 * matching charm runs. The Add methods clamp each value to the constants below; DeepCopy moves
 * values between two status components in three groups; the shape methods show one facial blend
 * shape at a time and clear it again through Invoke. Kick acts on KickCol, which must be set
 * before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;

/// <summary>
/// Who a character is and how it feels: identity, money, likability toward every character (by
/// ID), mood, hunger, strengths, carried items, friends who defend it, charms, and the body
/// references other scripts reach through it. Saved and loaded whole with ES2, so the saved
/// values are public fields.
/// </summary>
public class CharacterStatus : MonoBehaviour
{
    public enum Personality
    {
        None,
        Futu,
        Akarui,
        Kappatu,
        Otonasii,
        Kougeki,
    }

    public enum Club
    {
        None,
        BaseBall,
        Basket,
        Rikujo,
        Swim,
        Ride,
        Book,
        StudentCouncil,
        Ankou,
    }

    /// <summary>
    /// Values index CharmTime, so that array needs one entry per member, three here.
    /// </summary>
    public enum CharmType
    {
        RecoverUp,
        DamageDown,
        LikabilityUp,
    }

    public enum CameraMode
    {
        Main,
        JetCoaster,
    }

    // 値の範囲
    public const int LikeMin = -100;
    /// <summary>
    /// Likability is short, so the ±100 range fits and AddLike's cast after clamping cannot
    /// overflow.
    /// </summary>
    public const int LikeMax = 100;
    public const int MoodMin = -100;
    public const int MoodMax = 100;
    public const int HungryMax = 100;
    public const int StrengthMax = 999;
    /// <summary>
    /// Cap checked by AddItem.
    /// </summary>
    public const int ItemMax = 10;
    // ゲーム内時間の進む速さ（SystemManager と同じ）
    const float GameTimeSpeed = 15f;

    //---------------- 個人情報 ----------------
    public int ID = -1;
    public string Name = string.Empty;
    public bool NameChange;
    public int Sex;
    public int Age = 16;
    public float Stature = 160f;
    public int Money;
    /// <summary>
    /// One entry per other character, indexed by that character's ID; AddLike ignores IDs outside
    /// the 200 slots.
    /// </summary>
    public short[] Likability = new short[200];
    public int isMood;
    public int Hungry;
    public int Intelligence;
    public int ArmStrength;
    public int LegStrength;
    public Personality isPersonality = Personality.Futu;
    public Club JoinedClub = Club.None;
    public int ClassRoom;
    public int SieldMax = 100;
    public bool Revenge;
    /// <summary>
    /// Remaining game seconds per CharmType; a value above 0 means the charm is active.
    /// </summary>
    public float[] CharmTime = new float[3];

    //---------------- 設定 ----------------
    public bool LookAt = true;
    public bool ActiveOnVisible;
    public bool FukidashiON = true;
    public Vector3 HeadPos;
    public Vector3 PosH;
    public CameraMode m_CameraMode = CameraMode.Main;
    public SusiEatTrigger.Type Event_EatType;
    /// <summary>
    /// None means no shoulder item is carried; Put sets it back to None.
    /// </summary>
    public DeskObjManager.Type EquipSubItemShoulderR = DeskObjManager.Type.None;
    public bool EatChatFlag;
    public bool DrinkChatFlag;

    //---------------- 持ち物・相手 ----------------
    public List<ItemSub> items = new List<ItemSub>();
    public GameObject GiveChara;
    public ItemSub GiveItem;
    /// <summary>
    /// Kept free of duplicates by AddDefenderChara; destroyed entries are pruned by
    /// GetDefenderCharaNum.
    /// </summary>
    public List<GameObject> DefenderChara = new List<GameObject>();
    public GameObject RagdollChara;

    //---------------- 体の参照 ----------------
    public Transform Headtrm;
    public Transform HandRtrm;
    public Transform HandLtrm;
    public Transform HomePoint;
    public Transform DefaultParent;
    public SitObject MySeat;
    public Transform m_MeleeWeapon;
    public IsRendered m_IsRendered;
    public SkinnedMeshRenderer m_SkinnedMeshBody;
    public SkinnedMeshRenderer m_SkinnedMeshSkirt;

    //---------------- キック ----------------
    public bool isKickAttack;
    public bool isKickHit;
    public Collision KickCol;
    public Collider KickColliderR;
    public float KickDamage = 10f;
    public float KickForce = 5f;

    //---------------- 表情（BlendShape番号） ----------------
    public int ShapeSmile = 0;
    /// <summary>
    /// These indices address blend shapes of m_SkinnedMeshBody; ShapeSkirt addresses the skirt
    /// mesh.
    /// </summary>
    public int ShapeAnger = 1;
    public int ShapeEyeSmall = 2;
    public int ShapeEyeClose = 3;
    public int ShapeEyeWhite = 4;
    public int ShapeMouthSmile = 5;
    public int ShapeMouthOpen = 6;
    public int ShapeSkirt = 0;
    // 時間指定なしの表情が戻るまでの秒数
    const float ShapeTime = 3f;
    // 食べ終わったアイテムが消えるまでの秒数
    public float DeleteItemTime = 3f;

    /// <summary>
    /// -1 marks "no previous frame", so no damage can be detected on the first LateUpdate.
    /// </summary>
    private float lastHealth = -1f;
    private float recoverWait;
    private Health m_Health;

    void Awake()
    {
        // 骨の参照が無ければAnimatorから取る
        Animator animator = GetComponent<Animator>();
        // Only bones not set in the inspector are looked up, and only through a humanoid Animator.
        if (animator != null)
        {
            if (Headtrm == null)
            {
                Headtrm = animator.GetBoneTransform(HumanBodyBones.Head);
            }
            if (HandRtrm == null)
            {
                HandRtrm = animator.GetBoneTransform(HumanBodyBones.RightHand);
            }
            if (HandLtrm == null)
            {
                HandLtrm = animator.GetBoneTransform(HumanBodyBones.LeftHand);
            }
        }
        if (DefaultParent == null)
        {
            // Remembers the parent at Awake unless one was set in the inspector.
            DefaultParent = transform.parent;
        }
        // Cached for LateUpdate; a body without Health skips the charm effects.
        m_Health = GetComponent<Health>();
    }

    void Update()
    {
        for (int i = 0; i < CharmTime.Length; i++)
        {
            if (CharmTime[i] > 0f)
            {
                // Example: 60 game seconds left and a 0.5 s frame leave 60 - 0.5 × 15 = 52.5; the
                // value stops at 0.
                CharmTime[i] = Mathf.Max(0f, CharmTime[i] - Time.deltaTime * GameTimeSpeed);
            }
        }
    }

    void LateUpdate()
    {
        if (m_Health == null)
        {
            return;
        }
        float now = m_Health.CurrentHealth;
        // DamageDownのお守りは減った分の半分を戻す
        if (lastHealth > 0f && now > 0f && now < lastHealth && IsCharm(CharmType.DamageDown))
        {
            // Example: 80 last frame and 60 now sets health to 60 + 20 / 2 = 70. The conditions
            // skip the first frame, any rise and a fatal hit, so death is not undone.
            m_Health.SetCurrentHealth(now + (lastHealth - now) / 2f);
            now = m_Health.CurrentHealth;
        }
        // RecoverUpのお守りは1秒に1回復
        if (IsCharm(CharmType.RecoverUp) && now > 0f && now < m_Health.MaxHealth)
        {
            // The wait grows only while the charm runs and health is between 0 and full; otherwise
            // it keeps its count.
            recoverWait += Time.deltaTime;
            if (recoverWait >= 1f)
            {
                recoverWait = 0f;
                m_Health.Heal(1f);
                now = m_Health.CurrentHealth;
            }
        }
        // Stored after the charm adjustments, so next frame compares against the adjusted value.
        lastHealth = now;
    }

    //============================================================
    // 値の変更
    //============================================================
    public void AddLike(int id, int like)
    {
        if (id < 0 || id >= Likability.Length)
        {
            return;
        }
        // Only gains are doubled: with the charm +10 becomes +20, and 95 + 20 is clamped to 100;
        // losses are unchanged.
        if (like > 0 && IsCharm(CharmType.LikabilityUp))
        {
            like *= 2;
        }
        Likability[id] = (short)Mathf.Clamp(Likability[id] + like, LikeMin, LikeMax);
    }

    public void AddMood(int mood)
    {
        isMood = Mathf.Clamp(isMood + mood, MoodMin, MoodMax);
    }

    public void AddHungry(int hungry)
    {
        Hungry = Mathf.Clamp(Hungry + hungry, 0, HungryMax);
    }

    public void AddIntelligence(int n, bool message)
    {
        Intelligence = AddStrength(Intelligence, n, message, "Intelligence");
    }

    public void AddArmStrength(int n, bool message)
    {
        ArmStrength = AddStrength(ArmStrength, n, message, "Arm Strength");
    }

    public void AddLegStrength(int n, bool message)
    {
        LegStrength = AddStrength(LegStrength, n, message, "Leg Strength");
    }

    private int AddStrength(int now, int n, bool message, string key)
    {
        // Example: 995 + 10 is clamped to 999 and the message shows "+4"; no message appears when
        // the value does not change. The key is turned into message text through Localize.
        int next = Mathf.Clamp(now + n, 0, StrengthMax);
        if (message && next != now && SystemManager.Instance != null)
        {
            SystemManager.Instance.MessageAdd(Localize.Instance.FindKey(key) + " +" + (next - now));
        }
        return next;
    }

    /// <summary>
    /// お守りの効果を time（ゲーム内の秒）だけ付ける。
    /// </summary>
    public void TimeCharmStart(CharmType type, int time)
    {
        // Overwrites the remaining time rather than adding to it.
        CharmTime[(int)type] = time;
    }

    public bool IsCharm(CharmType type)
    {
        return CharmTime[(int)type] > 0f;
    }

    //============================================================
    // アイテム
    //============================================================
    /// <summary>
    /// Carries a copy of the item. Refused when ItemMax items are carried, or when the item is
    /// OnlyOne and one of the same name is already carried.
    /// </summary>
    public bool AddItem(ItemSub item)
    {
        // Null items and a full list are refused.
        if (item == null || items.Count >= ItemMax)
        {
            return false;
        }
        if (item.OnlyOne)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // OnlyOne compares the Name field of carried copies with that of the new item.
                if (items[i] != null && items[i].Name == item.Name)
                {
                    return false;
                }
            }
        }
        // A hidden clone is stored, not the given item, so the original stays where it was; the
        // clone takes the original object name.
        ItemSub copy = Instantiate(item);
        copy.name = item.name;
        copy.gameObject.SetActive(false);
        items.Add(copy);
        return true;
    }

    // 食べ終わったら消す
    public void SetDeleteItem(GameObject obj)
    {
        // obj is removed DeleteItemTime seconds later.
        Destroy(obj, DeleteItemTime);
    }

    // チャット禁止フラグの解除
    public void EatDrinkChatFlagReset()
    {
        EatChatFlag = false;
        DrinkChatFlag = false;
    }

    /// <summary>
    /// Puts the shoulder bag down in front of the character, where it can be picked up again.
    /// </summary>
    public void Put()
    {
        if (EquipSubItemShoulderR == DeskObjManager.Type.None)
        {
            return;
        }
        RagdollGenerater rg = GetComponent<RagdollGenerater>();
        // The bag is searched under the RagdollGenerater's right shoulder, or under the whole
        // character when there is none.
        Transform shoulder = rg != null ? rg.ShoulderR_T : transform;
        ItemGetTrigger bag = shoulder != null ? shoulder.GetComponentInChildren<ItemGetTrigger>(true) : null;
        if (bag != null)
        {
            bag.transform.SetParent(null);
            // Half a metre in front, turned only around the vertical axis.
            bag.transform.position = transform.position + transform.forward * 0.5f;
            bag.transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
            SphereCollider sc = bag.GetComponent<SphereCollider>();
            if (sc != null)
            {
                sc.enabled = true;
            }
            bag.Got = false;
        }
        // Cleared even when no bag object was found.
        EquipSubItemShoulderR = DeskObjManager.Type.None;
    }

    //============================================================
    // 守ってくれるキャラ
    //============================================================
    public void AddDefenderChara(GameObject chara)
    {
        if (chara != null && !DefenderChara.Contains(chara))
        {
            DefenderChara.Add(chara);
        }
    }

    public void RemoveDefenderChara(GameObject chara)
    {
        DefenderChara.Remove(chara);
    }

    public int GetDefenderCharaNum()
    {
        // Destroyed GameObjects compare equal to null in Unity, so the count covers only defenders
        // that still exist.
        DefenderChara.RemoveAll(c => c == null);
        return DefenderChara.Count;
    }

    //============================================================
    // その他
    //============================================================
    public void SetIsRendered(IsRendered isRendered)
    {
        m_IsRendered = isRendered;
    }

    // 無敵
    public void SetMuteki(bool bl)
    {
        if (m_Health == null)
        {
            // Looked up here when Awake has not cached it yet.
            m_Health = GetComponent<Health>();
        }
        if (m_Health != null)
        {
            m_Health.Invincible = bl;
        }
    }

    public void SetPosH(Vector3 pos)
    {
        PosH = pos;
    }

    /// <summary>
    /// A kick landed: the kicked object's Health takes KickDamage (more with leg strength), and a
    /// body is pushed away from the kicker.
    /// </summary>
    public void Kick()
    {
        if (KickCol == null || KickCol.collider == null)
        {
            return;
        }
        GameObject hit = KickCol.collider.gameObject;
        if (hit == gameObject)
        {
            // A kick hitting the kicker's own object is ignored.
            return;
        }
        // First contact point, or the hit object's position when there is none.
        Vector3 point = KickCol.contacts.Length > 0 ? KickCol.contacts[0].point : hit.transform.position;
        Vector3 force = (hit.transform.position - transform.position).normalized * KickForce;
        Health health = hit.GetComponentInParent<Health>();
        if (health != null)
        {
            // Damage grows with leg strength: 10 + 250 / 10 = 35. The force points from kicker to
            // target with length KickForce.
            health.Damage(KickDamage + LegStrength / 10f, point, force, 0f, gameObject, hit);
        }
        else if (KickCol.rigidbody != null)
        {
            // Objects without Health get only an impulse on their rigidbody.
            KickCol.rigidbody.AddForceAtPosition(force, point, ForceMode.Impulse);
        }
        // Cleared only after a hit was handled; the early returns leave it set.
        isKickAttack = false;
    }

    /// <summary>
    /// Copies another status onto this one. The person's values always; withObjects also the
    /// carried items and the scene objects it points at (a new body for the same person);
    /// withBody also the values that belong to the body (a saved copy of this same body).
    /// </summary>
    public void DeepCopy(CharacterStatus cs, bool withObjects, bool withBody)
    {
        // Person values always copy; the arrays are cloned so the two statuses never share them.
        ID = cs.ID;
        Name = cs.Name;
        NameChange = cs.NameChange;
        Age = cs.Age;
        Money = cs.Money;
        if (cs.Likability != null)
        {
            Likability = (short[])cs.Likability.Clone();
        }
        isMood = cs.isMood;
        Hungry = cs.Hungry;
        Intelligence = cs.Intelligence;
        ArmStrength = cs.ArmStrength;
        LegStrength = cs.LegStrength;
        isPersonality = cs.isPersonality;
        JoinedClub = cs.JoinedClub;
        ClassRoom = cs.ClassRoom;
        SieldMax = cs.SieldMax;
        Revenge = cs.Revenge;
        if (cs.CharmTime != null)
        {
            CharmTime = (float[])cs.CharmTime.Clone();
        }
        FukidashiON = cs.FukidashiON;
        if (withObjects)
        {
            if (cs.items != null)
            {
                // New lists holding the same item and character objects as the source.
                items = new List<ItemSub>(cs.items);
            }
            GiveChara = cs.GiveChara;
            GiveItem = cs.GiveItem;
            if (cs.DefenderChara != null)
            {
                DefenderChara = new List<GameObject>(cs.DefenderChara);
            }
            RagdollChara = cs.RagdollChara;
            HomePoint = cs.HomePoint;
            DefaultParent = cs.DefaultParent;
            MySeat = cs.MySeat;
            m_CameraMode = cs.m_CameraMode;
            Event_EatType = cs.Event_EatType;
        }
        if (withBody)
        {
            // Left out when the source is a different body, so this body keeps its own sex,
            // height, head position and look settings.
            Sex = cs.Sex;
            Stature = cs.Stature;
            HeadPos = cs.HeadPos;
            LookAt = cs.LookAt;
            ActiveOnVisible = cs.ActiveOnVisible;
        }
    }

    //============================================================
    // 表情（顔のBlendShape）
    //============================================================
    /// <summary>
    /// Finds the body and skirt meshes whose blend shapes make the face, when not set yet.
    /// </summary>
    public void GetShape()
    {
        // The first name match wins; the skirt test comes first so a skirt mesh never becomes the
        // body, and the first mesh found is the fallback body.
        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < smrs.Length; i++)
        {
            string n = smrs[i].name;
            if (m_SkinnedMeshSkirt == null && n.IndexOf("Skirt") >= 0)
            {
                m_SkinnedMeshSkirt = smrs[i];
            }
            else if (m_SkinnedMeshBody == null && (n.IndexOf("Body") >= 0 || n.IndexOf("body") >= 0 || n.IndexOf("face") >= 0))
            {
                m_SkinnedMeshBody = smrs[i];
            }
        }
        if (m_SkinnedMeshBody == null && smrs.Length > 0)
        {
            m_SkinnedMeshBody = smrs[0];
        }
    }

    // 表情を一つだけにする。time秒後に戻す（0なら戻さない）
    private void SetShape(int shape, float time)
    {
        // Cancelling first stops an earlier timer from clearing the new expression early; the
        // reset then clears the other expressions so only one shows.
        CancelInvoke("SetShapeReset");
        SetShapeReset();
        if (m_SkinnedMeshBody != null)
        {
            m_SkinnedMeshBody.SetBlendShapeWeight(shape, 100f);
        }
        if (time > 0f)
        {
            Invoke("SetShapeReset", time);
        }
    }

    public void SetShapeReset()
    {
        if (m_SkinnedMeshBody == null)
        {
            return;
        }
        // Only the seven face shapes; the skirt shape is cleared by SetShapeSkirtReset.
        int[] shapes = { ShapeSmile, ShapeAnger, ShapeEyeSmall, ShapeEyeClose, ShapeEyeWhite, ShapeMouthSmile, ShapeMouthOpen };
        for (int i = 0; i < shapes.Length; i++)
        {
            m_SkinnedMeshBody.SetBlendShapeWeight(shapes[i], 0f);
        }
    }

    public void SetShapeSmile(float time = ShapeTime)
    {
        SetShape(ShapeSmile, time);
    }

    public void SetShapeAnger(float time = ShapeTime)
    {
        SetShape(ShapeAnger, time);
    }

    public void SetShapeEyeSmall(float time = ShapeTime)
    {
        SetShape(ShapeEyeSmall, time);
    }

    public void SetShapeEyeClose()
    {
        // Time 0, so the eyes stay closed until another shape or a reset.
        SetShape(ShapeEyeClose, 0f);
    }

    public void SetShapeMouthSmile(float time = ShapeTime)
    {
        SetShape(ShapeMouthSmile, time);
    }

    public void SetShapeMouthOpen(float time = ShapeTime)
    {
        SetShape(ShapeMouthOpen, time);
    }

    // 白目。resetなら時間で戻す
    public void SetShapeEyeWhite(bool reset)
    {
        SetShape(ShapeEyeWhite, reset ? ShapeTime : 0f);
    }

    public void SetShapeSkirtReset()
    {
        if (m_SkinnedMeshSkirt != null)
        {
            m_SkinnedMeshSkirt.SetBlendShapeWeight(ShapeSkirt, 0f);
        }
    }
}
