/*
 * When the matching non-trigger collider enters, that character says a localized line and the
 * yellow ranger is given the same greeting. The enemies are then switched to attack and the
 * lost-person mission is cleared.
 */
using UnityEngine;
using ControlFreak2;
using SampleAssets.CrossPlatformInput;

/// <summary>
/// 園児敵から見える完了トリガー
/// </summary>
public class SentaiMaigoExitTrigger : MonoBehaviour
{
    [SerializeField] ChatEvent RangerYellowChat;

    private void OnTriggerEnter(Collider other)
    {
        //園児ホワイトにだけ反応する
        if (other.isTrigger == false && other.name.IndexOf("2_sentaiWhite (Mob)") >= 0)
        {
            other.GetComponent<ChatEvent>().str_Aisatu = SingletonMonoBehaviour<Localize>.Instance.FindChat("Whew!");
            other.GetComponent<ChatEvent>().Chat(other.GetComponent<ChatEvent>().str_Aisatu, 20);

            SentaiManager.Instance.RangerYellow.GetComponent<ChatEvent>().str_Aisatu = other.GetComponent<ChatEvent>().str_Aisatu; 

            if (SentaiManager.Instance != null)
            {
                //敵に攻撃許可

                SentaiManager.Instance.EnemyChangeAttackMode();

                TrophyManager.Instance.MissionClear(Trophy.ID.Event_LostPerson);
            }
        }
    }
}
