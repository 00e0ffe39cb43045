/*
 * Turns the player's answer to an on-screen choice into game effects. ShowSentaku stores which
 * Sentaku is open, may swap EventChara, asks SystemManager to show the options and enables this
 * component. Update then polls SystemManager.Instance.ChoiceSentakusi. Once that value is 0 or
 * more, it runs the branch for the stored kind: chat replies, money changes, ride speed, respawns,
 * the scrub collection event, or talk reactions that shift likability. It ends by calling
 * SentakuClose, disabling itself and resetting sentaku to None, so each new choice needs another
 * ShowSentaku call. Steps that must wait are scheduled with Invoke.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine.EventSystems;

public class SentakuManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened SentakuManager; a second
    /// instance would overwrite it.
    /// </summary>
    public static SentakuManager Instance;

    /// <summary>
    /// Update compares sentaku against these values to pick a branch; None (0) matches no branch,
    /// so an answer given while it is set only closes the window.
    /// </summary>
    public enum Sentaku
    {
        None = 0,
        CarPartTimeJob = 1,
        Talk1 = 2,
        SpeedUpDown = 3,
        NekogamiFukkatu = 4,
        BijuuMikeScrubCollect = 5,
    }

    /// <summary>
    /// Set by ShowSentaku before the component is enabled and put back to None once Update has
    /// handled the answer.
    /// </summary>
    public Sentaku sentaku;

    /// <summary>
    /// The character whose ChatEvent speaks the replies; for Talk1 its CharacterStatus, Sit,
    /// LookAtIK and controller are also used. ShowSentaku replaces it only when given a non-null
    /// object.
    /// </summary>
    [SerializeField]
    public GameObject EventChara;

    /// <summary>
    /// Must carry a YuenchiSwitchSpeedTrigger when the SpeedUpDown choice is shown, since that
    /// branch reads it without a null check.
    /// </summary>
    [SerializeField]
    public GameObject EventObj;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // A negative value means no option has been picked yet, so the component keeps polling
        // each frame. Otherwise the value is a 1-based option number: 1 for the first button, 2
        // for the second, and Talk1 uses it as an index into TalkList.
        if (SystemManager.Instance.ChoiceSentakusi >= 0)
        {
            // The controlled character's status; it pays or receives money in the money branches
            // and supplies Intelligence and the other side of AddLike for Talk1.
            var cs = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>();

            // Only option 1 does anything here; any other answer just closes the window.
            if (sentaku == Sentaku.BijuuMikeScrubCollect)
            {
                //はい
                if (SystemManager.Instance.ChoiceSentakusi == 1)
                {
                    // The reminder is both stored as str_Aisatu and spoken right away, so the
                    // stored greeting also changes, not only this reply.
                    this.EventChara.GetComponent<ChatEvent>().str_Aisatu = Localize.Instance.FindChat("Talk to me when you got them all.");
                    this.EventChara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Talk to me when you got them all."), 5);

                    TrophyManager.Instance.ScrubCollectRunning = true;
                    ScrubManager.Instance.StartMakeScrub();
                    // The notice fires 0.05 s later, after this frame's SentakuClose has run.
                    Invoke("EventNoticeBijuuInvoke", 0.05f);
                }
            }

            // Option 1 calls SpeedUp and option 2 calls SpeedDown; any other number changes
            // nothing but still closes the choice.
            if (sentaku == Sentaku.SpeedUpDown)
            {
                var switchSpeed = this.EventObj.GetComponent<YuenchiSwitchSpeedTrigger>();

                //SPEED UP
                if (SystemManager.Instance.ChoiceSentakusi == 1)
                {
                    switchSpeed.SpeedUp();
                }

                //SPEED DOWN
                if (SystemManager.Instance.ChoiceSentakusi == 2)
                {
                    switchSpeed.SpeedDown();
                }
            }

            if (sentaku == Sentaku.NekogamiFukkatu)
            {
                //はい
                if (SystemManager.Instance.ChoiceSentakusi == 1)
                {
                    // Fixed cost of the revive. For example, Money 4999 gets the warning and the
                    // buzzer sound, while Money 5000 passes and -5000 goes to MoneyAddPay.
                    int CallFee = 5000;
                    if (cs.Money < CallFee)
                    {
                        //お金がありません
                        SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("You dont have enough money"));//お金がありません
                        SoundManager.Instance.PlaySe("buis");
                        // It returns without closing, but with the value set to 0. On the next
                        // frame the >= 0 test passes again, no option matches 0, and the usual
                        // close-and-disable steps run.
                        SystemManager.Instance.ChoiceSentakusi = 0;
                        return;
                    }

                    this.EventChara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("おう！"), 5);
                    SystemManager.Instance.HideSentakusi();
                    SystemManager.Instance.MoneyAddPay(-CallFee, true, cs.gameObject);
                    // If the player's Carry ability is running, it is stopped before the revive is
                    // scheduled.
                    var carry = SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Carry>();
                    if (carry != null && carry.IsActive) { carry.StopAbility(); }
                    // The respawn runs half a second later, after this frame has closed the window
                    // and disabled the component; an Invoke still fires on a disabled
                    // MonoBehaviour.
                    Invoke("RespawnAllInvoke", 0.5f);
                }

                //いいえ
                if (SystemManager.Instance.ChoiceSentakusi == 2)
                {
                    this.EventChara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("そうか、残念。"), 5);
                }
            }


            if (sentaku == Sentaku.CarPartTimeJob)
            {
                //はい
                if (SystemManager.Instance.ChoiceSentakusi == 1)
                {
                    this.EventChara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("おう！"), 5);
                    SystemManager.Instance.HideSentakusi();
                    // The 1500 payment is made in the same frame as the ad request, not in a
                    // callback from it.
                    AdsManager.Instance.PlayMovieReward(1.0f);
                    SystemManager.Instance.MoneyAddPay(1500, true, cs.gameObject);
                }

                //いいえ
                if (SystemManager.Instance.ChoiceSentakusi == 2)
                {
                    this.EventChara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("そうか、残念。"), 5);
                }
            }
            else
                if (sentaku == Sentaku.Talk1)
            {
                // Every option from 1 up is checked against
                // TalkManager.Instance.TalkList[ChoiceSentakusi - 1], so option 1 reads
                // TalkList[0]. Each phrase block below compares that entry with a localized phrase
                // on its own, and only the blocks that match act.
                if (SystemManager.Instance.ChoiceSentakusi >= 1)
                {
                    // Collects this line's likability change. It stays 0 when no block sets it,
                    // and then no AddLike call is made.
                    int like = 0;

                    var sit = EventChara.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>();
                    // A sitting character is not rotated. Otherwise it turns toward the player
                    // using its own y in the target, so it turns only around the vertical axis.
                    if (sit != null && !sit.IsActive)
                    {
                        EventChara.transform.LookAt(new Vector3(SystemManager.Instance.m_Character.transform.position.x,
                            EventChara.transform.position.y,
                            SystemManager.Instance.m_Character.transform.position.z));
                    }
                    var look = EventChara.GetComponent<RootMotion.FinalIK.LookAtIK>();
                    if (look != null)
                    {
                        look.enabled = true;
                    }
                    // sid indexes evcs.Likability, which holds the reacting character's liking for
                    // the player character.
                    int sid = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().ID;
                    var ev = this.EventChara.GetComponent<ChatEvent>();
                    var evcs = this.EventChara.GetComponent<CharacterStatus>();
                    var rcc = this.EventChara.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>();

                    //綺麗だね。
                    if (TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("綺麗だね。") ||
                        TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("頭いいよね。") ||
                        TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("センスいいね。") ||
                           TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("今日の髪型良いね。") ||
                            TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("思いやりがあるよね。"))
                    {
                        // Compliment group. The character smiles first; a Kougeki personality or a
                        // negative isMood then clears the smile, gives one of three curt lines and
                        // shows anger. Every other character answers by personality.
                        evcs.SetShapeSmile(30);
                        //言ってる
                        if (evcs.isPersonality == CharacterStatus.Personality.Kougeki || evcs.isMood < 0)
                        {
                            evcs.SetShapeReset();
                            // Random.Range with int arguments excludes the upper bound, so 0..2
                            // gives three equally likely lines.
                            int ran = Random.Range(0, 3);
                            if (ran == 0)
                            {
                                ev.Chat(Localize.Instance.FindChat("は？バカにしてんの？"), 5);
                            }
                            if (ran == 1)
                            {
                                ev.Chat(Localize.Instance.FindChat("当たり前。"), 5);
                            }
                            if (ran == 2)
                            {
                                ev.Chat(Localize.Instance.FindChat("だから？"), 5);
                            }
                            evcs.SetShapeAnger(0);
                        }
                        //言ってない
                        else
                        {
                            if (evcs.isPersonality == CharacterStatus.Personality.Akarui ||
                                evcs.isPersonality == CharacterStatus.Personality.Kappatu)
                            {
                                evcs.SetShapeSmile(30);
                                // Three outcomes. For roll 0 the line depends on Sex: 0 and 1 each
                                // have a line, and any other Sex value says nothing.
                                int ran = Random.Range(0, 3);
                                if (ran == 0)
                                {
                                    if (evcs.Sex == 0) { ev.Chat(Localize.Instance.FindChat("おう！ありがとな。"), 5); }
                                    if (evcs.Sex == 1) { ev.Chat(Localize.Instance.FindChat("ありがとう。優しいね。"), 5); }
                                }
                                else
                                if (ran == 1)
                                {
                                    ev.Chat(Localize.Instance.FindChat("冗談はほどほどにね。"), 5);
                                }
                                else
                                {
                                    ev.Chat(Localize.Instance.FindChat("ありがとう！"), 5);
                                }
                            }
                            else
                            if (evcs.isPersonality == CharacterStatus.Personality.Futu)
                            {
                                evcs.SetShapeSmile(30);
                                // Two equally likely outcomes for Futu.
                                int ran = Random.Range(0, 2);
                                if (ran == 0)
                                {
                                    ev.Chat(Localize.Instance.FindChat("冗談はほどほどにね。"), 5);
                                }
                                else
                                {
                                    ev.Chat(Localize.Instance.FindChat("ありがとう！"), 5);
                                }
                            }
                            else
                            if (evcs.isPersonality == CharacterStatus.Personality.Otonasii || evcs.isPersonality == 0)
                            {
                                // Otonasii and the enum value 0 get the same reply and smile as
                                // the final else below.
                                evcs.SetShapeSmile(30);
                                ev.Chat(Localize.Instance.FindChat("ありがとう・・・"), 5);
                            }
                            else
                            {
                                evcs.SetShapeSmile(30);
                                ev.Chat(Localize.Instance.FindChat("ありがとう・・・"), 5);
                            }
                        }

                        // Uses the same test as the curt branch, inverted, so only a friendly
                        // reply gains likability. For example, Futu with mood 0 gives +2, while
                        // Kougeki or mood -1 leaves like at 0.
                        if (evcs.isPersonality != CharacterStatus.Personality.Kougeki && evcs.isMood >= 0) { like = 2; }
                    }

                    //お金ちょうだい。
                    if (TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("お金ちょうだい。"))
                    {
                        // Refuses when mood is negative, the personality is Kougeki, or Likability
                        // toward the player is under 10. A refusal still costs likability (like =
                        // -1).
                        if (evcs.isMood < 0 || evcs.isPersonality == CharacterStatus.Personality.Kougeki
                            || evcs.Likability[sid] < 10)
                        {
                            int r = UnityEngine.Random.Range(0, 2);
                            //言ってる
                            if (r == 0)
                            {
                                ev.Chat(Localize.Instance.FindChat("は？"), 5);
                            }
                            if (r == 1)
                            {
                                ev.Chat(Localize.Instance.FindChat("頭おかしい？"), 5);
                                if (rcc != null)
                                {
                                    rcc.TryStartGenericAnime(string.Empty, ConstAnim.Kind.talk_kurukuru.ToString());
                                }
                            }
                            evcs.SetShapeReset();
                            like = -1;
                        }
                        else
                        if (evcs.isMood > 10 || evcs.Likability[sid] > 10)
                        {
                            // Reached when mood or Likability is above 10. For example, Likability
                            // 10 with mood 10 matches neither test and falls to the last reply
                            // with like left at 0.
                            if (evcs.Sex == 0) { ev.Chat(Localize.Instance.FindChat("ほらよ。"), 5); }
                            else { ev.Chat(Localize.Instance.FindChat("はい、どうぞ。"), 5); }
                            if (rcc != null)
                            {
                                rcc.TryStartGenericAnime(string.Empty, "Give01");
                            }
                            // The player is recorded as GiveChara before the give animation. The
                            // player turns to face the giver, and the giver turns back only when
                            // not sitting.
                            evcs.GiveChara = SystemManager.Instance.m_Character;
                            cs.transform.LookAt(new Vector3(evcs.transform.position.x, cs.transform.position.y,
                                evcs.transform.position.z));
                            if (sit != null && !sit.IsActive)
                            {
                                evcs.transform.LookAt(new Vector3(SystemManager.Instance.m_Character.gameObject.transform.position.x, evcs.transform.position.y,
                                    SystemManager.Instance.m_Character.gameObject.transform.position.z));
                            }
                            evcs.GetComponent<CharacterAI>().StopTalkWait = 3.0f;
                            // Amount to give. plus is the giver's Money, or 100 if Money is 0 or
                            // less; bunsi is mood plus Likability, or 1 if they sum to 0.
                            var plus = evcs.Money;
                            if (plus <= 0) { plus = 100; }
                            // Integer steps. Money 1000, mood 5, Likability 15: bunsi 20, 1000/20
                            // = 50, 1000/50 = 20 paid. Money 10, bunsi 20: 10/20 = 0 becomes 1,
                            // 10/1 = 10 paid. Mood 11, Likability -20: bunsi -9, 1000/-9 = -111,
                            // 1000/-111 = -9, which becomes 5.
                            var bunsi = evcs.isMood + evcs.Likability[sid];
                            if (bunsi == 0) { bunsi = 1; }
                            var like01 = plus / bunsi;
                            if (like01 == 0) { like01 = 1; }
                            like01 = plus / like01;
                            if (like01 <= 0) { like01 = 5; }

                            // The amount is added to the player's money. The giver's mood drops by
                            // 1 only while it is positive, and likability still falls by 1 after
                            // giving.
                            SystemManager.Instance.MoneyAddPay(like01, true, cs.gameObject);
                            if (evcs.isMood > 0) { evcs.AddMood(-1); }
                            like = -1;
                        }
                        else
                        {
                            ev.Chat(Localize.Instance.FindChat("When we are close..."), 5);
                        }
                    }

                    //お前バカだろ。
                    if (TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("お前バカだろ。") ||
                        TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("ブサイクだね。") ||
                            TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("デブだね。") ||
                                TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("気持ち悪いよ。"))
                    {
                        // Insult group. The smile is cleared, anger is shown and like is set to -3
                        // before one of six lines is picked.
                        evcs.SetShapeReset();
                        evcs.SetShapeAnger(0);
                        like = -3;
                        // Values 0..5; only roll 2 also plays the talk_kurukuru animation.
                        int ran = Random.Range(0, 6);
                        if (ran == 0)
                        {
                            ev.Chat(Localize.Instance.FindChat("はいはい、そうですね。"), 5);
                        }
                        if (ran == 1)
                        {
                            ev.Chat(Localize.Instance.FindChat("お前が言うな。"), 5);
                        }
                        if (ran == 2)
                        {
                            ev.Chat(Localize.Instance.FindChat("お前は能無しだろ？"), 5);
                            if (rcc != null)
                            {
                                rcc.TryStartGenericAnime(string.Empty, ConstAnim.Kind.talk_kurukuru.ToString());
                            }
                        }
                        if (ran == 3)
                        {
                            ev.Chat(Localize.Instance.FindChat("意地悪だな！"), 5);
                        }
                        if (ran == 4)
                        {
                            ev.Chat(Localize.Instance.FindChat("訴えてやる！"), 5);
                        }
                        if (ran == 5)
                        {
                            ev.Chat(Localize.Instance.FindChat("お前サイアクだな。"), 5);
                        }
                    }
                    //あっち行けよ。
                    if (TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("あっち行けよ。"))
                    {
                        // This phrase always gets the same retort and the same -3.
                        evcs.SetShapeReset();
                        evcs.SetShapeAnger(0);
                        like = -3;
                        ev.Chat(Localize.Instance.FindChat("お前があっち行け！"), 5);
                    }
                    //付き合わない？
                    if (TalkManager.Instance.TalkList[SystemManager.Instance.ChoiceSentakusi - 1] == Localize.Instance.FindChat("付き合わない？"))
                    {
                        // Likability above 40 accepts, below 0 refuses with anger and the
                        // talk_deney animation, and 0 to 40 gives one of two apologies. like is
                        // not changed in any case, so asking never moves likability.
                        if (evcs.Likability[sid] > 40)
                        {
                            ev.Chat(Localize.Instance.FindChat("いいよ。"), 5);
                        }
                        else
                        if (evcs.Likability[sid] < 0)
                        {
                            evcs.SetShapeAnger(0);
                            ev.Chat(Localize.Instance.FindChat("無理だろ。"), 5);
                            if (rcc != null)
                            {
                                rcc.TryStartGenericAnime(string.Empty, ConstAnim.Kind.talk_deney.ToString());
                            }
                        }
                        else
                        {
                            int ran = Random.Range(0, 2);
                            if (ran == 0)
                            {
                                ev.Chat(Localize.Instance.FindChat("ごめん、価値観違うよね。"), 5);
                                if (rcc != null)
                                {
                                    rcc.TryStartGenericAnime(string.Empty, ConstAnim.Kind.talk_surprise.ToString());
                                }
                            }
                            if (ran == 1)
                            {
                                ev.Chat(Localize.Instance.FindChat("ごめん、他に好きな人がいるんだ。"), 5);
                                if (rcc != null)
                                {
                                   rcc.TryStartGenericAnime(string.Empty, ConstAnim.Kind.talk_surprise02.ToString());
                                }
                            }
                        }
                    }

                    // Positive changes get the player's Intelligence/10 added, truncated to int;
                    // for example, Intelligence 25 turns +2 into +4. The player's liking for the
                    // character is raised by the same amount. The character's liking for the
                    // player changes in both directions.
                    if (like != 0)
                    {
                        if (like > 0)
                        {
                            if (cs.Intelligence > 0)
                            {
                                like += (int)(cs.Intelligence / 10);
                            }
                            cs.AddLike(evcs.ID, like);
                        }
                        evcs.AddLike(sid, like);
                    }
                }
            }
            // Reached for every answer the method does not return early on, including numbers no
            // branch handles.
            this.SentakuClose();
            //選択処理を一度だけ処理するように
            this.enabled = false;
            // The value is None until the next ShowSentaku.
            sentaku = Sentaku.None;
        }
    }

    //種類と状況により選択肢を表示する
    public void ShowSentaku(Sentaku sentakuType,string title, string[] sentakusi, GameObject gobj = null)
    {
        // The kind is stored before the component is enabled, so the first Update reads it.
        // EventChara keeps its previous object when gobj is null. Update acts as soon as
        // ChoiceSentakusi is 0 or more, so that value has to be negative from here until the
        // player picks.
        sentaku = sentakuType;
        if (gobj != null)
        {
            EventChara = gobj;
        }
        SystemManager.Instance.ShowSentakusi(title,sentakusi);
        //選択処理を一度だけ処理するように
        this.enabled = true;
    }

    /// <summary>
    /// Runs after every handled answer to call CameraReset and turn the control canvas back on.
    /// </summary>
    void SentakuClose()
    {
        Debug.Log("SentakuClose() ");
        SystemManager.Instance.CameraReset();
        SystemManager.Instance.SousaCanvasActive(true);
    }

    /// <summary>
    /// Walks every slot of ChangeCharacter and skips empty ones. Each character whose Health is at
    /// or below zero goes back through SpawnStartPosition, and living characters are left alone.
    /// </summary>
    private void RespawnAllInvoke()
    {
        for (int i = 0; i < SystemManager.Instance.ChangeCharacter.GetLength(0); i++)
        {
            if (SystemManager.Instance.ChangeCharacter[i] == null)
            {
            }
            else
            if (SystemManager.Instance.ChangeCharacter[i].GetComponent<Opsive.ThirdPersonController.Health>().CurrentHealth <= 0)
            {
                SystemManager.Instance.ChangeCharacter[i].GetComponent<
                    Opsive.ThirdPersonController.CharacterRespawner>().SpawnStartPosition();
            }
        }
    }

    /// <summary>
    /// Called through Invoke by the scrub collection branch.
    /// </summary>
    void EventNoticeBijuuInvoke()
    {
        SystemManager.Instance.ShowEventNotice(Localize.Instance.FindKey("ScrubCollect"));
    }

    
}
