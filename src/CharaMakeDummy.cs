/*
 * Swaps a prepared replacement character in for the rig this component sits on, carrying its setup
 * across, and then removes the old object. The first Update runs its body only once. It asks
 * CharaMakeManager to build the replacement, passes it to ChangeStart, and records the prefab name
 * and face position in SystemManager's per-character arrays at index CharaNum. ChangeStart moves
 * the jetpack and, outside CharaMake, the face object onto the new rig's bones. It copies ability,
 * IK, health, chat, ragdoll and status settings, then makes the new character the player through
 * ChangeChara or sets it up as an AI character. The old object is destroyed either at once or one
 * second later through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Integrations.EVP;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Abilities.Items;
using Photon.Pun;
using Opsive.ThirdPersonController.Input;

[DisallowMultipleComponent]
public class CharaMakeDummy : MonoBehaviour
{
    /// <summary>
    /// Index into the per-character arrays of SystemManager, CharaMakeManager and
    /// CharaMakeTPCManager. It is serialized, but ChangeStart overwrites it from
    /// SystemManager.m_CharaNum when no CharaMakeManager exists. The Mixamo ragdoll choice reacts
    /// only to 0 and 1.
    /// </summary>
    [SerializeField]
    int CharaNum;

    /// <summary>
    /// Set to true before any other check in Update, so the setup body runs at most once even when
    /// it leaves early.
    /// </summary>
    bool Initialize = false;

    bool LoadGameLaunchInitialize = false;

    // Update is called once per frame
    void Update()
    {
        // Every frame after the first ends here.
        if (Initialize)
        {
            // 初期化終了
            return;
        }

        // 初期化開始
        Initialize = true;

        // With no CharaMakeManager, Update does nothing on this frame or any later one, because
        // Initialize is already true.
        if (CharaMakeManager.Instance == null)
        {
            // CharaMakeでモデル作成でない場合は通らないでOK
            return;
        }

        // トランスフォームからPlayerデータを作る
        CharaMakeManager.Instance.MakeTPC(CharaNum);

        // When no characters were built, this object stays active and nothing is swapped.
        if (CharaMakeTPCManager.Instance.Characters == null)
        {
            // 作成キャラがない場合
            return;
        }

        // 作成したPlayerが参照されるようにセット
        ChangeStart(CharaMakeTPCManager.Instance.Characters[CharaNum]);

        // キャラクターのPrefab名を渡しとく
        SystemManager.Instance.m_CharacterFileName[CharaNum] = SystemManager.Instance.ChangeCharacter[CharaNum].name.Replace("(Clone)", string.Empty);

        // Online, the face child under the new character's head is named from the Photon owner's
        // nickname, PlayerPositionController.m_Type and PlayerIndex. For example, nickname A, type
        // T and index 2 give "A_T_face_2". If that child is absent, the "A_T_face_No_2" variant is
        // read instead.
        if (DestroyManager.Instance.isOnLine)
        {
            // オフラインならTrmが顔にいるはず
            // オンラインなら顔がないかも

            // 顔入れ

            // もしなかったら前ので検索
            if (SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<CharacterStatus>().Headtrm.Find(SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PhotonView>().Owner.NickName + "_" + SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PlayerPositionController>().m_Type.ToString() + "_face_" + DestroyManager.Instance.PlayerIndex) == null)
            {
                SystemManager.Instance.m_CharacterFacePos[CharaNum] = SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<CharacterStatus>().Headtrm.Find(SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PhotonView>().Owner.NickName + "_" + SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PlayerPositionController>().m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex).transform.localPosition;
            }
            else
            {
                // Uses the name that was just found to exist.
                SystemManager.Instance.m_CharacterFacePos[CharaNum] = SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<CharacterStatus>().Headtrm.Find(SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PhotonView>().Owner.NickName + "_" + SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<PlayerPositionController>().m_Type.ToString() + "_face_" + DestroyManager.Instance.PlayerIndex).transform.localPosition;
            }
        }
        else
        {
            //　通常
            SystemManager.Instance.m_CharacterFacePos[CharaNum] = SystemManager.Instance.ChangeCharacter[CharaNum].GetComponent<CharacterStatus>().Headtrm.Find("face(Clone)").transform.localPosition;
        }

        // Hides the old rig once its setup has been handed over. ChangeStart has already destroyed
        // it or scheduled its destruction.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Bone used to find the head on both the old and the new rig when the face object is moved.
    /// </summary>
    HumanBodyBones HeadBone = HumanBodyBones.Head;


    /// <summary>
    /// キャラの切り替え開始
    /// </summary>
    /// <param name="new_Character">ターゲットとなるキャラ</param>
    public void ChangeStart(GameObject new_Character)
    {

        // This must run before any array is indexed with CharaNum. Outside CharaMake, the
        // character slot comes from SystemManager.
        if (CharaMakeManager.Instance == null)
        {
            CharaNum = SystemManager.Instance.m_CharaNum;
        }
        // システムが記憶してたキャラの番号でOKなはず(オンラインは知らない)

        #region ジェットパック取得
        //ジェットパック位置修正
        // Mixamo関連チェック
        bool isMixamoModel = SystemManager.Instance.isMixamoModel(new_Character);


        // BoneNameHips is assigned HumanBodyBones.Spine, and that is the bone the last fallback on
        // the new rig requests.
        HumanBodyBones BoneNameSpine = HumanBodyBones.Spine, BoneNameChest = HumanBodyBones.Chest, BoneNameUpperChest = HumanBodyBones.UpperChest, BoneNameHips = HumanBodyBones.Spine;
        Animator animator = this.GetComponent<Animator>();
        // The JetPack child is searched under this rig's Spine, then Chest, then UpperChest, and
        // the first hit wins.
        Transform SpineTransform = animator.GetBoneTransform(BoneNameSpine).Find("JetPack");
        if (SpineTransform == null)
        {
            SpineTransform = animator.GetBoneTransform(BoneNameChest).Find("JetPack");
        }
        if (SpineTransform == null)
        {
            SpineTransform = animator.GetBoneTransform(BoneNameUpperChest).Find("JetPack");
        }
        if (SpineTransform == null)
        {

            Debug.LogError("JetPackが見つからない！");
        }
        // Saves the jetpack's local pose before it is reparented. Scale is restored as it was, and
        // Default_Pos.x and y feed the fallback-bone placement.
        var Default_Pos = SpineTransform.transform.localPosition;
        var Default_Rot = SpineTransform.transform.localRotation;
        var Defalut_Scale = SpineTransform.transform.localScale;

        // 新Characterのセット
        Animator new_animator = new_Character.GetComponent<Animator>();
        // The new parent is the new rig's Chest, else UpperChest, else the BoneNameHips bone, with
        // hipsSet marking that last case.
        Transform new_SpineTransform = new_animator.GetBoneTransform(BoneNameChest);
        if (new_SpineTransform == null)
        {
            new_SpineTransform = new_animator.GetBoneTransform(BoneNameUpperChest);
        }
        // さらになにもなくて Hipsにくっつけるパターン
        bool hipsSet = false;
        if (new_SpineTransform == null)
        {
            new_SpineTransform = new_animator.GetBoneTransform(BoneNameHips);
            hipsSet = true;
        }
        if (new_SpineTransform == null)
        {
            Debug.LogError("JetPackのSetParent先Trmが見つからない！");
        }

        // SetParent keeps the world pose, but local scale, position and rotation are overwritten
        // right after, so the result does not depend on where either rig stands.
        SpineTransform.SetParent(new_SpineTransform);
        SpineTransform.localScale = Defalut_Scale;
        // Default offset used when the jetpack hangs from a chest bone.
        SpineTransform.localPosition = new Vector3(0, -1.24f, -0.04f);
        SpineTransform.localRotation = Quaternion.identity;

        // hipsにセットした
        // Vector(x,y+0.1f,z-0.06f)
        if (hipsSet)
        {
            
                // Fallback-bone placement keeps the old x, raises y by 0.1 and fixes z. For
                // example, Default_Pos (0, 0.5, 0.1) becomes (0, 0.6, -0.02).
                SpineTransform.localPosition = new Vector3(Default_Pos.x, Default_Pos.y + 0.1f, -0.02f);
                SpineTransform.localRotation = Quaternion.identity;
            
        }

        // These name checks run after the fallback-bone adjustment, so they override it. "2_"
        // anywhere in the name moves the jetpack to (0, -1.12, 0.1) and keeps the rotation. The
        // first matching branch wins.
        if (new_Character.name.IndexOf("2_") >= 0)
        {
            SpineTransform.localPosition = new Vector3(0, -1.12f, 0.1f);
        }
        else if (new_Character.name.IndexOf("enji_otoko") >= 0 || new_Character.name.IndexOf("kickbox (") >= 0 || new_Character.name.IndexOf("kyudo_otoko") >= 0 || new_Character.name.IndexOf("ninja_otoko") >= 0 || new_Character.name.IndexOf("sentai_otoko") >= 0 || new_Character.name.IndexOf("swim_otoko") >= 0 || new_Character.name.IndexOf("taxid") >= 0 || new_Character.name.IndexOf("yoroi") >= 0 || new_Character.name.IndexOf("otoko_shifuku__jaket") >= 0 || new_Character.name.IndexOf("otoko_shifuku__tanpan") >= 0 || new_Character.name.IndexOf("otoko_shifuku__tshirts") >= 0)
        {
            // Each listed name substring gets this shared offset with rotation reset.
            SpineTransform.localPosition = new Vector3(0, -1.14f, 0);
            SpineTransform.localRotation = Quaternion.identity;
        }

        // The reparented object must have direct children "JetPackFire" and "JetPack" carrying
        // these components. They are handed to the new character's Fly ability.
        JetPackFireN.JetPackFire jetpackfire = SpineTransform.Find("JetPackFire").GetComponent<JetPackFireN.JetPackFire>();
        JetPackOpenClose jetpackopen = SpineTransform.Find("JetPack").GetComponent<JetPackOpenClose>();
        new_Character.GetComponent<Fly>().SetJetPack(jetpackfire, jetpackopen);

        #endregion

        #region 足音SE取得
        CharacterFootsteps Footsteps = this.GetComponent<CharacterFootsteps>();
        CharacterFootsteps newFootsteps = new_Character.GetComponent<CharacterFootsteps>();


        #endregion

        #region 「座る」動作の高さを変更 

        // キャラによって身長が小さいのは低く、大きいのは高くする
        Sit psit = this.GetComponent<Sit>();
        Sit nSit = new_Character.GetComponent<Sit>();
        // The checks use IndexOf > 0, so a name that begins with "_dog" or "_cat" does not count.
        // Pets and Mixamo models get Middle1, and every other model takes this rig's sit height.
        if ((new_Character.name.IndexOf("_dog") > 0) || (new_Character.name.IndexOf("_cat") > 0) || isMixamoModel)
        {
            // ペット類は MiddleHeight にしてしまう
            nSit.SetHeight(Sit.CharacterHeightTypeID.Middle1);
        }
        else
        {
            nSit.SetHeight(psit.GetHeight());
        }
        // Copies the prompt text, indicator and start/stop types, so sitting is triggered and
        // announced as it was on the old rig.
        nSit.m_TextIndicator = psit.m_TextIndicator;
        nSit.SetIndicator(psit.GetIndicator());
        nSit.StartType = psit.StartType;
        nSit.StopType = psit.StopType;

        #endregion

        #region 「乗る」動作のセットアップ 

        Ride pride = this.GetComponent<Ride>();
        Ride nRide = new_Character.GetComponent<Ride>();
        // Ride is added when the new character lacks it. SegwayRide, Sleep, Carry, EnemyHitTrigger
        // and AIAgent are handled the same way further down.
        if (nRide == null)
        {
            nRide = new_Character.AddComponent<Ride>();
        }
        // Ride, GenericAction, SegwayRide, Sleep and Carry are all bound to the same "Action"
        // input name here.
        nRide.InputName = "Action";
        nRide.m_TextIndicator = pride.m_TextIndicator;

        nRide.SetIndicator(pride.GetIndicator());

        #endregion

        #region 「乗車する」動作のセットアップ 

        DriveEdyVehicle pdrive = this.GetComponent<DriveEdyVehicle>();
        DriveEdyVehicle ndrive = new_Character.GetComponent<DriveEdyVehicle>();
        ndrive.m_TextIndicator = pdrive.m_TextIndicator;
        // The vehicle layer mask is copied along with the prompt, so the new character detects the
        // same vehicles.
        ndrive.m_VehicleLayer = pdrive.m_VehicleLayer;

        ndrive.SetIndicator(pdrive.GetIndicator());

        #endregion

        #region 「汎用アクション」動作のセットアップ 

        GenericAction pga = this.GetComponent<GenericAction>();
        GenericAction nga = new_Character.GetComponent<GenericAction>();
        // TextIndicatorが空で、pgaが Null じゃない場合 nga.TextIndicatorが空になってしまうので、、、
        if (pga != null)
        {
            // Only copies prompt fields when the old rig has a GenericAction.
            nga.m_TextIndicator = pga.m_TextIndicator;
            nga.m_text = pga.m_text;
        }

        if (pga != null)
        {
            nga.SetIndicator(pga.GetIndicator());
        }
        nga.StartType = pga.StartType;
        nga.StopType = pga.StopType;
        nga.StopOnSitEnd = pga.StopOnSitEnd;

        nga.InputName = "Action";

        #endregion

        #region 「拾う」動作のセットアップ 

        PickupItem ppi = this.GetComponent<PickupItem>();
        PickupItem npi = new_Character.GetComponent<PickupItem>();
        // Only the pickup prompt and indicator carry over.
        npi.m_TextIndicator = ppi.m_TextIndicator;
        npi.SetIndicator(ppi.GetIndicator());

        #endregion

        #region 「ジェットパック:空を飛ぶ」

        Fly pfly = this.GetComponent<Fly>();
        Fly nfly = new_Character.GetComponent<Fly>();
        // Only the speed is copied here. The jetpack parts were attached earlier through
        // Fly.SetJetPack.
        nfly.m_FlySpeed = pfly.m_FlySpeed;
        #endregion

        #region 「潜る」動作

        Dive pdive = this.GetComponent<Dive>();
        Dive ndive = new_Character.GetComponent<Dive>();
        // Minimum dive depth and collider height adjustment are copied through their accessors.
        ndive.SetMinDiveDepth(pdive.GetMinDiveDepth());
        ndive.SetColliderHeight(pdive.GetColliderHeightAdjustment());
        #endregion

        #region 「Swim」動作のセットアップ 
        Swim pswim = this.GetComponent<Swim>();
        Swim nswim = new_Character.GetComponent<Swim>();
        // Swim depth carries over.
        nswim.SetSwimDepth(pswim.GetSwimDepth());
        #endregion

        #region 「SegwayRide」動作のセットアップ 

        SegwayRide pseg = this.GetComponent<SegwayRide>();
        SegwayRide nseg = new_Character.GetComponent<SegwayRide>();
        if (nseg == null)
        {
            nseg = new_Character.AddComponent<SegwayRide>();
        }

        nseg.m_TextIndicator = pseg.m_TextIndicator;
        nseg.SetIndicator(pseg.GetIndicator());
        nseg.StartType = pseg.StartType;
        nseg.StopType = pseg.StopType;
        nseg.InputName = "Action";

        #endregion

        #region 「Sleep」動作のセットアップ 

        Sleep psleep = this.GetComponent<Sleep>();
        Sleep nsleep = new_Character.GetComponent<Sleep>();
        if (nsleep == null)
        {
            nsleep = new_Character.AddComponent<Sleep>();
        }

        nsleep.m_TextIndicator = psleep.m_TextIndicator;
        nsleep.SetIndicator(psleep.GetIndicator());
        nsleep.StartType = psleep.StartType;
        nsleep.StopType = psleep.StopType;
        nsleep.InputName = "Action";

        #endregion

        #region 「Carry」動作のセットアップ 

        Carry pcarry = this.GetComponent<Carry>();
        Carry ncarry = new_Character.GetComponent<Carry>();
        if (ncarry == null)
        {
            ncarry = new_Character.AddComponent<Carry>();
        }

        ncarry.m_TextIndicator = pcarry.m_TextIndicator;
        ncarry.SetIndicator(pcarry.GetIndicator());
        ncarry.StartType = pcarry.StartType;
        ncarry.StopType = pcarry.StopType;
        ncarry.InputName = "Action";

        #endregion

        #region 「IK」動作のセットアップ 

        CharacterIK pik = this.GetComponent<CharacterIK>();
        CharacterIK nik = new_Character.GetComponent<CharacterIK>();
        // Hand IK weight is copied from the old rig, while head and eye weights are forced to zero
        // below.
        nik.SetHandWeight(pik.GetHandWeight());

        // 取り敢えず頭と目は一回切っとく。本来なら切った方がいいかも
        nik.SetHeadWeight(0);
        nik.SetEyesWeight(0);

        #endregion

        #region ChatEvent関連
        ChatEvent pChat = this.GetComponent<ChatEvent>();
        ChatEvent nChat = new_Character.GetComponent<ChatEvent>();
        // ChatEvent copies its own state from the old rig's instance.
        nChat.DeepCopy(pChat);

        #endregion

        #region Die 担当
        Die pDie = this.GetComponent<Die>();
        Die nDie = new_Character.GetComponent<Die>();

        // Only the death sound is copied.
        nDie.m_DieSound = pDie.m_DieSound;

        #endregion


        // Respawning is switched off on the old rig and, further down, on the new one.
        this.GetComponent<CharacterRespawner>().enabled = false;

        EnemyHitTrigger pEHT = this.GetComponent<EnemyHitTrigger>();
        EnemyHitTrigger nEHT = new_Character.GetComponent<EnemyHitTrigger>();
        if (nEHT == null)
        {
            nEHT = new_Character.AddComponent<EnemyHitTrigger>();
        }

        #region LookAt 設定 

        bool isLookAt = (this.GetComponent<RootMotion.FinalIK.LookAtIK>() != null) ? true : false;


        new_Character.GetComponent<CharacterRespawner>().enabled = false;

        CharacterHealth pHealth = this.GetComponent<CharacterHealth>();
        // The new character starts with current health equal to the old MaxHealth. The next block
        // also copies MaxShield and fills the shield to it.
        CharacterHealth nHealth = new_Character.GetComponent<CharacterHealth>();
        nHealth.MaxHealth = pHealth.MaxHealth;
        nHealth.SetCurrentHealth(pHealth.MaxHealth);
        nHealth.SetDamageSound(pHealth.GetDamageSound());


        CharacterHealth phealth = this.GetComponent<CharacterHealth>();
        CharacterHealth nhealth = new_Character.GetComponent<CharacterHealth>();
        nhealth.MaxHealth = phealth.MaxHealth;
        nhealth.MaxShield = phealth.MaxShield;
        nhealth.SetShieldAmount(nhealth.MaxShield);

        #endregion

        // Inside CharaMake, the name fields come from CharaMakeManager's arrays at CharaNum.
        // Otherwise the whole status is copied from SystemManager.m_CharacterStatus with the flags
        // true and false.
        CharacterStatus nCS = new_Character.GetComponent<CharacterStatus>();
        if (CharaMakeManager.Instance != null)
        {
            nCS.Name = CharaMakeManager.Instance.Cname[CharaNum];
            nCS.NameChange = CharaMakeManager.Instance.CnameChange[CharaNum];
        }
        else
        {
            nCS.DeepCopy(SystemManager.Instance.m_CharacterStatus, true, false);
        }

        // ラグ人形もMixamoは別参照で作って渡す
        if (isMixamoModel)
        {
            // Mixamo models take a shared ragdoll: slot 0 gets MixamoRagdollBoy and slot 1 gets
            // MixamoRagdollGirl. Any other slot gets no RagdollSet call.
            if (CharaNum == 0)
            {
                new_Character.GetComponent<RagdollGenerater>().RagdollSet(SystemManager.Instance.MixamoRagdollBoy);
            }
            if (CharaNum == 1)
            {
                new_Character.GetComponent<RagdollGenerater>().RagdollSet(SystemManager.Instance.MixamoRagdollGirl);
            }
        }
        else
        {
            // Other models reuse the ragdoll data held by this rig's RagdollGenerater.
            new_Character.GetComponent<RagdollGenerater>().RagdollSet(this.GetComponent<RagdollGenerater>().RagdollCopy);
        }



        // Records the new character in its slot before the branch below. ChangeChara writes the
        // same slot again.
        SystemManager.Instance.ChangeCharacter[CharaNum] = new_Character;


        // The "Player" tag on the old rig decides whether the new character becomes the controlled
        // player or an AI-driven one.
        if (this.CompareTag("Player"))
        {
            // ChangeChara redirects SystemManager's player references first, so
            // ChangeSelectCharacter below sees the new character.
            ChangeChara(new_Character, CharaNum);


            new_Character.tag = "Player";
            SystemManager.Instance.ChangeSelectCharacter(CharaNum);

            // The player does not run CharacterAI. The old rig's NavMesh components are switched
            // off as well.
            new_Character.GetComponent<CharacterAI>().enabled = false;
            this.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

            this.GetComponent<NavMeshAgentBridge>().enabled = false;
        }
        else
        {
            // ノンプレイヤーキャラ(AI動作する キャラ)
            this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            // キャラクターを一旦ノンプレイヤーに
            new_Character.tag = "Character 1";
            // AI branch: the new character runs CharacterAI with input, controller, IK and
            // inventory handlers disabled.
            new_Character.GetComponent<CharacterAI>().enabled = true;
            new_Character.GetComponent<CharacterIK>().enabled = false;

            new_Character.GetComponent<ControlFreak2Input>().enabled = false;
            new_Character.GetComponent<ControllerHandler>().enabled = false;
            // The input-disable event goes to this old rig, not to the new character.
            EventHandler.ExecuteEvent<bool>(this.gameObject, "OnAllowGameplayInput", false);
            // The agent is disabled before SetPositionAndRotation, so the new character takes this
            // rig's pose directly.
            new_Character.GetComponent<NavMeshAgent>().updatePosition = false;

            new_Character.GetComponent<NavMeshAgent>().enabled = false;
            new_Character.transform.SetPositionAndRotation(this.transform.position, this.transform.rotation);

            new_Character.GetComponent<CharacterIK>().enabled = false;
            new_Character.GetComponent<InventoryHandler>().enabled = false;
        }


        #region Mixamo専用処理
        // キャラが変わって また　IKが再生成された時に　顔が出来るはずデス

        if (CharaMakeManager.Instance == null)
        {
            // Face transfer runs only outside CharaMake. The animator is enabled so the head bone
            // can be queried. Any early return below also skips AIAgent setup, GetShape and the
            // destruction of this object.
            Animator Q_animator = this.GetComponent<Animator>();
            Q_animator.enabled = true;

            Transform Headtrm;
            Headtrm = Q_animator.GetBoneTransform(HeadBone);
            if (Headtrm == null)
            {
                Debug.LogError("Headtrm==null gobj.name=" + gameObject.name);
                return;
            }
            // Offline, the face keeps the default "face(Clone)" name. Online, the name is built
            // from the owner nickname, CurrentPlayerSix and PlayerIndex, or falls back to the
            // "_face_No_" form built from m_Type.
            string Face_name = "face(Clone)";
            Transform HeadObj;
            if (DestroyManager.Instance.isOnLine)
            {
                // GameObject.Find returns an active object with this name from anywhere in the
                // scene, not just under the new character.
                GameObject targetCharacter = GameObject.Find(new_Character.name);
                GameObject objPlayerSix = GameObject.Find(targetCharacter.GetComponent<PhotonView>().Owner.NickName + "_" + DestroyManager.Instance.CurrentPlayerSix + "_face_" + DestroyManager.Instance.PlayerIndex);
                if (objPlayerSix == null)
                {
                    Face_name = targetCharacter.GetComponent<PhotonView>().Owner.NickName + "_" + targetCharacter.GetComponent<PlayerPositionController>().m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex;
                }
                else
                {
                    Face_name = objPlayerSix.name;
                }
            }

            if (DestroyManager.Instance.isOnLine)
            {
                // Online faces are searched scene-wide; offline faces are searched only among the
                // direct children of this rig's head bone.
                HeadObj = GameObject.Find(Face_name).transform;
            }
            else
            {
                HeadObj = Headtrm.Find(Face_name);
            }

            if (HeadObj == null)
            {
                Debug.LogError("HeadObj==null  NotFound \"face\" Headボーンにfaceオブジェクトがない1");
                return;
            }

            GameObject fgobj = HeadObj.gameObject;//

            if (fgobj == null)
            {
                Debug.LogError("HeadObj==null  NotFound \"face\" Headボーンにfaceオブジェクトがない2");
                return;
            }
            Transform new_Headtrm;
            new_Headtrm = new_Character.GetComponent<Animator>().GetBoneTransform(HeadBone);
            // SetParent keeps the world pose. The local position is then replaced by one of the
            // branches below, except when Sex is neither 0 nor 1 on a named body.
            fgobj.transform.SetParent(new_Headtrm);
            Vector3 trm = fgobj.transform.localPosition;
            // In the player branch, ChangeChara has already pointed m_CharacterStatus at the new
            // character's status, which was filled from the previous one.
            CharacterStatus PCS = SystemManager.Instance.m_CharacterStatus;

            // Scale rules: an old sentai rig resets the scale to one, and a new sentai rig then
            // halves it. Going from sentai to sentai therefore ends at 0.5.
            if (Q_animator.name.IndexOf("sentai") >= 0)
            {
                fgobj.transform.localScale = Vector3.one;
            }

            // Face offsets are chosen by the first matching name substring, and Sex 0 and Sex 1
            // each have their own offset. Unmatched names use the stored HeadPos.
            if (new_Character.name.IndexOf("sentai") >= 0)
            {
                fgobj.transform.localScale = Vector3.one / 2;
            }
            else if (new_Character.name.IndexOf("Boku") >= 0 || new_Character.name.IndexOf("tamakiItokoBody") >= 0)
            {
                if (PCS.Sex == 0) { fgobj.transform.localPosition = new Vector3(0, -0.022f, -0.016f); }
                if (PCS.Sex == 1) { fgobj.transform.localPosition = new Vector3(0, 0.0333f, 0.026f); ; }
            }
            else if (new_Character.name.IndexOf("Jaji") >= 0 || new_Character.name.IndexOf("Gym") >= 0)
            {
                if (PCS.Sex == 0) { fgobj.transform.localPosition = new Vector3(0, -0.018f, -0.0206f); }
                if (PCS.Sex == 1) { fgobj.transform.localPosition = new Vector3(0, 0.045f, -0.0062f); }
            }
            else if (new_Character.name.IndexOf("Rikujo") >= 0)
            {
                if (PCS.Sex == 0) { fgobj.transform.localPosition = new Vector3(0, -0.016f, 0); }
                if (PCS.Sex == 1) { fgobj.transform.localPosition = new Vector3(0, -0.0192f, 0.0155f); }
            }
            else if (new_Character.name.IndexOf("Hakutyo") >= 0)
            {
                if (PCS.Sex == 0) { fgobj.transform.localPosition = new Vector3(0, -0.016f, 0); }
                if (PCS.Sex == 1) { fgobj.transform.localPosition = new Vector3(0, 0.0336f, -0.0062f); }
            }
            else if (new_Character.name.IndexOf("Swim") >= 0 || new_Character.name.IndexOf("swim") >= 0)
            {
                if (PCS.Sex == 0) { fgobj.transform.localPosition = new Vector3(0, -0.003f, 0); }
                if (PCS.Sex == 1) { fgobj.transform.localPosition = new Vector3(0, 0.0336f, -0.0062f); }
            }
            else
            {
                fgobj.transform.localPosition = PCS.HeadPos;
            }

            // The face's local rotation is reset, whatever the branch.
            fgobj.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // LookAt 復旧のために必要 ここでCharacterStatusのLookAtを間接的に見ているけど、キャラ切り替え前のIKのLookAtと比較するのでOKだと思う
            new_Character.GetComponent<CharacterAI>().DeepCopy(this.GetComponent<CharacterAI>());

        }
        #endregion

        #region AIAgent処理というか消去
        // Whether it is found or added, the AIAgent ends up disabled.
        AIAgent ai = new_Character.GetComponent<AIAgent>();
        if (ai != null)
        {
            ai.enabled = false;//CharaMakeにてベースはオフ
        }
        else
        {
            ai = new_Character.AddComponent<AIAgent>();
            ai.enabled = false; // CharaMakeにてベースはオフ
        }
        #endregion

        // Runs after the status copy above, so it works on the copied values.
        nCS.GetShape();

        if (CharaMakeManager.Instance != null)
        {
            // Invoke is given the method name as a string, so renaming that method stops the
            // delayed call without a compile error.
            Invoke("WeaponLoadAndDestroyInvoke", 1f); // 二人分を保持させるために1秒遅らせる
        }
        else
        {
            // Outside CharaMake, weapons are handed over and this object is destroyed in the same
            // frame.
            WeaponLoadAndDestroy();
        }

        // The new character's rotation speed is fixed at 15 instead of being copied from the old
        // rig.
        new_Character.GetComponent<RigidbodyCharacterController>().RotationSpeed = 15f;
    }

    /// <summary>
    /// WeaponsLoadAndDestroy を 一秒遅らせて呼ぶためだけのもの
    /// </summary>
    void WeaponLoadAndDestroyInvoke()
    {
        // セーブデータロードの場合
        if (SaveGameManager.Instance.LoadFlag)
        {
            // When a save is being loaded, the saved weapons for this slot are applied before the
            // shop check.
            SaveGameManager.Instance.LoadHasWeapon(CharaNum);
        }

        // 武器セット
        StudentManager.Instance.WeaponShopCheck();

        // オリジナル削除
        if (gameObject.GetComponent<PhotonView>())
        {
            // Networked objects go through PhotonNetwork.Destroy so the removal is sent over the
            // network; others use a local Destroy.
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// 武器の状態をセーブから復活させる
    /// このオブジェクトを削除する
    /// </summary>
    void WeaponLoadAndDestroy()
    {
        // Passes 1f to SaveGameManager for weapon restoration, then destroys this object in the
        // same call.
        SaveGameManager.Instance.WeaponReflectAfter(1f);

        // オリジナル削除
        if (gameObject.GetComponent<PhotonView>())
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region ChangeChara 
    // 旧プレイヤーと新キャラの交代(ロード) 
    void ChangeChara(GameObject new_Character, int CharaNum)
    {
        // Old rig's animator. Its enabled state later decides whether the new body gets physics.
        Animator Q_animator = this.GetComponent<Animator>();

        // 旧プレイヤーの操作停止 もともとプレイヤーじゃない可能性があるので
        if (this.GetComponent<ControlFreak2Input>())
        {
            // Disables the old rig's input only when it has that component.
            this.GetComponent<ControlFreak2Input>().enabled = false;
        }

        EventHandler.ExecuteEvent<bool>(this.gameObject, "OnAllowGameplayInput", false);
        this.GetComponent<ControllerHandler>().enabled = false;
        this.GetComponent<InventoryHandler>().enabled = false;

        Q_animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        this.tag = "Character 1";
        // m_Character still points to the previous player here, so this freezes that body before
        // the reference moves.
        SystemManager.Instance.m_Character.GetComponent<Rigidbody>().isKinematic = true;
        // The old rig gets LookAtIK back when its status asks for it, since its CharacterIK is
        // disabled right after.
        if (this.GetComponent<CharacterStatus>().LookAt == true)
        {
            if (this.gameObject.HasComponent<RootMotion.FinalIK.LookAtIK>())
            {
                this.GetComponent<RootMotion.FinalIK.LookAtIK>().enabled = true;
            }
        }
        this.GetComponent<CharacterIK>().enabled = false;

        // 新キャラの有効化
        // 位置と向きだけ変わらぬように

        new_Character.transform.localPosition = SystemManager.Instance.m_Character.transform.localPosition;
        // Copies the local pose from the current player before the m_Character reference is
        // replaced, which is why this order matters.
        new_Character.transform.localRotation = SystemManager.Instance.m_Character.transform.localRotation;
        new_Character.SetActive(true);

        new_Character.tag = "Player";
        MonoBehaviour Schedular = MonoBehaviour.FindObjectOfType<Scheduler>();
        // Switching Scheduler off and on calls its OnDisable and OnEnable, if it defines them.
        Schedular.enabled = false;
        Schedular.enabled = true;

        // From here on, every m_Character reference means the new character.
        SystemManager.Instance.m_Character = new_Character;
        SystemManager.Instance.m_CharacterController = new_Character.GetComponent<RigidbodyCharacterController>();
        SystemManager.Instance.m_CharacterInventory = new_Character.GetComponent<Inventory>();
        SystemManager.Instance.m_CharacterAnimatorMonitor = new_Character.GetComponent<AnimatorMonitor>();
        SystemManager.Instance.m_CameraController.Character = new_Character;
        SystemManager.Instance.m_CameraController.Anchor = new_Character.transform;
        // The camera's death anchor follows the new head bone, and its fade transform follows the
        // new chest bone.
        SystemManager.Instance.m_CameraController.DeathAnchor = new_Character.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
        SystemManager.Instance.m_CameraController.FadeTransform = new_Character.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Chest);

        SystemManager.Instance.ChangeCharacter[CharaNum] = new_Character;

        if (SystemManager.Instance.m_Character.HasComponent<RootMotion.FinalIK.LookAtIK>())
        {
            SystemManager.Instance.m_Character.GetComponent<RootMotion.FinalIK.LookAtIK>().enabled = false;
        }

        SystemManager.Instance.m_CharacterAnimatorMonitor.PlayDefaultStates();
        // Snaps the camera to its new anchor at once.
        SystemManager.Instance.m_CameraController.ImmediatePosition();
        SystemManager.Instance.m_CharacterStatus = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>();

        // The new player always animates, while the old rig was set to CullUpdateTransforms above.
        SystemManager.Instance.m_Character.GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate; // 20210826 データちゃんと移されてるのが分かったので、これに戻す

        if (SystemManager.Instance.m_Character.HasComponent<NavMeshAgentBridge>())
        {
            // Tests m_Character, which is now new_Character, so the check and the disables apply
            // to the same object.
            new_Character.GetComponent<NavMeshAgentBridge>().enabled = false;
            new_Character.GetComponent<NavMeshAgent>().enabled = false;
        }
        if (SystemManager.Instance.m_Character.HasComponent<CharacterAI>())
        {
            SystemManager.Instance.m_Character.GetComponent<CharacterAI>().enabled = false;
        }

        if (SystemManager.Instance.m_Character.GetComponent<ControlFreak2Input>() != null)
        {
            // Re-enables input on the new player when it has that component.
            SystemManager.Instance.m_Character.GetComponent<ControlFreak2Input>().enabled = true;
        }
        SystemManager.Instance.m_Character.GetComponent<ControllerHandler>().enabled = true;

        SystemManager.Instance.m_CameraController.Deactivate();

        // Health UI now tracks the new character.
        SystemManager.Instance.m_HealthMonitor.AttachCharacter(SystemManager.Instance.m_Character);

        SystemManager.Instance.CameraStateReset();

        SystemManager.Instance.GetSkinnedMeshRenderer();

        SystemManager.Instance.m_Fly = SystemManager.Instance.m_Character.GetComponent<Fly>();

        SystemManager.Instance.m_Character.SetActive(true);

        // ブロブシャドウ 配置転換 影は消します
        Transform Hips = SystemManager.Instance.m_Character.transform.Find("root");
        // Transform.Find with a plain name checks only direct children: first "root", then
        // "mixamorig:Hips".
        if (Hips == null)
        {
            Hips = SystemManager.Instance.m_Character.transform.Find("mixamorig:Hips");
        }
        Projector proj = Hips.GetComponentInChildren<Projector>();
        if (proj != null)
        {
            // Removes the model's own Projector shadow before the shared blob shadow is attached.
            Destroy(proj); // 影を消します
        }

        if (Hips == null) Debug.LogError("見つからない");

        // The shared blob shadow moves under the hips, at a local height of Stature divided by
        // 100. It is rotated 90 degrees on X and scaled to zero.
        SystemManager.Instance.BlobShadow.transform.SetParent(Hips.transform);
        SystemManager.Instance.BlobShadow.transform.localPosition = new Vector3(0, SystemManager.Instance.m_CharacterStatus.Stature / 100, 0);
        SystemManager.Instance.BlobShadow.transform.localRotation = Quaternion.Euler(90, 0, 0);
        SystemManager.Instance.BlobShadow.transform.localScale = new Vector3(0, 0, 0);

        // Gameplay input is allowed only after the new character is fully wired up.
        EventHandler.ExecuteEvent<bool>(SystemManager.Instance.m_Character, "OnAllowGameplayInput", true);

        //もしアニメーターがオンなら
        if (Q_animator.enabled == true)
        {
            // 新しいキャラも剛体床程よし
            SystemManager.Instance.m_Character.GetComponent<Rigidbody>().isKinematic = false;
        }

        // ControllerHandler is enabled here a second time.
        SystemManager.Instance.m_Character.GetComponent<ControllerHandler>().enabled = true;

        // 行動アナウンスを消去してみる
        if (SystemManager.Instance.m_AbilityIndicatorTexts != null)
        {
            // GetComponentsInChildren without arguments skips inactive children, so only visible
            // texts are listed. Each of them is hidden so the old rig's prompts do not linger.
            Text[] txts = SystemManager.Instance.m_AbilityIndicatorTexts.GetComponentsInChildren<Text>();

            // For this one-dimensional array, GetLength(0) equals Length.
            for (int i=0; i < txts.GetLength(0); i++) {
                if (txts[i].gameObject.activeSelf)
                {
                    txts[i].gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion
}
