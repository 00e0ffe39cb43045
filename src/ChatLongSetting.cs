/*
 * Runs the special conversation for a character whose object name contains Bijuu, stepping through
 * a find trophy, a scrub-collecting request and its reward. It returns true when it handled the
 * talk and false otherwise. The reward step schedules GenericAnimePCInvoke five seconds later. If
 * no GenericAnime is running and health is above 0, that call stands a seated character up, and
 * 0.1 seconds later GenericAnimeSitInvoke seats it again and sets action mode PC01.
 */
using UnityEngine;

public class ChatLongSetting : MonoBehaviour
{
  public bool Chat()
    {
        if(name.IndexOf("Bijuu")>=0)
        {
            if(TrophyManager.Instance.MissionCheck(Trophy.ID.FindBijuuMike) == false)
            {
                CanvasSerihuLongManager.Instance.Show(SingletonMonoBehaviour<Localize>.Instance.FindName("Bijuu Mike"), SingletonMonoBehaviour<Localize>.Instance.FindChat("You found me!I'm Bijuu Mike."));
                TrophyManager.Instance.MissionClear(Trophy.ID.FindBijuuMike);
                return true;
            }
            else if(TrophyManager.Instance.MissionCheck(Trophy.ID.ScrubCollect) == false && TrophyManager.Instance.ScrubCollectRunning == false)
            {
                // The request is offered only while collecting is not already running; the choice
                // is handled through the BijuuMikeScrubCollect entry passed to ShowSentakusi.
                CanvasTrophyMessageManager.Instance.Hide();
                SystemManager.Instance.ShowSentakusi(SingletonMonoBehaviour<Localize>.Instance.FindChat("I'm missing my scrub-chan"), new string[] { "OK" },gameObject, null, SentakuManager.Sentaku.BijuuMikeScrubCollect);
                return true;
            }
            else if (TrophyManager.Instance.MissionCheck(Trophy.ID.ScrubCollect) == false && TrophyManager.Instance.ScrubCollectRunning == true)
            {
                // Until every scrub is collected, this stage falls through and returns false.
                if(ScrubManager.Instance.CollectedScrub >= ScrubManager.Instance.MaxScrub)
                {
                    GetComponent<ChatEvent>().str_Aisatu = "Hi.";
                    GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ありがとう。これはお礼だよ。"), 5f);
                    TalkManager.Instance.GiveAnime(GetComponent<CharacterStatus>(), SystemManager.Instance.m_CharacterStatus);
                    // Clearing ScrubCollectRunning here stops this branch from granting the reward
                    // a second time.
                    TrophyManager.Instance.ScrubCollectRunning = false;
                    SystemManager.Instance.MoneyAddPay(10000, true, SystemManager.Instance.m_Character);
                    ScrubManager.Instance.ClearCheck();
                    ScrubManager.Instance.ClearShowScrub();
                    SystemManager.Instance.SousaCanvasActive(true);

                    // Invoke finds methods by name, so renaming GenericAnimePCInvoke breaks the
                    // delayed call without any compile error.
                    Invoke("GenericAnimePCInvoke", 5f);

                    return true;
                }
            }
        }
        return false;
    }
    private void GenericAnimePCInvoke()
    {
        if(GetComponent<Opsive.ThirdPersonController.Abilities.GenericAnime>().IsActive == false)
        {
            if(GetComponent<Opsive.ThirdPersonController.CharacterHealth>().CurrentHealth > 0f)
            {
                if(GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().IsActive == true)
                {
                    Debug.Log("SitInvoke1");
                    GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().StopAbility();
                    Invoke("GenericAnimeSitInvoke", 0.1f);
                }
            }
        }
    }
    private void GenericAnimeSitInvoke()
    {
        // The conditions are checked again because they can change during the 0.1 second delay.
        if (GetComponent<Opsive.ThirdPersonController.Abilities.GenericAnime>().IsActive == false)
        {
            if (GetComponent<Opsive.ThirdPersonController.CharacterHealth>().CurrentHealth > 0f)
            {
                Debug.Log("SitInvoke2");
                GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().StartAbility();
                GetComponent<CharacterAI>().isActionMode = CharacterAI.ActionMode.PC01;
            }
        }
    }
}
