/*
 * Runs the night UFO event. CharacterBeginCheck shows the UFO at a random point during night hours
 * and hides it in the day. CharacterShow activates the UFO, records its Health and re-enables this
 * component once the UFO is alive. Update then polls the recorded health on two frames of
 * SystemManager's counter and reports the UFO trophy once it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using Sirenix.OdinInspector;
using DG.Tweening;

public class UFOManager : MonoBehaviour
{
    public static UFOManager Instance;

    [SerializeField]
    private GameObject UFOObj;
    [SerializeField]
    private GameObject RobotObj;
    public Transform ParentTrm;
    public List<GameObject> RobotS = new List<GameObject>();
    [SerializeField]
    private List<Health> m_Health = new List<Health>();
    [SerializeField]
    private int Max=10;


    [SerializeField]
    public Transform[] UFO_RandomPoint;

    [SerializeField]
    public bool GameClear;
    public bool Showed;

    void Awake()
    {
        Instance = this;
    }
  

   public void CharacterBeginCheck()
    {
        // Taking game time in seconds, 72000 and 10800 match the 20:00-3:00 window shown in the
        // event notice.
        if (SystemManager.Instance.GameTime > 72000f || SystemManager.Instance.GameTime < 10800f)
        {
            if (!Showed)
            {
                // The component stays off until CharacterShow confirms the UFO is alive, so Update
                // cannot poll before its Health is recorded.
                enabled = false;
                UFOObj.transform.position = UFO_RandomPoint[Random.Range(0, UFO_RandomPoint.GetLength(0))].position;
                StartCoroutine(CharacterShow());
            }
        }
        else
        {
            if (Showed)
            {
                CharacterHide();
            }
        }
    }

    public IEnumerator CharacterShow()
    {
        if (!SystemManager.Instance.CharacterEnemy.activeSelf)
        {
            // Showed stays false on this early exit, so a later night check tries again.
            yield break;
        }
        Showed = true;
        UFOObj.SetActive(true);
        m_Health.Add(UFOObj.GetComponent<Health>());
        yield return new WaitForSeconds(0.1f);

        if (m_Health == null || m_Health[0] == null)
        {
            yield break;
        }

        if (m_Health[0].CurrentHealth > 0)//発見されたとき体力0になってるかもしれないので
        {
            // If health is already zero, this component stays disabled and Update records no clear
            // for this appearance.
            this.enabled = true;
        }

        // The notice is shown only until the UFO trophy has been cleared.
        if (!TrophyManager.Instance.MissionCheck(Trophy.ID.Event_UFO))
        {
            SystemManager.Instance.ShowEventNotice(Localize.Instance.FindEvent("謎の飛行物体出現！") + "\n20:00-3:00");
        }
    }

    public void CharacterHide()
    {
        SystemManager.Instance.Play_BGM_Main();
        for (int i=0; i< RobotS.Count; i++)
        {
            ObjectPool.Destroy(RobotS[i]);
        }
        
        RobotS.Clear();
        // Clearing the list lets the next appearance record its UFO health at index 0 again.
        m_Health.Clear();
        UFOObj.SetActive(false);
        Showed = false;

    }

    // Update is called once per frame
    void Update()
    {
        if(Showed){
            if(SystemManager.FrameCnt==3 || SystemManager.FrameCnt==18)
            {
                if(!GameClear)
                {
                    for (int i=0;i<m_Health.Count;i++)
                    {
                        // The scan stops at the first living entry. A dead entry reached first
                        // reports the trophy, sets GameClear so later polls skip, disables this
                        // component and returns to the main BGM.
                        if(m_Health[i].CurrentHealth > 0)break;
                        Debug.Log("Trophy m_Health.Count " + m_Health.Count + " i" + i);
                        Debug.Log("TrophyClear " + i);
                        TrophyManager.Instance.MissionClear(Trophy.ID.Event_UFO);
                        GameClear= true;
                        this.enabled=false;
                        SystemManager.Instance.Play_BGM_Main();
                    }
                }
            }
        }
    }
}
