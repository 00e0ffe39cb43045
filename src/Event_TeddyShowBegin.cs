/*
 * Runs a triggered enemy show. When the player enters, it starts the show music and dims the
 * lights. Two seconds later it spawns one active copy of each of the TeddyB and TeddyP templates,
 * then FixedUpdate adds more pairs until TeddySu extra pairs exist. Everything is torn down once
 * the first TeddyB copy is more than 700 units from the player. The Health of each copy is
 * collected in m_EnemyHealth, which CheckGameClear scans on each death to award the clear trophy.
 */
using Opsive.ThirdPersonController;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Event_TeddyShowBegin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and used by Event_TeddyDieNotice and the light-reset trigger to reach this
    /// object.
    /// </summary>
    public static Event_TeddyShowBegin Instance;

    private bool isShowBegin;
    public GameObject TeddyB, TeddyP;
    private RigidbodyCharacterController m_RigidCC;

    private bool TeddyBegin;

    public bool TeddyShowed;
    private int TeddySu = 3;
    private int TeddySuCnt;
    private float TeddyVisibleFrame;

    private List<GameObject> TeddyBs = new List<GameObject>();
    private List<GameObject> TeddyPs = new List<GameObject>();

    [SerializeField]
    private Transform BeginPointL;
    [SerializeField]
    private Transform BeginPointR;

    [SerializeField]
    private List<Health> m_EnemyHealth = new List<Health>();
    private bool Clear;

    private void Awake()
    {
        Instance = this;
    }

    //プレイヤーがComicParkに入ったら実行
    private void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Player"))
        {
            return;
        }

        // isShowBegin blocks a second start until the FixedUpdate teardown clears it.
        if (!isShowBegin)
        {
            SystemManager.Instance.Play_BGM_TeddyShow();
            SystemManager.Instance.LightUpDown(new Color(0.2f, 0.2f, 0.2f, 1f), 1f);
            SystemManager.Instance.LightChanged = true;
            Invoke("ShowStart", 2f);
            isShowBegin = true;
        }
    }

    private void ShowStart()
    {
        if (m_RigidCC != null)
        {
            TeddyB.transform.position = BeginPointR.position;
        }

        TeddyB.GetComponent<NavMeshAgentBridge>().enabled = false;
        TeddyB.GetComponent<NavMeshAgent>().enabled = false;
        TeddyB.GetComponent<CharacterAI>().enabled = true;
        TeddyB.GetComponent<Animator>().enabled = true;

        //有効化してから複製  複製してから有効化でも可
        TeddyB.SetActive(true);
        TeddyBs.Add(Instantiate(TeddyB, BeginPointR.position, Quaternion.identity));
        // The template stays inactive and hidden, but it can still be instantiated again by the
        // duplicate methods.
        TeddyB.SetActive(false);


        //ゲームオジェクトをオリジナルに使用する場合は　SetActive(true)で有効化してから1回目の複製を行う
        TeddyBs[0].SetActive(true);
        m_EnemyHealth.Add(TeddyBs[0].GetComponent<Health>());

        TeddyP.GetComponent<Animator>().enabled = true;
        TeddyP.SetActive(true);
        TeddyPs.Add(Instantiate(TeddyP, BeginPointL.position, Quaternion.identity));
        TeddyP.SetActive(false);

        TeddyPs[0].SetActive(true);
        m_EnemyHealth.Add(TeddyPs[0].GetComponent<Health>());
        TeddyBegin = true;
        // Starting at 0.01 rather than 0 prevents an immediate spawn. The timer must pass 1.5 and
        // reset to 0 first, so with TeddySu 3 the extra pairs appear at about 1.5, 3.0 and 4.5
        // seconds.
        TeddyVisibleFrame = 0.01f;
        Invoke("SpotLightVisible", 0.7f);

        this.enabled = true;
    }

    /// <summary>
    /// Each copy is reported to BattleCntAdd with false, then deactivated and destroyed, and both
    /// lists are emptied. m_EnemyHealth is left as is, so callers clear it separately, as
    /// FixedUpdate does.
    /// </summary>
    public void ClearTeddys()
    {
        //敵削除
        for (int i = 0; i < TeddyBs.Count; i++)
        {
            SystemManager.Instance.BattleCntAdd(TeddyBs[i], false);
            TeddyBs[i].SetActive(false);
            Destroy(TeddyBs[i]);
        }
        for (int i = 0; i < TeddyPs.Count; i++)
        {
            SystemManager.Instance.BattleCntAdd(TeddyPs[i], false);
            TeddyPs[i].SetActive(false);
            Destroy(TeddyPs[i]);
        }
        TeddyBs.Clear();
        TeddyPs.Clear();
    }

    private void FixedUpdate()
    {
        if (TeddyBegin)
        {
            if (TeddySuCnt < TeddySu)
            {
                // An exact comparison with 0 works because the timer reaches 0 only through the
                // reset below, never by adding.
                if (TeddyVisibleFrame == 0f)
                {
                    TeddyBDuplicate();
                    TeddyPDuplicate();
                    TeddySuCnt++;
                    // With TeddySu 3, the counts 1, 2 and 3 each spawn a pair. At 3, spawning
                    // stops and TeddyShowed turns on the distance check.
                    if (TeddySuCnt >= TeddySu)
                    {
                        TeddyBegin = false;
                        TeddyShowed = true;
                    }
                }

                TeddyVisibleFrame += Time.deltaTime;

                if (TeddyVisibleFrame > 1.5f)
                {
                    TeddyVisibleFrame = 0f;
                }
            }
        }

        if (TeddyShowed)
        {
            // Only TeddyBs[0] is measured; ShowStart added it before any pair was counted.
            if (SystemManager.Instance.GetDistancePlayer(TeddyBs[0].transform.position) > 700f)
            {
                //敵削除
                ClearTeddys();
                m_EnemyHealth.Clear();

                TeddyShowed = false;
                isShowBegin = false;
                // Resetting isShowBegin and TeddySuCnt lets the next player entry run the whole
                // show again.
                Event_TeddyShowExitLightReset.Instance.LightReset();
                TeddySuCnt = 0;
            }
        }
    }

    //おもぐるみさん複製
    private void TeddyBDuplicate()
    {
        GameObject TeddyBPf = Instantiate(TeddyB, BeginPointR.position, Quaternion.identity);
        TeddyBPf.GetComponent<Animator>().enabled = true;
        TeddyBPf.SetActive(true);
        CharacterStatus enemyStatus = TeddyBPf.GetComponent<CharacterStatus>();
        // Adds the list size before the add to the name; for example, the first duplicate of a
        // template named X is named X1.
        enemyStatus.Name += TeddyBs.Count;
        m_EnemyHealth.Add(TeddyBPf.GetComponent<Health>());

        TeddyBs.Add(TeddyBPf);
    }

    private void TeddyPDuplicate()
    {
        GameObject TeddyPPf = Instantiate(TeddyP, BeginPointL.position, Quaternion.identity);
        TeddyPPf.GetComponent<Animator>().enabled = true;
        TeddyPPf.SetActive(true);
        CharacterStatus enemyStatus = TeddyPPf.GetComponent<CharacterStatus>();
        // Reads TeddyBs.Count after TeddyBDuplicate has added its copy, so in the first step this
        // P copy gets the suffix 2.
        enemyStatus.Name += TeddyBs.Count;
        m_EnemyHealth.Add(TeddyPPf.GetComponent<Health>());

        TeddyPs.Add(TeddyPPf);
    }

    private void SpotLightVisible()
    {
        //スポットライト起動
        SystemManager.Instance.SpotLightShow.SetActive(true);
    }

    private void SpotLightUnVisible()
    {
        //スポットライト終了
        SystemManager.Instance.SpotLightShow.SetActive(false);
    }

    //死亡したキャラのOnDeathで呼び出し
    public void CheckGameClear()
    {
        // The loop stops at the first enemy with health above 0, so reaching the last index means
        // all are at 0 or below. An empty list never awards, and Clear limits the award to once.
        if (!Clear)
        {
            for (int i = 0; i < m_EnemyHealth.Count; i++)
            {
                if (m_EnemyHealth[i].CurrentHealth > 0f)
                {
                    //HPがある限りはループを抜ける
                    break;
                }
                if (i == m_EnemyHealth.Count - 1)
                {
                    //全て倒してしまったら終了
                    TrophyManager.Instance.MissionClear(Trophy.ID.Event_TeddyShowClear);
                    Clear = true;
                }
            }
        }
    }
}
