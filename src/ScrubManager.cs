/*
 * Spawns MaxScrub copies of a character prefab from Resources, counts how many the player has
 * collected and reports progress to CollectionManager. StartMakeScrub starts the spawn coroutine
 * and shows the counter, and AddScrub increments the count. ClearCheck records the trophy and
 * hides the counter once the count reaches MaxScrub. ClearShowScrub respawns a second set at other
 * points, reusing the ScrubObj template that MakeScrub loads, so MakeScrub must have run first.
 * Sobjs holds the live copies so that ScrubFridgeWalk can reach the fourth one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using DG.Tweening;

/// <summary>
/// スクラブちゃんに関する総合的な処理
/// </summary>
public class ScrubManager : MonoBehaviour
{
    public static ScrubManager Instance; // シングルトン

    /// <summary>
    /// Within this class it is only ever incremented.
    /// </summary>
    public int CollectedScrub = 0;
    /// <summary>
    /// Number of copies spawned. SpawnPoints and ScrubClearPoint need at least this many entries,
    /// and only indexes 0 to 9 get tuned parameters.
    /// </summary>
    public int MaxScrub = 10;
    /// <summary>
    /// An inactive template that is loaded once and cloned. Clones inherit its inactive state, so
    /// each one is activated only after its CharaMove has been configured.
    /// </summary>
    GameObject ScrubObj;
    [SerializeField] List<GameObject> Sobjs = new List<GameObject>();

    [SerializeField] Transform[] SpawnPoints;
    [SerializeField] Transform[] ScrubClearPoint;
    [SerializeField] List<Transform> ScrubWalkPoints = new List<Transform>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// スクラブちゃんの表示開始
    /// </summary>
    public void StartMakeScrub()
    {
        StartCoroutine(nameof(MakeScrub)); //スクラブの表示開始

        CollectionManager.Instance.Show(SingletonMonoBehaviour<Localize>.Instance.FindKey("SCRUB-CHAN"), CollectedScrub, MaxScrub); //収集率を表示
    }

    /// <summary>
    /// スクラブちゃんを生成
    /// </summary>
    IEnumerator MakeScrub()
    {
        // One cached 0.05 s wait. With MaxScrub at 10, the copies appear over about half a second.
        WaitForSeconds wait5 = new WaitForSeconds(0.05f);

        //ロードしていなければロード
        if (ScrubObj == null)
        {
            ScrubObj = Instantiate(Resources.Load("Character/ScrubChan")) as GameObject;
            // Kept inactive so that the clones start inactive and their components do not wake
            // until the settings below are in place.
            ScrubObj.SetActive(false);
        }

        for (int i = 0; i < MaxScrub; i++)
        {
            //スクラブ生成
            Sobjs.Add(Instantiate(ScrubObj));
            // The index i pairs each copy with SpawnPoints[i]. Sobjs.Count - 1 is the copy just
            // added, and it equals i only if Sobjs was empty when the coroutine started.
            Sobjs[Sobjs.Count - 1].transform.SetPositionAndRotation(SpawnPoints[i].position, SpawnPoints[i].rotation);

            //パラメータ調整
            CharaMove move = Sobjs[Sobjs.Count - 1].GetComponent<CharaMove>();

            // Per-index behaviour. Copy 5 jumps every 0.5 s with force 50 and Rotate 50. Copy 4
            // does not auto-jump and gets ParticleZZZ. Copy 9 follows ScrubWalkPoints. Indexes
            // past 9 keep the prefab defaults.
            if (i == 0)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 1)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 2)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
            }

            if (i == 3)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 50;
            }

            if (i == 4)
            {
                move.AutoJump = false;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleZZZ = true;
            }

            if (i == 5)
            {
                move.AutoJump = true;
                move.JumpInterval = 0.5f;
                move.JumpForce = 50;
                move.Rotate = 50;
            }

            if (i == 6)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 7)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 25;
            }

            if (i == 8)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.Rotate = 5;
            }

            if (i == 9)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.WalkPoints = ScrubWalkPoints;
            }

            Sobjs[Sobjs.Count - 1].SetActive(true);

            yield return wait5;
        }


    }

    /// <summary>
    /// スクラブちゃんの3をフリーの状態で冷蔵庫に突っ込む
    /// </summary>
    public void ScrubFridgeWalk()
    {
        // Does nothing unless a fourth copy exists and is active, for example before MakeScrub has
        // spawned it.
        if (Sobjs == null || Sobjs.Count <= 3 || Sobjs[3] == null || Sobjs[3].activeSelf == false)
        {
            return;
        }


        Sobjs[3].GetComponent<CharaMove>().WalkForward = true;
    }

    public void AddScrub()
    {
        CollectedScrub++;
        CollectionManager.Instance.Show(SingletonMonoBehaviour<Localize>.Instance.FindKey("SCRUB-CHAN"), CollectedScrub, MaxScrub);
    }

    public bool ClearCheck()
    {
        // Uses >=, so calls after the count passes MaxScrub still return true, and each true
        // result calls MissionClear again.
        if (CollectedScrub >= MaxScrub)
        {
            TrophyManager.Instance.MissionClear(Trophy.ID.ScrubCollect);
            // The counter stays visible for one second before HideInvoke hides it. Invoke looks
            // the method up by name, so renaming HideInvoke silently breaks this.
            Invoke("HideInvoke", 1f);
            return true;
        }
        return false;
    }

    void HideInvoke()
    {
        CollectionManager.Instance.Hide();
    }

    /// <summary>
    /// クリア後にスクラブちゃんを再度表示
    /// </summary>
    public void ClearShowScrub()
    {
        StartCoroutine(nameof(ShowScrubEnd));
    }

    IEnumerator ShowScrubEnd()
    {
        WaitForSeconds wait5 = new WaitForSeconds(0.05f);

        // Clear only drops the references; it destroys none of the objects.
        Sobjs.Clear();

        for (int i = 0; i < MaxScrub; i++)
        {
            //スクラブ生成
            Sobjs.Add(Instantiate(ScrubObj));
            // Places copies at ScrubClearPoint rather than SpawnPoints, and clones ScrubObj
            // without loading it.
            Sobjs[Sobjs.Count - 1].transform.SetPositionAndRotation(ScrubClearPoint[i].position, ScrubClearPoint[i].rotation);

            //パラメータ調整
            CharaMove move = Sobjs[Sobjs.Count - 1].GetComponent<CharaMove>();
            if (i == 0)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 1)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 2)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
            }

            if (i == 3)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 50;
            }

            if (i == 4)
            {
                move.AutoJump = false;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleZZZ = true;
            }

            if (i == 5)
            {
                move.AutoJump = true;
                move.JumpInterval = 0.5f;
                move.JumpForce = 50;
                move.Rotate = 50;
            }

            if (i == 6)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.ParticleFun = true;
            }

            if (i == 7)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 25;
            }

            if (i == 8)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.Rotate = 5;
            }

            if (i == 9)
            {
                move.AutoJump = true;
                move.JumpInterval = 1f;
                move.JumpForce = 100;
                move.WalkPoints = ScrubWalkPoints;
            }

            // Destroy takes effect at the end of the frame, after the SetActive below, so
            // GetTriggerCollection is still present when the copy is enabled. These copies differ
            // from the first set in that removal and in DistantDestroy.
            Destroy(Sobjs[Sobjs.Count - 1].GetComponent<GetTriggerCollection>());
            Sobjs[Sobjs.Count - 1].GetComponent<CharaMove>().DistantDestroy = true;
            Sobjs[Sobjs.Count - 1].SetActive(true);

            yield return wait5;
        }
    }
}
