/*
 * Awards the JetAoiRun trophy after enough checks find the player within 7 units while this
 * character is rendered. The first Update disables the script if the trophy is already earned.
 * Checks run only on frames where SystemManager.FrameCnt is 1, 10 or 20.
 */
using UnityEngine;

public class JetAoiTrophyTrigger : MonoBehaviour
{
    /// <summary>
    /// Threshold for SecCnt, which counts successful checks rather than measured time.
    /// </summary>
    [SerializeField] private float SecMac = 3f;
    private float SecCnt = 0;
    private bool TrophyCheckedOnStart = false;

    CharacterStatus m_CharacterStatus;

    void Awake()
    {
        m_CharacterStatus = this.GetComponent<CharacterStatus>();
    }

    void Update()
    {
        if (!TrophyCheckedOnStart)
        {
            TrophyCheckedOnStart = true;

            if (TrophyManager.Instance.MissionCheck(Trophy.ID.JetAoiRun))
            {
                //既にゲット済みだったらクリア
                this.enabled = false;
                return;
            }
        }

        if ( SystemManager.FrameCnt == 1 || SystemManager.FrameCnt == 10 || SystemManager.FrameCnt == 20 )
        {
            //アオイが近くにいるか？
            if (SystemManager.Instance.GetDistancePlayer(transform.position) < 7)
            {
                //表示されているか？
                if( m_CharacterStatus.m_IsRendered._isRendered )
                {
                    // Out of view within range neither adds to nor resets the count.
                    SecCnt++;
                }
                //3秒見られているか？
                if (SecCnt >= SecMac)
                {
                    //トロフィーゲット！
                    TrophyManager.Instance.MissionClear(Trophy.ID.JetAoiRun);
                    //スクリプト終了（動作停止）
                    this.enabled = false;
                    return;
                }
            }
            else
            {
                // Any check with the player 7 or more units away restarts the count from zero.
                SecCnt = 0;
            }
        }
    }
}
