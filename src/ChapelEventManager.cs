/*
 * Spawns a wedding scene (bride, groom, and seated male and female guests) while the game clock is
 * inside an evening window and the tracked position is inside a box, and removes it afterwards.
 * CharacterBeginCheck is meant to be called repeatedly from outside; it starts the CharacterShow
 * coroutine, which spawns everyone over several frames and then enables Update. Update watches the
 * Health of the bride and groom and clears the Event_Wedding1 mission once both are at zero.
 * CharacterHide destroys every spawned object and resets Showed so the scene can be shown again.
 */
using UnityEngine;
using System.Collections;
using Opsive.ThirdPersonController;
using System.Collections.Generic;

public class ChapelEventManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other code can reach this manager without holding a reference.
    /// </summary>
    public static ChapelEventManager Instance;

	//花嫁花婿生成位置
	private Vector3	PosMuko;
	/// <summary>
	/// Copied in Awake from the scene-placed bride and groom, before CharacterShow replaces those
	/// references with spawned instances.
	/// </summary>
	private Vector3	PosYome;

    [SerializeField]
	private GameObject	Hanayome    = null;	//花嫁
    [SerializeField]
    private GameObject	Hanamuko    = null;	//花婿

    //参列者用
    private List<GameObject>    Man = new List<GameObject>();
    /// <summary>
    /// Guest instances in seat order; index i lines up with PosMan/PosWoman, SitObjMan/SitObjWoman
    /// and the guest text arrays at index i.
    /// </summary>
    private List<GameObject>	Woman = new List<GameObject>();

    [SerializeField]
    private Transform[]			PosMan   = null;	// 参列者座標(男)
    [SerializeField]
    private Transform[]			PosWoman = null;	// 参列者座標(女)

    [SerializeField]
    private SitObject[]         SitObjWoman = null;	// 参列者女椅子
    [SerializeField]
    private SitObject[]         SitObjMan = null;	// 参列者男椅子

    private string HanayomeFilePath   = "Enemy/MobGirl_Weding2";         //花嫁
    private string HanamukoFilePath   = "Enemy/taxido_white";            //花婿
    private string SanretuWomanFilePath     = "Character/2_sifuku_yellow_onepi (Chapel)";   //参列者女
    private string SanretuManfilePath       = "Character/Yakuza2_FBX_LOD3MNeckTieWhiteBody (Chapel)";       //参列者男
    //参列者女性一言
    private string[] SanretuWomanTxt =
        {
        "",
        "",
        "",
        "",
        "",
        "",
        "いつまでやってるのかな。",
        "おなかすいた･･･。",
        "絶対結婚してやる！！",
        "ブーケトスまだかな。"
        };
    //参列者紳士
    private string[] SanretuManTxt =
        {
        "",
        "",
        "すぐ別れるほうに1万円かける。",
        "",
        "",
        "",
        "",
        "",
        };

    [SerializeField]
    private Material[]      SanretuWomanMate = null;//ドレスの色

    private bool                    Showed;		//出現したかどうか
    /// <summary>
    /// Set on the first check inside the time window so the event notice is shown once; nothing
    /// here clears it again.
    /// </summary>
    private bool                    EventBegined;	//イベントが始まっているかどうか
	private bool					Clear;			//クリアしたか

    /// <summary>
    /// Filled with the Health of the spawned bride and groom; Update treats the event as cleared
    /// when every entry is at zero or below.
    /// </summary>
    [SerializeField]
    List<Health>                m_EnemyHealth = new List<Health>(); // 破壊対象のオブジェクトの耐久力

    void Awake()
    {
        Instance = this;

        PosMuko = Hanamuko.transform.position;
        PosYome = Hanayome.transform.position;

        // Update stays off until the end of CharacterShow, so the health check starts only after
        // everyone is placed.
        enabled = false;
    }

    public void CharacterBeginCheck()
    {
        // GameTime is in seconds here: 64800 / 3600 = 18 and 75600 / 3600 = 21, matching the
        // 18:00-21:00 notice text; both ends are exclusive.
        if(SystemManager.Instance.GameTime > 64800f && SystemManager.Instance.GameTime < 75600f)
        {

            if(!EventBegined)
            {
                EventBegined = true;

                // No notice is shown once the wedding mission has already been completed.
                if(!TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Wedding1))
                    SystemManager.Instance.ShowEventNotice(SingletonMonoBehaviour<Localize>.Instance.FindEvent("ウエディングチャペルで挙式!") + "\n18:00-21:00");
            }
            // Spawning starts only while Mx is between 250 and 321, Mz is between -229 and -54 and
            // My is above 5.9, all exclusive bounds.
            if(SystemManager.Instance.Mx > 250.0f && SystemManager.Instance.My > 5.9f && SystemManager.Instance.Mz > -229.0f && SystemManager.Instance.Mx < 321.0f && SystemManager.Instance.Mz < -54.0f)
            {
                // Showed is set first thing in CharacterShow, so calls made during its waits do
                // not start a second spawn.
                if(!Showed)
                {
                    StartCoroutine(CharacterShow());
                }
            }
        }
        else
        {
            // CharacterHide may return without removing anything; Showed then stays true and
            // removal is retried on the next call.
            if(Showed)
                CharacterHide();
        }
    }

    public IEnumerator CharacterShow()
    {
        Showed = true;

        {
            //花嫁生成
            Hanayome = Instantiate(Resources.Load<GameObject>(HanayomeFilePath));
            // Spawned at the position saved in Awake; from here on the field refers to the new
            // instance, which ResetCharacter and CharacterHide use.
            Hanayome.transform.position = PosYome;

            Hanayome.GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollGirlMixamo;

            // With friendly fire off the couple is tagged Enemy on layer 30, otherwise Character 1
            // on layer 31; the groom below follows the same rule.
            if(!SaveGameManager.Instance.FriendlyFire)
            {
                Hanayome.tag = "Enemy";
                Hanayome.layer = 30;
            }
            else
            {
                Hanayome.tag = "Character 1";
                Hanayome.layer = 31;
            }
            Hanayome.SetActive(true);

            yield return new WaitForSeconds(0.01f);
            //花婿生成
            Hanamuko = Instantiate(Resources.Load<GameObject>(HanamukoFilePath));
            Hanamuko.transform.position = PosMuko;

            Hanamuko.GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;

            if(!SaveGameManager.Instance.FriendlyFire)
            {
                Hanamuko.tag = "Enemy";
                Hanamuko.layer = 30;
            }
            else
            {
                Hanamuko.tag = "Character 1";
                Hanamuko.layer = 31;
            }
            Hanamuko.SetActive(true);

            yield return new WaitForSeconds(0.01f);

            // These two are the only entries the mission check in Update looks at.
            m_EnemyHealth.Add(Hanayome.GetComponent<Health>());
            m_EnemyHealth.Add(Hanamuko.GetComponent<Health>());
        }

        //参列者(男)
        Man.Add(Instantiate(Resources.Load<GameObject>(SanretuManfilePath)));

        // Only the first guest is loaded from Resources; later guests are cloned from it, and the
        // loop count comes from PosMan rather than from the text or seat arrays.
        Man[0].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;

        for(int i = 0; i < PosMan.GetLength(0); i++)
        {
            //生成
            if(i != 0)
                Man.Add(Instantiate(Man[0]));

            // 位置指定
            Man[i].transform.SetPositionAndRotation(PosMan[i].position, PosMan[i].rotation);
            Man[i].SetActive(true);
            // 一言
            if(0 < SanretuManTxt[i].Length)
            {
                Man[i].GetComponent<ChatEvent>().str_Aisatu = SanretuManTxt[i];
            }
            // 椅子に設定
            Man[i].GetComponent<CharacterStatus>().MySeat = SitObjMan[i];
            // 椅子に座らせる
            Man[i].GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().SetSitObject(Man[i].GetComponent<CharacterStatus>().MySeat);
            // The seat is stored on CharacterStatus and handed to the Sit ability before the
            // ability is started.
            Man[i].GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().StartAbility();

            yield return new WaitForSeconds(0.1f);
        }

        //参列者(女)
        Woman.Add(Instantiate(Resources.Load<GameObject>(SanretuWomanFilePath)));

        Woman[0].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollGirlMixamo;

        var matecnt = 0;

        for(int i = 0; i < PosWoman.GetLength(0); i++)
        {
            //生成
            if(i != 0)
                Woman.Add(Instantiate(Woman[0]));

            // 位置指定
            Woman[i].transform.SetPositionAndRotation(PosWoman[i].position, PosWoman[i].rotation);
            //色指定
            Woman[i].transform.Find("Model").Find("Mesh1").GetComponent<Renderer>().material = SanretuWomanMate[matecnt];
            // Wraps after the last material: with 3 materials the women get indices 0, 1, 2, 0, 1
            // and so on.
            if(SanretuWomanMate.GetLength(0) - 1 <= matecnt)
                matecnt = 0;
            else
                matecnt++;
            Woman[i].SetActive(true);
            // 一言
            if(0 < SanretuWomanTxt[i].Length)
            {
                Woman[i].GetComponent<ChatEvent>().str_Aisatu = SanretuWomanTxt[i];
            }
            // 椅子に設定
            Woman[i].GetComponent<CharacterStatus>().MySeat = SitObjWoman[i];
            // 椅子に座らせる
            Woman[i].GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().SetSitObject(Woman[i].GetComponent<CharacterStatus>().MySeat);
            Woman[i].GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().StartAbility();

            yield return new WaitForSeconds(0.1f);
        }

        EventBegined = true;

        // Enabling Update here starts the mission check only after every character has been
        // spawned and seated.
        enabled = true;
    }

    //情報リセット
    public void ResetCharacter()
    {
        //花嫁情報をリセット
        var YSC = Hanayome.GetComponent<CharacterAI>();
        // The bride is set to idle, respawned at the saved position, made visible again (view,
        // mesh and root), and has her abilities stopped, and then her position is set once more;
        // the groom below is reset the same way.
        YSC.ChangeMoveMode(CharacterAI.MoveMode.Idle);
        Hanayome.GetComponent<ChatEvent>().str_Aisatu = "顺便说一句，你会后悔你所做的事！";
        Hanayome.GetComponent<CharacterRespawner>().SpawnLocal(PosYome, Quaternion.identity);
        YSC.GetComponent<CharacterAI>().CharaView(true);
        YSC.Mesh.SetActive(true);
        YSC.Root.SetActive(true);
        Hanayome.GetComponent<RigidbodyCharacterController>().TryStopAllAbilities();
        Hanayome.transform.position = PosYome;

        //花婿情報リセット
        var MSC = Hanamuko.GetComponent<CharacterAI>();
        MSC.ChangeMoveMode(CharacterAI.MoveMode.Idle);
        Hanamuko.GetComponent<ChatEvent>().str_Aisatu = "我们的爱不会被任何人阻拦！";
        Hanamuko.GetComponent<CharacterRespawner>().SpawnLocal(PosMuko, Quaternion.identity);
        MSC.CharaView(true);
        MSC.Mesh.SetActive(true);
        MSC.Root.SetActive(true);
        Hanamuko.GetComponent<RigidbodyCharacterController>().TryStopAllAbilities();
        Hanamuko.transform.position = PosMuko;
    }

    public void CharacterHide()
    {
        // Removal waits while either the bride or the groom is being rendered, and the guests are
        // destroyed only together with them.
        if(Hanayome.GetComponent<CharacterStatus>().m_IsRendered._isRendered || Hanamuko.GetComponent<CharacterStatus>().m_IsRendered._isRendered)
            return;

        Hanayome.SetActive(false);
        // Destroy takes effect at the end of the frame, so deactivating first hides the object at
        // once.
        Destroy(Hanayome);
        Hanayome = null;
        Hanamuko.SetActive(false);
        Destroy(Hanamuko);
        Hanamuko = null;

        for(int i = 0; i < Man.Count; i++)
        {
            Man[i].SetActive(false);
            Destroy(Man[i]);
            Man[i] = null;
        }

        for(int i = 0; i < Woman.Count; i++)
        {
            Woman[i].SetActive(false);
            Destroy(Woman[i]);
            Woman[i] = null;
        }

        // Emptying the lists matters because CharacterShow adds with Add and reads index 0, so a
        // later show starts from a clean list.
        Man.Clear();
        Woman.Clear();
        m_EnemyHealth.Clear();

        Showed = false;
    }
    // Update is called once per frame
    void Update()
    {
        // The mission check runs only on frames where SystemManager.FrameCnt is 4 or 20.
        if(SystemManager.FrameCnt == 04 || SystemManager.FrameCnt == 20)
        {
            if(!Clear)
            {
                for (int i = 0; i < m_EnemyHealth.Count; i++) // 未だ対象オブジェクトの耐久力が残っているか調べる
                {
                    // Any entry with health left ends the scan; the mission clears only when the
                    // last entry is reached with every entry at zero or below, and an empty list
                    // never clears it.
                    if (m_EnemyHealth[i].CurrentHealth > 0) break; // 残っているので調べるのを終了する

                    if (i == m_EnemyHealth.Count - 1) // 最後の対象オブジェクトの場合
                    {
                        TrophyManager.Instance.MissionClear(Trophy.ID.Event_Wedding1);
                        Clear = true;
                    }
                }
            }

			// Once the mission is cleared, Update switches itself off.
			if(Clear)
				enabled = false;
        }
    }
}
