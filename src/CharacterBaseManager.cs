/*
 * Swaps a character's body model for an outfit while keeping the same character. ChangeCloth picks
 * a replacement body, either from inspector-filled pools or from a prefab loaded from Resources.
 * It copies status, AI, schedule and chat data onto the new body and moves the old body's face
 * object onto the new head bone. It then hides or destroys the old body and writes the new one
 * into StudentManager's classroom arrays. The static Instance, set in Awake, gives access to the
 * manager without a scene reference.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.ThirdPersonController;
using System;
using InitScript;
using DG.Tweening;

public class CharacterBaseManager : MonoBehaviour
{
    /// <summary>
    /// Inspector-filled pools of ready-made bodies per outfit. ChangeCloth reuses these objects in
    /// place rather than cloning them. Male pools are read at ID minus 8 and female pools at ID.
    /// </summary>
    public GameObject[] MobBody_ChildBoyA;
    public GameObject[] MobBody_ChildGirlA;

    public GameObject[] MobBody_BoyA;
    public GameObject[] MobBody_GirlA;

    public GameObject[] MobBody_BoyB;
    public GameObject[] MobBody_GirlB;

    public GameObject[] MobBody_BoySwim;
    public GameObject[] MobBody_GirlSwim;

    public GameObject[] MobBody_BoyGym;
    public GameObject[] MobBody_GirlGym;

    public GameObject[] MobBody_BoyBaske;
    public GameObject[] MobBody_GirlBaske;
    public GameObject[] MobBody_GirlBaseBall;

    public GameObject[] MobBody_BoyBallet;
    public GameObject[] MobBody_GirlBallet;

    public GameObject[] MobBody_BoyJaji;
    public GameObject[] MobBody_GirlJaji;

    public GameObject[] MobBody_Man;
    public GameObject[] MobBody_Woman;
    public GameObject[] MobBody_OldMan;
    public GameObject[] MobBody_OldGirl;

    public GameObject[] MobFace_BoyA;
    public GameObject[] MobFace_GirlA;

    public GameObject[] MobFace_BoyB;
    public GameObject[] MobFace_GirlB;

    public GameObject[] MobFace_Man;
    public GameObject[] MobFace_Woman;
    public GameObject[] MobFace_OldMan;
    public GameObject[] MobFace_OldWoman;

    /// <summary>
    /// Lazily cached prefab for this outfit (the same pattern repeats for the two groups below). It
    /// is loaded once from its Resources path on first request and then instantiated on every
    /// change.
    /// </summary>
    private GameObject MobBody_GirlRikujoObj = null;
    private string MobBody_GirlRikujoFilePath = "Character/2_rikujo_new (1)";
    private int MobBody_GirlRikujoObjCnt = 0;

    private GameObject MobBody_BoyRikujoObj = null;
    private string MobBody_BoyRikujoFilePath = "Character/rikujo_otoko_new (1)";
    private int MobBody_BoyRikujoObjCnt = 0;

    private GameObject MobBody_BoyBaseBallObj = null;
    private string MobBody_BoyBaseBallFilePath = "Character/yakyu_otoko_new (1)";
    private int MobBody_BoyBaseBallObjCnt = 0;


    public enum Cloth
    {
        SeihukuA,
        SeihukuB,
        Swim,
        Dougi,
        Pajama,
        Baske,
        BaseBall,
        Ballet,
        Soccer,
        Tennis,
        Gym,
        Rikujo
    };

    /// <summary>
    /// Humanoid bone looked up on both the old and the new body to find where the face object sits.
    /// </summary>
    HumanBodyBones HeadBone = HumanBodyBones.Head;

    /// <summary>
    /// Points to the most recently awakened instance, so a second manager in the scene would
    /// replace the first.
    /// </summary>
    public static CharacterBaseManager Instance = null;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Returns true once the new body is active and registered. Returns false when the head bone,
    /// the face child, the chosen body or the new body's CharacterStatus is missing. By then gobj
    /// and its AI root have already been activated with the animator enabled, and a missing face
    /// also deactivates gobj. A non-null RestoreObj is used as the new body directly.
    /// </summary>
    public bool ChangeCloth(GameObject gobj, Cloth cloth, GameObject RestoreObj = null)
    {
        CharacterStatus faceCS = gobj.GetComponent<CharacterStatus>();
        CharacterAI spaceCAI = gobj.GetComponent<CharacterAI>();
        CharacterAI_Time faceCAT = gobj.GetComponent<CharacterAI_Time>();
        ChatEvent faceCCE = gobj.GetComponent<ChatEvent>();

        if (!gobj.activeSelf) { gobj.SetActive(true); }
        if (!spaceCAI.Root.activeSelf) { spaceCAI.Root.SetActive(true); }

        Animator animator = gobj.GetComponent<Animator>();
        animator.enabled = true;

        Transform Headtrm = animator.GetBoneTransform(HeadBone);

        IsRendered spaceIsRendered = gobj.GetComponentInChildren<IsRendered>();
        if (Headtrm == null)
        {
            Debug.LogError("Headtrm==null gobj.name=" + gobj.name);
            return false;
        }

        if (!gobj.GetComponent<CharacterAI>().Root.activeSelf)
        {
            gobj.GetComponent<CharacterAI>().Root.SetActive(true);
        }


        // The face is a child named "face" directly under the head bone, and it is the part
        // carried over to the new body.
        Transform FaceTrs = Headtrm.Find("face");
        if (FaceTrs == null)
        {
            gobj.SetActive(false);
            return false;
        }
        GameObject HeadObj = FaceTrs.gameObject;

        GameObject glasses = new GameObject();

        if (HeadObj == null)
        {
            Debug.LogError("HeadObj==null  NotFound \"face\" Headボーンにfaceオブジェクトがない");
            return false;
        }
        // Index into the outfit pools. For example, ID 10 selects element 2 of a male pool but
        // element 10 of a female pool.
        int ID = ChairManager.Instance.GetID(faceCS.ID);
        GameObject newBodyBase = null;
        if (RestoreObj != null)
        {
            newBodyBase = RestoreObj;
        }
        else
        {
            if (faceCS.Sex == 0)
            {
                Debug.Log("IDnum-8=" + (ID - 8));

                if (cloth == Cloth.Swim) { newBodyBase = MobBody_BoySwim[ID - 8]; }
                if (cloth == Cloth.SeihukuA) { newBodyBase = MobBody_BoyA[ID - 8]; }
                if (cloth == Cloth.SeihukuB) { newBodyBase = MobBody_BoyB[ID - 8]; }
                if (cloth == Cloth.Ballet) { newBodyBase = MobBody_BoyBallet[ID - 8]; }
                if (cloth == Cloth.Gym) { newBodyBase = MobBody_BoyGym[ID - 8]; }
                if (cloth == Cloth.Baske) { newBodyBase = MobBody_BoyBaske[ID - 8]; }
                // BaseBall and Rikujo bodies are instantiated from a cached prefab. Each copy gets
                // Unity's "(Clone)" name suffix, so it is destroyed rather than kept when a later
                // change replaces it.
                if (cloth == Cloth.BaseBall)
                {
                    //ロードが一回もなければ
                    if (MobBody_BoyBaseBallObj == null) { 
                        MobBody_BoyBaseBallObj = Resources.Load<GameObject>(MobBody_BoyBaseBallFilePath);
                    }
                    newBodyBase = Instantiate(MobBody_BoyBaseBallObj);
                }
                if (cloth == Cloth.Rikujo)
                {
                    //ロードが一回もなければ
                    if (MobBody_BoyRikujoObj == null) { 
                        MobBody_BoyRikujoObj = Resources.Load<GameObject>(MobBody_BoyRikujoFilePath);
                    }
                    newBodyBase = Instantiate(MobBody_BoyRikujoObj);
                }
            }
            else
            {
                if (cloth == Cloth.Swim) 
                { 
                    newBodyBase = MobBody_GirlSwim[ID]; 
                }
                if (cloth == Cloth.SeihukuA) { newBodyBase = MobBody_GirlA[ID]; }
                if (cloth == Cloth.SeihukuB) { newBodyBase = MobBody_GirlB[ID]; }
                if (cloth == Cloth.Ballet) { newBodyBase = MobBody_GirlBallet[ID]; }
                if (cloth == Cloth.Gym) { newBodyBase = MobBody_GirlGym[ID]; }
                if (cloth == Cloth.Baske) { newBodyBase = MobBody_GirlBaske[ID]; }
                // Female BaseBall comes from a pool, unlike the male one, which is cloned from a
                // prefab.
                if (cloth == Cloth.BaseBall) { newBodyBase = MobBody_GirlBaseBall[ID]; }
                if (cloth == Cloth.Rikujo)
                {
                    //ロードが一回もなければ
                    if (MobBody_GirlRikujoObj == null) { 
                        MobBody_GirlRikujoObj = Resources.Load<GameObject>(MobBody_GirlRikujoFilePath);
                    }
                    newBodyBase = Instantiate(MobBody_GirlRikujoObj);
                }
            }
        }

        // An outfit with no branch for this sex, such as Soccer or Pajama, leaves newBodyBase null
        // and ends here, as does an empty pool slot.
        if (newBodyBase == null)
        {
            Debug.LogError(gobj.name + " RestoreObj=" + RestoreObj + " cloth=" + cloth);
            return false;
        }
        //ランダム移動をやめさせる
        if (newBodyBase.activeSelf && RestoreObj == null)
        {
            newBodyBase.GetComponent<CharacterAI>().ResetCloth();
        }

        CharacterStatus characterStatus2 = newBodyBase.GetComponent<CharacterStatus>();
        CharacterAI_Time faceCATnew = newBodyBase.GetComponent<CharacterAI_Time>();

        CharacterAI spaseCAInew = newBodyBase.GetComponent<CharacterAI>();

        if (faceCS == null)
        {
            Debug.Log(gobj.name + " cloth=" + cloth + " c_CharacterStatus=null");
            return false;
        }


        if (characterStatus2 == null)
        {
            Debug.Log(gobj.name + " cloth=" + cloth + " m_CharacterStatus=null");
            return false;
        }

        // Status and AI settings flow from the old body's components to the new ones so the new
        // body continues as the same character.
        characterStatus2.DeepCopy(faceCS, true, false);

        spaseCAInew.DeepCopy(spaceCAI);

        newBodyBase.SetActive(true);
        Transform transform2 = newBodyBase.GetComponent<Animator>().GetBoneTransform(HeadBone);
        if (transform2 == null)
        {
            Debug.LogError("m_HeadBone == null");
        }
        //次の移動目的地をコピー
        if (faceCAT != null)
        {
            if (RestoreObj == null)
            {
                faceCATnew.SetNextMove(faceCAT.GetNextMove());
            }
        }

        //次の移動目的地を復元
        if (RestoreObj != null)
        {
            faceCATnew.CopyCompleted(faceCAT.GetNextMove());
        }

        //状態をコピー
        faceCATnew.NowState = faceCAT.NowState;

        //その他コピー
        newBodyBase.GetComponent<ChatEvent>().DeepCopy(faceCCE);
        // The new body takes the old body's exact position and rotation.
        newBodyBase.transform.SetPositionAndRotation(gobj.transform.position, gobj.transform.rotation);

        Vector3 HeadObj_localPosition = HeadObj.transform.localPosition;
        Vector3 glasses_localPosition = Vector3.zero;
        if (glasses != null)
        {
            glasses_localPosition = glasses.transform.localPosition;
        }
        // The face is reparented before the old body is deactivated or destroyed. Destroying a
        // parent destroys its children, so reversing this order would lose the face.
        HeadObj.transform.SetParent(transform2);

        // Gym, Rikujo, Ballet and BaseBall use hard-coded face offsets chosen by the new body's
        // Sex (0 or 1); a male Gym body, for example, puts the face at (0, -0.03, 0) under the
        // head bone. Ballet takes its offset only for Sex 0, so female Ballet falls through to
        // HeadPos like every other outfit.
        if (cloth == Cloth.Gym)
        {
            if (characterStatus2.Sex == 0)
            {
                HeadObj.transform.localPosition = new Vector3(0f, -0.03f, 0f);
            }
            if (characterStatus2.Sex == 1)
            {
                HeadObj.transform.localPosition = new Vector3(-0.002f, 0.0333f, 0.026f);
            }
        }
        else if (cloth == Cloth.Rikujo)
        {
            if (characterStatus2.Sex == 0)
            {
                HeadObj.transform.localPosition = new Vector3(0f, -0.016f, 0f);
            }
            if (characterStatus2.Sex == 1)
            {
                HeadObj.transform.localPosition = new Vector3(0f, -0.0192f, 0.0155f);
            }
        }

        else if (cloth == Cloth.Ballet && characterStatus2.Sex == 0)
        {
            if (characterStatus2.Sex == 0) {
                HeadObj.transform.localPosition = new Vector3(0f, -0.03f, 0f);
            }
            if (characterStatus2.Sex == 1)
            {
                HeadObj.transform.localPosition = new Vector3(0f, 0.01f, 0.0155f);

            }
        }
        else if (cloth == Cloth.BaseBall)
        {
            if (characterStatus2.Sex == 0)
            {
                HeadObj.transform.localPosition = new Vector3(0f, -0.05f, 0f);
            }
            if (characterStatus2.Sex == 1)
            {
                HeadObj.transform.localPosition = new Vector3(0f, -0.0062f, 0.0155f);

            }
        }
        else
        {
            HeadObj.transform.localPosition = characterStatus2.HeadPos;

        }

        // Rotation is zeroed so the face follows the new head bone's axes.
        HeadObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        if (glasses!=null)
        {
            glasses.transform.SetParent(transform2.Find("eyes"));
        }

        // The old body is hidden in every case. It is destroyed only when its name contains
        // "Clone", meaning it was instantiated, so pooled bodies remain for reuse.
        gobj.SetActive(false);
        if ((gobj.name.IndexOf("Clone") >= 0))
        {
            Destroy(gobj);
            gobj = null;
        }
        newBodyBase.SetActive(true);
        // SetPosH receives the position only after the body has been placed and activated.
        characterStatus2.SetPosH(newBodyBase.transform.position);
        // isClothChanged is set only for fresh changes; restores leave it untouched.
        if (RestoreObj == null)
        {
            spaseCAInew.isClothChanged = true;
        }
        // The new body overwrites the old one's slot in its classroom array, and each classroom
        // code subtracts its own base from the ID. For example, classroom 12 with ID 20 lands in
        // Students1_2[3]. Codes other than the six listed change no array.
        int classroomFromID = StudentManager.Instance.GetClassroomFromID(characterStatus2.ID);
        if (classroomFromID == 11)
        {
            StudentManager.Instance.Students1_1[characterStatus2.ID - 1] = newBodyBase;
        }
        if (classroomFromID == 12)
        {
            StudentManager.Instance.Students1_2[characterStatus2.ID - 17] = newBodyBase;
        }
        if (classroomFromID == 21)
        {
            StudentManager.Instance.Students2_1[characterStatus2.ID - 33] = newBodyBase;
        }
        if (classroomFromID == 22)
        {
            StudentManager.Instance.Students2_2[characterStatus2.ID - 49] = newBodyBase;
        }
        if (classroomFromID == 31)
        {
            StudentManager.Instance.Students3_1[characterStatus2.ID - 65] = newBodyBase;
        }
        if (classroomFromID == 32)
        {
            StudentManager.Instance.Students3_2[characterStatus2.ID - 81] = newBodyBase;
        }
        return true;
    }
}
