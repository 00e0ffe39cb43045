/*
 * Runs an evening beach party event. A caller polls CharacterBeginCheck, which announces the event
 * inside a game-time window and starts CharacterShow when the SystemManager Mx, My and Mz values
 * fall inside a box. CharacterShow resets the props, spawns a crowd from three Resources templates
 * and enables Update. Update awards the event trophy once every collected Health is at zero.
 * Leaving the window calls CharacterHide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;

public class BeachBBQManager : MonoBehaviour
{
    public static BeachBBQManager Instance;
    /// <summary>
    /// The first three entries are the templates and the rest are clones, appended so that Human[i]
    /// is the character placed at HumanTrm[i].
    /// </summary>
    [SerializeField]private List<GameObject> Human = new List<GameObject>();
    [SerializeField]private Transform[] HumanTrm;
    [SerializeField]
    private GameObject[] ParasolSet;
    [SerializeField]
    private GameObject[] KusiSet;
    /// <summary>
    /// These are the poses captured in Awake, so each CharacterShow returns the props to where they
    /// were at load even if they were knocked around.
    /// </summary>
    private Vector3[] ParasolSetPos;
    private Quaternion[] ParasolSetRotate;
    private Vector3[] KusiSetPos;
    private Quaternion[] KusiSetRotate;
    private string ManTankFilePath = "Enemy/mob_tanktop(Beach)";
    private string ManLightFilePath = "Enemy/MobBoyLight_1(Beach)";
    private string WomanFilePath = "Enemy/2_sifuku_yellow_onepi (Beach)";
    private string[] srfTxt = new string[] { "あはは、楽しぃー！", "あへへ、楽しぃー！", "あひょひぇ！たのひぃー！", "ぶひゃひゃっ！たのひぃー！" };
    private bool Showed;
    [SerializeField] private List<Health> m_EnemyHealth = new List<Health>();

    private bool EventBegined = false;
    private bool Clear = false;

    private void Awake()
    {
        Instance = this;

        ParasolSetPos = new Vector3[ParasolSet.GetLength(0)];
        ParasolSetRotate = new Quaternion[ParasolSet.GetLength(0)];
        KusiSetPos = new Vector3[KusiSet.GetLength(0)];
        KusiSetRotate = new Quaternion[KusiSet.GetLength(0)];
        for (int count = 0; count < ParasolSet.GetLength(0); count++)
        {
            ParasolSetPos[count] = ParasolSet[count].transform.position;
            ParasolSetRotate[count] = ParasolSet[count].transform.rotation;
        }
        for (int count = 0; count < KusiSet.GetLength(0); count++)
        {
            KusiSetPos[count] = KusiSet[count].transform.position;
            KusiSetRotate[count] = KusiSet[count].transform.rotation;
        }
        // Update stays off until CharacterShow has placed the whole crowd, so the all-dead check
        // never runs against a partly filled list.
        enabled=false;
    }

    /// <summary>
    /// 夕方ならイベント始める
    /// </summary>
    public void CharacterBeginCheck()
    {
        //イベント
        if ((SystemManager.Instance.GameTime > 63000) && (SystemManager.Instance.GameTime < 75600))
        {
            // EventBegined is set here and in CharacterShow but is never cleared, so the notice
            // appears at most once per component lifetime. The bounds match the notice's
            // 17:30-21:00 when read as seconds: 63000/3600 = 17.5 and 75600/3600 = 21.
            if (!EventBegined)
            {
                EventBegined = true;
                //イベント告知
                if(!TrophyManager.Instance.MissionCheck(Trophy.ID.Event_PartyPeople))
                SystemManager.Instance.ShowEventNotice(SingletonMonoBehaviour<Localize>.Instance.FindEvent("海岸でＢＢＱ！騒音と煙に近隣大迷惑!") + "\n17:30-21:00");
            }
            // キャラ
            if (SystemManager.Instance.Mx > -290 && SystemManager.Instance.My > -245 && SystemManager.Instance.Mz > -357 && SystemManager.Instance.Mx < 177 && SystemManager.Instance.Mz < -197)
            {
                // My has only a lower bound. Showed is set before the coroutine's first yield, and
                // StartCoroutine runs that far immediately, so a repeat check cannot start a
                // second spawn.
                if (!Showed)
                {
                    StartCoroutine(CharacterShow());
                }
            }
        }
        else
        {
            // Leaving the time window hides the crowd wherever the player is, while the props stay
            // as they are.
            if (Showed )
            {
                CharacterHide();
            }
        }
    }

    /// <summary>
    /// ビーチで騒いでいるモブグループ表示
    /// </summary>
    public System.Collections.IEnumerator CharacterShow()
    {
        // The guard is repeated because CharacterShow is public and can be started directly.
        // Setting EventBegined also suppresses a later notice.
        if (!Showed)
        {
            Showed = true;
            EventBegined = true;
            //パラソル
            for (int count = 0; count < ParasolSet.GetLength(0); count++)
            {
                ParasolSet[count].transform.position = ParasolSetPos[count];
                ParasolSet[count].transform.rotation = ParasolSetRotate[count];
                ParasolSet[count].SetActive(true);
                yield return new WaitForSeconds(0.05f);
            }
            //クーラーボックス
            for (int count = 0; count < KusiSet.GetLength(0); count++)
            {
                // Deactivating before moving makes the prop's components run OnDisable and
                // OnEnable again when it reappears at its cached pose.
                KusiSet[count].SetActive(false);
                KusiSet[count].transform.position = KusiSetPos[count];
                KusiSet[count].transform.rotation = KusiSetRotate[count];
                KusiSet[count].SetActive(true);
                yield return new WaitForSeconds(0.05f);
            }
            //タンクトップ
            Human.Add(Instantiate(Resources.Load<GameObject>(ManTankFilePath)));
            yield return new WaitForSeconds(0.01f);
            Human[0].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;
            yield return new WaitForSeconds(0.01f);
            //パーカー上
            Human.Add(Instantiate(Resources.Load<GameObject>(ManLightFilePath)));
            yield return new WaitForSeconds(0.01f);
            Human[1].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;
            yield return new WaitForSeconds(0.01f);
            //ビキニの女
            Human.Add(Instantiate(Resources.Load<GameObject>(WomanFilePath)));
            yield return new WaitForSeconds(0.01f);
            Human[2].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollGirlMixamo;
            yield return new WaitForSeconds(0.01f);
            // Indices 0-2 reuse the templates. From 3 on, each pass first appends one clone,
            // cycling through Human[0], Human[1] and Human[2], so Human[count] exists. The pattern
            // ends at 11, so HumanTrm must have at most 12 entries.
            for (int count = 0; count < HumanTrm.GetLength(0); count++)
            {
                if (count == 3 || count == 6 || count == 9)
                {
                    Human.Add(Instantiate(Human[0]));
                }
                if (count == 4 || count == 7 || count == 10)
                {
                    Human.Add(Instantiate(Human[1]));
                }
                if (count == 5 || count == 8 || count == 11)
                {
                    Human.Add(Instantiate(Human[2]));
                }
                // Indices 3-5, 6-8 and 9-11 greet with srfTxt[1], [2] and [3]. Indices 0-2 keep
                // their prefab's greeting.
                if (count >= 3 && count <= 5)
                {
                    Human[count].GetComponent<ChatEvent>().str_Aisatu = srfTxt[1];
                }
                if (count >= 6 && count <= 8)
                {
                    Human[count].GetComponent<ChatEvent>().str_Aisatu = srfTxt[2];
                }
                if (count >= 9 && count <= 11)
                {
                    Human[count].GetComponent<ChatEvent>().str_Aisatu = srfTxt[3];
                }
                // Without friendly fire a character is tagged Enemy on layer 30; with it, the tag
                // is Character 1 on layer 31.
                if (!SaveGameManager.Instance.FriendlyFire)
                {
                    Human[count].tag = "Enemy";
                    Human[count].layer = 30;
                }
                else
                //フレンドリーファイアだったらプレイヤーにぶつかる
                {
                    Human[count].tag = "Character 1";
                    Human[count].layer = 31;
                }
                Human[count].transform.position = HumanTrm[count].position;
                Human[count].transform.rotation = HumanTrm[count].rotation;
                Human[count].SetActive(true);
                //踊り
                Human[count].GetComponent<Opsive.ThirdPersonController.Abilities.GenericAnime>().StartAbility();
                m_EnemyHealth.Add(Human[count].GetComponent<Health>());
                yield return new WaitForSeconds(0.05f);
            }

            enabled=true;
        }
    }

    /// <summary>
    /// ビーチで騒いでいるモブグループ非表示
    /// </summary>
    public void CharacterHide()
    {
        //キャラクター消去
        for (int count = 0; count < Human.Count; count++)
        {
            // Destroyed entries compare equal to null in Unity and are skipped. Each remaining
            // character is passed to BattleCntAdd with false before removal.
            if (Human[count] != null)
            {
                SystemManager.Instance.BattleCntAdd(Human[count], false);
                Human[count].SetActive(false);
                Destroy(Human[count]);
                Human[count] = null;
            }
        }
        // Update is not disabled here, but with this list empty its loop has no iterations, so
        // nothing is awarded until the next CharacterShow.
        m_EnemyHealth.Clear();
        Human.Clear();
        Showed = false;
    }
    /// <summary>
    /// 集団が全滅していたかどうか クリア
    /// </summary>
    private void Update()
    {
        // The check runs only on frames where SystemManager.FrameCnt is 1 or 16.
        if (SystemManager.FrameCnt == 1 || SystemManager.FrameCnt == 16)
        {
            if (!Clear)
            {
                // The loop breaks at the first living member, so reaching the last index means
                // every member is at or below zero. For example, healths 0, 0, 5 break at index 2,
                // while 0, 0, 0 reach index 2 == Count-1 and clear. An empty list never clears.
                for (int count = 0; count < m_EnemyHealth.Count; count++)
                {
                    if (m_EnemyHealth[count].CurrentHealth > 0.0f)
                    {
                        break;
                    }
                    else if (count == m_EnemyHealth.Count - 1)
                    {
                        TrophyManager.Instance.MissionClear(Trophy.ID.Event_PartyPeople);
                        Clear = true;
                    }
                }
            }
            // Clear is never reset, so MissionClear is called at most once, and any later enable
            // turns off again on the next checked frame.
            if (Clear)
            {
                enabled = false;
            }
        }
    }
}
