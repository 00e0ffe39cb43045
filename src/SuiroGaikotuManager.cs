/*
 * Spawns a group of enemies from Resources when SystemManager's Mx, My and Mz fall inside a fixed
 * box, and awards a mission once all of them are dead. CharacterShow rebuilds HoneoObj, adds to
 * the health and visibility lists, then enables this component so Update can poll them.
 * CharacterHide respawns and deactivates the enemies and clears the health list so a later show
 * can start again. After the clear, Update destroys the enemies that are off screen and disables
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SuiroGaikotuManager : MonoBehaviour
{
    public static SuiroGaikotuManager Instance;
    string[] HoneoName = { "Enemy/Gaikotu_FBX 1 (Silver)", "Enemy/Gaikotu_FBX 1 (Gold)" };
    [SerializeField] List<GameObject> HoneoObj = new List<GameObject>();
    [SerializeField] List<Opsive.ThirdPersonController.Health> m_EnemyHealth = new();
    List<IsRendered> m_EnemyRendered = new();
    [SerializeField]
    int Max = 10;

    int BeginTime = 68400;
    int EndTime = 10800;

    [SerializeField] Transform[] HoneoPoints;
    [SerializeField] GameObject Ragdoll;
    [SerializeField]
    public bool HoneoGoldClear;

    public bool Showed;
    bool EventNoticeShowed;
    public Transform ParentTrm;

    void Awake(){
        Instance = this;
    }

    /// <summary>
    /// The bounds are exclusive: Mx 290, Mz 60, My 0 passes, while Mz 93.6 exactly fails. Showed
    /// blocks a second start while a group is out.
    /// </summary>
    public void CharacterBeginCheck(){
        if (SystemManager.Instance.Mx > 274.6f &&
            SystemManager.Instance.Mz > 42f &&
            SystemManager.Instance.Mx < 307.2f &&
            SystemManager.Instance.My < 1.4f &&
            SystemManager.Instance.Mz < 93.6f &&
            !Showed){
            StartCoroutine(CharacterShow());
        }
    }

    public IEnumerator CharacterShow() {

		// Returns before Showed is set, so a later check can try again once CharacterEnemy is
		// active.
		if (!SystemManager.Instance.CharacterEnemy.activeSelf) yield break;

		Showed = true;

        Quaternion quaternion = Quaternion.identity;

        var wait = new WaitForSeconds(0.1f);
        m_EnemyRendered.Clear();
        foreach (var old in HoneoObj) if (old != null) Destroy(old);
        HoneoObj.Clear();
        for (int i = 0; i < HoneoName.GetLength(0); i++){

            // Each call adds new objects; HoneoObj is cleared before the loop so the index i
            // points at the object just added.
            HoneoObj.Add(Instantiate(Resources.Load(HoneoName[i])) as GameObject);
            HoneoObj[i].SetActive(true);

            var goai = HoneoObj[i].GetComponent<CharacterAI>();
            HoneoObj[i].GetComponent<ChatEvent>().enabled = true;
            HoneoObj[i].GetComponent<CapsuleCollider>().enabled = true;
            // m_EnemyHealth is not cleared here; only CharacterHide empties it, so it holds one
            // entry per enemy only when shows and hides alternate.
            m_EnemyHealth.Add(HoneoObj[i].GetComponent<Opsive.ThirdPersonController.Health>());
            HoneoObj[i].transform.SetParent(ParentTrm);
            HoneoObj[i].SetActive(true);
            goai.enabled = true;
            m_EnemyRendered.Add(HoneoObj[i].GetComponentInChildren<IsRendered>());
            HoneoObj[i].GetComponent<RagdollGenerater>().RagdollSet(Ragdoll);

            yield return wait;
        }

        this.enabled = true;

        yield break;
    }

    public void CharacterHide(){

       // Each HoneoObj index needs a matching HoneoPoints entry, since the respawn uses that
       // point.
       for(int cnt = 0; cnt < HoneoObj.Count; cnt++){

            if (HoneoObj[cnt] == null) continue;
            HoneoObj[cnt].GetComponent<CharacterAI>().enabled = false;
            SystemManager.Instance.BattleCntAdd(HoneoObj[cnt],false);

            for (int i = 0; i < m_EnemyHealth.Count; i++){
                if (m_EnemyHealth[i] == null) continue;
                m_EnemyHealth[i].GetComponent<Opsive.ThirdPersonController.CharacterRespawner>()
                .SpawnLocal(HoneoPoints[cnt].position, HoneoPoints[cnt].rotation);
            }
            HoneoObj[cnt].SetActive(false);
        }

        m_EnemyHealth.Clear();
        Showed = false;
    }

    void Update(){

        // Runs only when SystemManager.FrameCnt is 1 or 16, not on every frame.
        if (SystemManager.FrameCnt == 1 ||
            SystemManager.FrameCnt == 16)
        {


            if (!HoneoGoldClear)
            {
                // Breaks at the first living enemy, and clears only when the loop reaches the last
                // index. With healths [0, 5] it breaks at index 1; with [0, 0] index 1 equals
                // Count - 1 and the mission clears. An empty list never clears.
                for (int i = 0; i < m_EnemyHealth.Count; i++)
                {
                    if (m_EnemyHealth[i].CurrentHealth > 0f){
                        break;
                    }
                    else
                    {
                        if (i == m_EnemyHealth.Count - 1)
                        {
                            TrophyManager.Instance.MissionClear(Trophy.ID.SuiroGaikotu);
                            HoneoGoldClear = true;
                        }
                    }
                }
            }

            if (HoneoGoldClear)
            {
                // Destroys only enemies that are not being rendered; any still visible on this
                // pass stay, because the component disables itself right after.
                for (int i = 0; i < m_EnemyRendered.Count; i++){
                    if (m_EnemyRendered[i] != null && 
                        !m_EnemyRendered[i]._isRendered){
                        Destroy(m_EnemyRendered[i].GetComponentInParent<CharacterStatus>().gameObject);
                    }
                }
                this.enabled = false;
            }
        }
    }
}
