/*
 * Spawns and removes a timed encounter: two rangers plus enemies loaded from Resources.
 * CharacterBeginCheck is meant to be called repeatedly. While SystemManager's Mx, My and Mz lie
 * inside a box, it shows the group when GameTime is between 61200 and 75600, the 17:00 to 21:00 in
 * the notice, and hides it otherwise. Showed prevents repeat spawns. EnemyChangeAttackMode sets
 * the enemies and the yellow ranger against each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登場した戦隊カラーの管理
/// </summary>
public class SentaiManager : MonoBehaviour
{
    public static SentaiManager Instance; // シングルトン

    string RangerWhiteFilePath = ("Character/2_sentaiWhite (Mob)");
    [SerializeField] public GameObject RangerWhite;

    string RangerYellowFilePath = ("Character/2_sentaiYellow (Mob)");
    [SerializeField] public GameObject RangerYellow;

    [SerializeField] Transform RangerWhiteTrm;
    [SerializeField] Transform RangerYellowTrm;

    [SerializeField] List<GameObject> Enemy = new List<GameObject>();
    string EnemyFilePath = ("Enemy/taitsu");
    
    [SerializeField] Transform[] EnemyTrms;
    [SerializeField] Transform EnemyParent;


    /// <summary>
    /// Decides whether CharacterShow saves or restores the greetings, and blocks new spawns until
    /// CharacterHide removes both rangers.
    /// </summary>
    bool Showed = false; // 表示されているかどうか
    bool EventBegined = false;

    /// <summary>
    /// Greetings saved from freshly loaded rangers, then written back whenever CharacterShow runs
    /// while Showed is already true.
    /// </summary>
    string ResetStrWhite = string.Empty;
    string ResetStrYellow = string.Empty;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 登場する時間かどうかチェック(常時)
    /// </summary>
    public void CharacterBeginCheck()
    {
        // Outside this box nothing happens, so the group neither appears nor hides.
        if (SystemManager.Instance.Mx > -50 && SystemManager.Instance.My > -0.1f && SystemManager.Instance.Mz > -171 && SystemManager.Instance.Mx < 19 && SystemManager.Instance.Mz < 93 )
        {
            // Both bounds are exclusive: GameTime of exactly 61200.0 counts as outside and hides a
            // shown group.
            if ((SystemManager.Instance.GameTime > 61200.0 && SystemManager.Instance.GameTime < 75600.0))
            {
                if (Showed == false)
                {
                    // Showed is set before the coroutine's first yield, so the next check does not
                    // start a second coroutine.
                    StartCoroutine(CharacterShow());
                }
            }
            else
            {
                if (Showed == true)
                {
                    // CharacterHide may leave rangers in place; Showed then stays true and this
                    // branch runs again on later checks.
                    CharacterHide();
                }
            }
        }
    }

    
    /// <summary>
    /// 表示する
    /// </summary>
    public IEnumerator CharacterShow()
    {
        // 戦隊ホワイト
        if (RangerWhite != null)
        {
            // Any previous copy is disabled and destroyed before a fresh one is loaded.
            RangerWhite.SetActive(false);
            Destroy(RangerWhite);
        }

        RangerWhite = Instantiate(Resources.Load<GameObject>(RangerWhiteFilePath));
        RangerWhite.GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollGirlMixamo;

        // 戦隊イエロー
        if (RangerYellow != null)
        {
            RangerYellow.SetActive(false);
            Destroy(RangerYellow);
        }

        RangerYellow = Instantiate(Resources.Load<GameObject>(RangerYellowFilePath));
        RangerYellow.GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollGirlMixamo;

        if(Showed == false)
        {           
            ResetStrWhite = RangerWhite.GetComponent<ChatEvent>().str_Aisatu;
            ResetStrYellow = RangerYellow.GetComponent<ChatEvent>().str_Aisatu;                       
        }
        else
        {
            RangerWhite.GetComponent<ChatEvent>().str_Aisatu = ResetStrWhite;
            RangerYellow.GetComponent<ChatEvent>().str_Aisatu = ResetStrYellow;
        }

        Showed = true;

        // The rangers and each enemy appear 0.1 s apart, spreading the spawning over several
        // frames.
        RangerWhite.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        RangerYellow.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        EventBegined = true;

        //お知らせ表示フラグが折れていない場合表示する
        if (TrophyManager.Instance.MissionCheck(Trophy.ID.Event_LostPerson) == false)
        {
            SystemManager.Instance.ShowEventNotice(SingletonMonoBehaviour<Localize>.Instance.FindEvent( "なかよし公園にシェッカー出現！")+ "\n17:00-21:00");
        }


        //戦闘員生成
        Enemy.Add(Instantiate(Resources.Load<GameObject>(EnemyFilePath)));
        Enemy[0].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;
        Enemy[0].SetActive(true);
        Enemy[0].transform.SetParent(EnemyParent);
        // EnemyTrms sets the enemy count. With 5 entries, Enemy[0] moves to EnemyTrms[0] and four
        // clones follow under EnemyParent.
        for (int i = 0; i < EnemyTrms.GetLength(0); i++)
        {
            if (i != 0)
            {
                Enemy.Add(Instantiate(Enemy[0], EnemyParent));
            }

            Enemy[i].transform.SetPositionAndRotation(EnemyTrms[i].position, EnemyTrms[i].rotation);
            Enemy[i].SetActive(true);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void CharacterHide()
    {
        // A ranger is removed only if it is not rendered or its AI is in Stop mode. A visible,
        // moving ranger stays for a later call.
        if(RangerWhite != null )
        {
            CharacterAI cw = RangerWhite.GetComponent<CharacterAI>();
            IsRendered irw = RangerWhite.GetComponent<CharacterStatus>().m_IsRendered;
            // A missing IsRendered returns at once, skipping the yellow ranger, the enemies and
            // the Showed reset.
            if (irw == null) { return; }
            // Called for every ranger reached, whether or not it is then removed.
            SystemManager.Instance.BattleCntAdd(RangerWhite, false);
            if (irw._isRendered == false || cw.isMoveMode == CharacterAI.MoveMode.Stop)
            {
                RangerWhite.SetActive(false);
                Destroy(RangerWhite);
                RangerWhite = null;
            }
        }
        
        if(RangerYellow != null )
        {
            CharacterAI cy = RangerYellow.GetComponent<CharacterAI>();
            IsRendered iry = RangerYellow.GetComponent<CharacterStatus>().m_IsRendered;
            if (iry == null) { return; }
            SystemManager.Instance.BattleCntAdd(RangerYellow, false);
            if (iry._isRendered == false || cy.isMoveMode == CharacterAI.MoveMode.Stop)
            {
                RangerYellow.SetActive(false);
                Destroy(RangerYellow);
                RangerYellow = null;
            }
        }
        
       // Enemies are removed regardless of visibility: disabled now, destroyed after 0.1 s, and
       // their slots nulled.
       for(int i = 0; i < Enemy.Count;i++)
        {
            if (Enemy[i] != null)
            {
                SystemManager.Instance.BattleCntAdd(Enemy[i], false);
            }
            if (Enemy[i] != null)
            {
                Enemy[i].SetActive(false);
            }

            if (Enemy[i] != null)
            {
                Destroy(Enemy[i],0.1f);
            }                
            
            Enemy[i] = null;
        }


        if(Enemy.Count != 0 )
        {
            Enemy.Clear();
        }

        // The list is always empty by this point, so Showed returns to false only once both
        // rangers are gone.
        if(RangerWhite == null && RangerYellow == null && Enemy.Count == 0 )
        {
            //どれか残っていたときは再表示しない
            Showed = false;
        }
    }

    /// <summary>
    /// Needs both rangers to exist. Each active enemy switches to Attack and adds both rangers and
    /// SystemManager's m_Character as attackers, while the yellow ranger adds each of those enemies
    /// in turn.
    /// </summary>
    public void EnemyChangeAttackMode()
    {
         CharacterAI rya = RangerYellow.GetComponent<CharacterAI>();
        for (int i = 0; i < Enemy.Count; i++)
        {
            if (Enemy[i].activeSelf)
            {
                CharacterAI c = Enemy[i].GetComponent<CharacterAI>();
                
                c.ChangeMoveMode(CharacterAI.MoveMode.Attack);
                c.AttackerAdd(RangerYellow);
                c.AttackerAdd(RangerWhite);
                c.AttackerAdd(SystemManager.Instance.m_Character);

                rya.AttackerAdd(Enemy[i]);
            }
        }
        RangerYellow.GetComponent<CharacterAI>().ChangeMoveMode(CharacterAI.MoveMode.Attack);

        // Enables IsRendered on both rangers, which CharacterHide reads when deciding whether to
        // remove them.
        RangerYellow.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
        RangerWhite.GetComponent<CharacterStatus>().m_IsRendered.enabled = true;
    }
}
