/*
 * While the player's solid collider is inside this area, TCharacter is SystemManager's GiveChara,
 * the talk button shows and the talk count is 20. Leaving clears the character, hides the button
 * and sets the count to 0.
 */
using UnityEngine;

public class TalkAreaTrigger : MonoBehaviour
{
    [SerializeField]
    private GameObject TCharacter;
    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger == false && other.tag == "Player")
        {
            SystemManager.Instance.m_CharacterStatus.GiveChara = TCharacter;
            SystemManager.Instance.CF2_ButtonTalk.SetActive(true);
            SystemManager.Instance.SetTalkCnt(20.0f);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger == false && other.tag == "Player")
        {
            SystemManager.Instance.m_CharacterStatus.GiveChara = null;
            SystemManager.Instance.CF2_ButtonTalk.SetActive(false);
            SystemManager.Instance.SetTalkCnt(0.0f);
        }
    }
}
