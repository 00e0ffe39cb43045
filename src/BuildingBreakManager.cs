/*
 * Spawns hostile characters at given points and keeps them in lists for later removal. StartEvent
 * and the timed methods all go through MakeMob, which either loads a worker prefab from Resources
 * (CharaNum 0) or clones a CharaObj template. MakeMob parents each spawn under the template's
 * parent, sets its AI to attack the character held by SystemManager, and makes it speak. Workers
 * are swept by a self-rescheduling 30-second Invoke chain, while other spawns stay until
 * DestroyMob. MomogumiVisible starts a timed sequence: one wave at MomogumiPoints, the CharaNum 2
 * character two seconds later, then repeated reinforcement waves while that character lives.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingBreakManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static BuildingBreakManager Instance;
    /// <summary>
    /// Templates indexed by CharaNum; Start reads CharaObj[1] to find the spawn parent, so that
    /// entry must be set.
    /// </summary>
    [SerializeField] GameObject[] CharaObj;
    Transform SpawnPoint;

    bool MomogumiShowed;
    [SerializeField] Transform[] MomogumiPoints;
    [SerializeField] Transform KumityouMomoPoints;
    [SerializeField] Transform[] MomogumiAddPoints;
    public GameObject KumityoObj;
    string SagyoinFilePath = "Enemy/sagyouin";

    List<GameObject> DestroyObj = new List<GameObject>();
    List<GameObject> SagyoinObj = new List<GameObject>();

    /// <summary>
    /// Each wave is checked against this limit only before it starts. With MomogumiCnt at 19 and a
    /// wave of N points, the count ends at 19 + N.
    /// </summary>
    int MomogumiMax = 20;
    Transform YakuzaParent;

    public int MomogumiCnt;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Hides the templates so that only clones appear; each clone is activated explicitly after
        // Instantiate.
        for (int i = 0; i < CharaObj.GetLength(0); i++)
        {
            if (CharaObj[i] != null)
            {
                CharaObj[i].SetActive(false);
            }
        }
        YakuzaParent = CharaObj[1].transform.parent;
    }

    public void StartEvent(GameObject attacker, Transform Trm, bool Sniper, int CharaNum = 0)
    {
        // Nothing spawns while the enemy root held by SystemManager is inactive.
        if (!SystemManager.Instance.CharacterEnemy.activeSelf)
        {
            return;
        }
        MakeMob(attacker, Trm, Sniper, CharaNum);
    }

    private void MakeMob(GameObject attacker, Transform trm, bool Sniper, int CharaNum = 0)
    {
        // Spawns at the given Transform's position with identity rotation.
        Vector3 SkyPos = trm.position;

        if (CharaNum == 0)
        {
            //作業員
            if (SagyoinObj.Count == 0)
            {
                Invoke("DestroySagyoinInvoke", 30.0f);
            }

            SagyoinObj.Add(Instantiate(Resources.Load<GameObject>(SagyoinFilePath), SkyPos, Quaternion.identity));
            // Loaded workers get their ragdoll source from RagdollManager.
            SagyoinObj[SagyoinObj.Count - 1].GetComponent<RagdollGenerater>().RagdollCopy = RagdollManager.Instance.RagdollBoyMixamo;
            SagyoinObj[SagyoinObj.Count - 1].transform.parent = YakuzaParent;
            SagyoinObj[SagyoinObj.Count - 1].SetActive(true);
            CharacterAI CharaAI = SagyoinObj[SagyoinObj.Count - 1].GetComponent<CharacterAI>();
            CharaAI.AttackerAdd(SystemManager.Instance.m_Character);
            CharaAI.ChangeMoveMode(CharacterAI.MoveMode.Attack);
            CharaAI.isSniper = Sniper;
            SagyoinObj[SagyoinObj.Count - 1].GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("このクズめ！"), 50.0f);
        }
        else
        {
            DestroyObj.Add(Instantiate(CharaObj[CharaNum], SkyPos, Quaternion.identity));
            DestroyObj[DestroyObj.Count - 1].transform.parent = YakuzaParent;
            DestroyObj[DestroyObj.Count - 1].SetActive(true);
            CharacterAI CharaAI = DestroyObj[DestroyObj.Count - 1].GetComponent<CharacterAI>();
            CharaAI.AttackerAdd(SystemManager.Instance.m_Character);
            CharaAI.ChangeMoveMode(CharacterAI.MoveMode.Attack);
            CharaAI.isSniper = Sniper;
            // Only CharaNum 1 spawns count toward MomogumiCnt and get the YakuzaMomo death type.
            if (CharaNum == 1)
            {
                MomogumiCnt++;
                DestroyObj[DestroyObj.Count - 1].GetComponent<Opsive.ThirdPersonController.Abilities.Die>().SetCharaType(Opsive.ThirdPersonController.Abilities.Die.CharaType.YakuzaMomo);
            }
            DestroyObj[DestroyObj.Count - 1].GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("このクズめ！"), 50.0f);
            // The CharaNum 2 spawn is remembered in KumityoObj, and a later one replaces the
            // reference.
            if (CharaNum == 2)
            {
                KumityoObj = DestroyObj[DestroyObj.Count - 1];
            }
        }
    }

    void DestroySagyoinInvoke()
    {
        // Drops entries whose objects have been destroyed, since these compare equal to null in
        // Unity; the workers themselves are not destroyed here.
        for (int i = 0; i < SagyoinObj.Count; i++)
        {
            if (SagyoinObj[i] == null)
            {
                SagyoinObj.RemoveAt(i);
            }
        }
        // The sweep repeats every 30 seconds while any worker is listed. Once none remain, the
        // chain ends and unused assets are unloaded.
        if (SagyoinObj.Count > 0)
        {
            Invoke("DestroySagyoinInvoke", 30.0f);
        }
        else
        {
            SagyoinObj.Clear();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Destroys every non-worker spawn; workers are handled only by the sweep.
    /// </summary>
    public void DestroyMob()
    {
        for (int i = 0; i < DestroyObj.Count; i++)
        {
            Destroy(DestroyObj[i]);
        }
        DestroyObj.Clear();
        Resources.UnloadUnusedAssets();
    }

    public void MomogumiVisible()
    {
        if (!SystemManager.Instance.CharacterEnemy.activeSelf)
        {
            return;
        }

        // Runs once per manager, so a second call returns without spawning.
        if (MomogumiShowed)
        {
            return;
        }
        MomogumiShowed = true;
        for (int i = 0; i < MomogumiPoints.GetLength(0); i++)
        {
            MakeMob(SystemManager.Instance.m_Character, MomogumiPoints[i], true, 1);
        }
        Invoke("KumityouVisibleInvoke", 2);

        SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("注意！ロケランがいっぱい！ 止まると当たるよ！"));

        Invoke("MessageBossInvoke", 6f);
    }

    void MessageBossInvoke()
    {
        if (SystemManager.Instance != null)
        {
            SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("ボスが塔の上にいる！"));
        }
    }

    public void MomogumiAddInvoke()
    {
        if (!SystemManager.Instance.CharacterEnemy.activeSelf)
        {
            return;
        }

        // The reinforcement chain ends for good once that character's health is zero or less.
        // KumityouVisibleInvoke sets KumityoObj before it schedules this method.
        if (KumityoObj.GetComponent<Opsive.ThirdPersonController.Health>().CurrentHealth <= 0)
        {
            return;
        }
        // When GetDistancePlayer returns more than 22000, no wave spawns and the check is retried
        // in 15 seconds instead of 10.
        if (SystemManager.Instance.GetDistancePlayer(KumityoObj.transform.position) > 22000)
        {
            Invoke("MomogumiAddInvoke", 15);
            return;
        }

        if (MomogumiCnt < MomogumiMax)
        {
            for (int i = 0; i < MomogumiAddPoints.GetLength(0); i++)
            {
                MakeMob(SystemManager.Instance.m_Character, MomogumiAddPoints[i], true, 1);
            }
        }
        Invoke("MomogumiAddInvoke", 10);
    }

    void KumityouVisibleInvoke()
    {
        MakeMob(SystemManager.Instance.m_Character, KumityouMomoPoints, true, 2);
        // Starts the reinforcement chain 20 seconds after the CharaNum 2 spawn.
        Invoke("MomogumiAddInvoke", 20f);
    }
}
