/*
 * Starts a dance when a non-player character enters this dance floor trigger. The character's AI
 * is backed up, stopped and disabled, its abilities are cancelled, it plays the motion clip, its
 * IK is switched off, and the trigger's instance ID is recorded on the AI. The first such entry
 * also shows an event notice and starts the dance music; DanceEnd stops the music, brings back
 * battle or main music, and destroys the floor. Instance points to whichever trigger woke last.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
/// <summary>
/// ダンス盤に配置する
/// 
/// 再生前に配置位置を移動するとき、ダンス盤のIBSがコールされてるときはかなりやっかい
/// </summary>
public class DanceTrigger : MonoBehaviour
{
    //会話終了を取るときはGameManager EventItemしておく
    [SerializeField]
    private string BGMfilename ="Unite In The Sky (short)";

    [SerializeField]
    private string motion = "003_NOT01_Final_Short";

    public static DanceTrigger Instance;
    [SerializeField]
    private bool Started;

    void Awake()
    {
        Instance = this;
    }

    void OnTriggerEnter(Collider other)
    {
        //トリガー、プレイヤーには対応しない
        if (other.isTrigger || other.CompareTag("Player")) return;

        //MMからリネーム再生用に改変
        var rigidCharController = other.GetComponent<RigidbodyCharacterController>();
        // Only colliders carrying a RigidbodyCharacterController are made to dance; any other
        // non-player collider can still start the music below.
        if (rigidCharController != null) {
            var charactorAI = other.GetComponent<CharacterAI>();
            // The AI state is backed up before it is stopped and disabled.
            charactorAI.BackUpAI();
            charactorAI.StopMove(true);

            //強制アビリティキャンセル
            rigidCharController.TryStopAllAbilities();
            charactorAI.enabled = false;
            //モーションへ
            rigidCharController.TryStartGenericAnime(motion, motion, false, false, false);
            // The Animator is switched on after the motion is started.
            other.GetComponent<Animator>().enabled = true;
            //IKリセット
            var IK = other.GetComponent<CharacterIK>();
            if (IK != null) {
                IK.enabled = false;
            }
            var trkd = other.GetComponent<CharacterStatus>().m_IsRendered;
            // A character that is not currently rendered is forced into view before its rendering
            // tracker is disabled.
            if( !trkd._isRendered) {
                charactorAI.CharaView(true);
            }
            charactorAI.SetDanceTriggerID(gameObject.GetInstanceID());
            trkd.enabled = false;
        }

        //ダンスごとにBGMも用意
        if( !Started) {
            Started = true;
            SystemManager.Instance.ShowEventNotice("- Unite In The Sky -\n(C) UTJ/UCL");
            // The music starts after a 0.01 second delay instead of in this call.
            Invoke("BGMStart" , 0.01f);  //順番が逆になる問題
        }

    }

    private void BGMStart()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(BGMfilename);
    }

    public void BGMPause()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PauseBgm(BGMfilename);
    }

    public void BGMResume()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.ResumeBgm(BGMfilename);
    }

    public void DanceEnd()
    {
        // Does nothing unless the music was started, so repeated calls are harmless.
        if (!Started) return;
        SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();
        SystemManager.Instance.BattleCheckBGM();
        // After the battle music check, main music plays only outside battle mode.
        if (!SystemManager.Instance.BattleMode) {
            SystemManager.Instance.Play_BGM_Main();
        }
        Started = false;

        // The collider is disabled and the object deactivated before Destroy, so no further
        // trigger events reach it during the rest of the frame.
        GetComponent<Collider>().enabled = false;
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
