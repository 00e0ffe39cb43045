/*
 * Runs the interaction menu the player opens on another character. Each frame, Update reads the
 * option number chosen in SystemManager, refreshes the player's status and the target (taken from
 * the player's GiveChara), and calls one action method. Most actions read the target's Likability
 * entry for the player's ID and pick a reply or behaviour by thresholds, speaking through
 * ChatEvent with text looked up in Localize. Hello and Kiss lock player input and schedule
 * OnAllowGameplayInputTPC by name to restore it after a delay. Actions that open another panel set
 * NextSentaku, so that when the menu stops waiting Update hides this object without resetting the
 * camera and controls.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using UnityEngine.UI;
using RootMotion.FinalIK;
using Photon.Pun;
using Opsive.ThirdPersonController.Abilities;
using System.Collections.Generic;
using DG.Tweening;

public class TalkManager : MonoBehaviour
{
  /// <summary>
  /// Assigned in Awake, so the most recently woken instance is the one other scripts reach.
  /// </summary>
  public static TalkManager Instance;

  /// <summary>
  /// Status of the player-controlled character. Update reassigns it before any action runs, so the
  /// actions and the delayed OnAllowGameplayInputTPC use the value from the latest choice.
  /// </summary>
  CharacterStatus m_CharacterStatus;

  /// <summary>
  /// Cleared and rebuilt by each Talk call, then handed to the choice panel as its options.
  /// </summary>
  public List<string> TalkList = new List<string>();
  /// <summary>
  /// Entries are keys passed through Localize.FindChat rather than shown directly. Talk picks from
  /// this array and from TalkBelittle by index.
  /// </summary>
  string[] TalkCompliment = new string[] { "綺麗だね。", "頭いいよね。", "センスいいね。" , "今日の髪型良いね。" , "思いやりがあるよね。" };
  string[] TalkComplimentReply = new string[] { "ありがとう。優しいね。", "冗談はほどほどにね。", "は？バカにしてんの？", "当たり前。", "だから？" };
  string[] TalkBelittle = new string[] { "お前バカだろ。", "ブサイクだね。", "デブだね。", "気持ち悪いよ。", "あっち行けよ。" };
  string[] TalkBelittleReply = new string[] { "はいはい、そうですね。", "お前が言うな。", "お前は能無しだろ？", "意地悪だな！", "訴えてやる!", "お前サイアクだな。" };

  /// <summary>
  /// About half the time, Talk adds this single entry in place of a third compliment.
  /// </summary>
  string[] TalkGivemeMoney = new string[] { "お金ちょうだい。" };
  string[] TalkGivemeMoneyReply = new string[] { "ほらよ。", "は？", "頭おかしい？" };

  string[] TalkConfess = new string[] { "付き合わない？" };
  string[] TalkConfessReply = new string[] { "いいよ。", "ごめん、価値観違うよね。", "無理だろ。", "ごめん、他に好きな人がいるんだ。" };
  /// <summary>
  /// The character being talked to, taken from the player's GiveChara. g_Status is the
  /// CharacterStatus on this same object, so both fields refer to one target.
  /// </summary>
  GameObject g_chara;
  CharacterStatus g_Status;
  [SerializeField]
  GameObject OtherButton;
  [SerializeField]
  Text OtherText;

  void Awake()
  {
    Instance = this;
  }

  /// <summary>
  /// Shows the extra option button with the given label. Other later decides what to do only by
  /// searching this label text.
  /// </summary>
  public void SetOther(string str)
  {
    OtherText.text = str;
    OtherButton.SetActive(true);
  }

  /// <summary>
  /// Clears the label as well as hiding the button, so the label's keywords no longer drive Other.
  /// </summary>
  public void HideOther()
  {
    OtherText.text = string.Empty;
    OtherButton.SetActive(false);
  }

  /// <summary>
  /// Each keyword check is an independent if rather than an else chain, so a label containing
  /// keywords from several groups runs every matching action in order.
  /// </summary>
  public void Other()
  {
    if (OtherText.text.IndexOf("HEAL") >= 0 || OtherText.text.IndexOf("疗程") >= 0)
    {
      // The price stays 0 unless the label contains "3000". A label with "HEAL" and "3000" costs
      // 3000, so a player holding 2500 gets the not-enough-money message and the choice is
      // cleared. A label without a price passes the check for any balance of 0 or more and pays 0.
      int money = 0;
      if (OtherText.text.IndexOf("3000") >= 0) money = 3000;
      if (m_CharacterStatus.Money < money)
      {
        SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("You dont have enough money"));
        SoundManager.Instance.PlaySe("buis");
        SystemManager.Instance.ChoiceSentakusi = 0;
      }
      else
      {
        // Pays by adding a negative amount, then heals by the full maximum health value.
        SystemManager.Instance.MoneyAddPay(-money, true);
        CharacterHealth chara_health = SystemManager.Instance.m_Character.GetComponent<CharacterHealth>();
        chara_health.Heal(chara_health.MaxHealth);
      }
    }

    if (OtherText.text.IndexOf("Revival") >= 0 || OtherText.text.IndexOf("復活") >= 0)//復活
    {
      // Set to true if any non-null entry in ChangeCharacter has health at or below zero. The loop
      // skips null slots and doesn't stop at the first match.
      bool rebar = false;
      for (int i = 0; i < SystemManager.Instance.ChangeCharacter.GetLength(0); i++)
      {
        if (SystemManager.Instance.ChangeCharacter[i] != null)
        {
          //復活対象の人を充てる
          Opsive.ThirdPersonController.Health health = SystemManager.Instance.ChangeCharacter[i].GetComponent<Opsive.ThirdPersonController.Health>();
          if (health.CurrentHealth <= 0)
          {
            rebar = true;
          }
        }
      }
      if (!rebar)
      {
        //誰もいない
        g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("復活させるやつがいないぞ。"), 4.0f);
      }
      else
      {
        string title = Localize.Instance.FindChat("倒れたやつを5000円で復活させてやろう！");
        string[] choise = { "OK", "Cancel" };
        // Hands off to the revive choice panel. Hiding this menu and setting NextSentaku keeps
        // Update from restoring the camera and controls while that panel is open.
        SentakuManager.Instance.ShowSentaku(SentakuManager.Sentaku.NekogamiFukkatu, title, choise, g_chara);
        gameObject.SetActive(false);
        NextSentaku = true;
      }
    }

    //NPCの情報を聞く。
    if (OtherText.text.IndexOf("Information") >= 0 || OtherText.text.IndexOf("情報") >= 0)//NPCの情報を聞く。
    {
      ChatEvent chara = g_chara.GetComponent<ChatEvent>();
      // Only the first entry of the target's str_Info is spoken, after localization.
      chara.Chat(Localize.Instance.FindChat(chara.str_Info[0]), 4.0f);
    }

    if (OtherText.text.IndexOf("Part time job") >= 0 || OtherText.text.IndexOf("アルバイト") >= 0)//アルバイト
    {
      string title = Localize.Instance.FindChat("店番頼んでいい？テレビ見てていいから。（広告表示）");
      string[] choise = { "OK", "Cancel" };
      SentakuManager.Instance.ShowSentaku(SentakuManager.Sentaku.CarPartTimeJob, title, choise, g_chara);
      gameObject.SetActive(false);
      NextSentaku = true;
    }
  }

  /// <summary>
  /// The target's Likability at the player's ID decides the outcome. At 10 and above both sides
  /// greet each other, from 0 to 9 the target gives a random short reply, and below 0 it gives a
  /// puzzled reply.
  /// </summary>
  public void Hello()
  {
    //親密度を取得する
    int friend = g_chara.GetComponent<CharacterStatus>().Likability[m_CharacterStatus.ID];
    if(friend >= 10)
    {
      CharacterAI chara_ai = g_chara.GetComponent<CharacterAI>();

      if (chara_ai != null)
      {
        // Before the greeting, an AI-driven target clears its attackers and returns to Defend mode
        // if DefendHuman is set. If it has the matching components, it also unequips its item,
        // stops aiming and turns CharacterIK off.
        chara_ai.AttackerReset();

        //NPC 防衛したいマスタにしている
        if (chara_ai.DefendHuman)
        {
          chara_ai.ChangeMoveMode(CharacterAI.MoveMode.Defend);
        }

        Inventory inventory = g_chara.GetComponent<Inventory>();
        if (inventory != null)
        {
          inventory.UnequipCurrentItem();
        }

        RigidbodyCharacterController chara_move = g_chara.GetComponent<RigidbodyCharacterController>();
        if (chara_move != null)
        {
          chara_move.Aim = false;
        }

        CharacterIK chara_Ik = g_chara.GetComponent<CharacterIK>();
        if (chara_Ik != null)
        {
          chara_Ik.enabled = false;
        }

      }

      m_CharacterStatus.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime("greet_02", "greet_02", false, false, false);
      m_CharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Hello!"), 4.0f);
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Hello!"), 4.0f);

      var m_RigidbodyCharacter = g_chara.GetComponent<RigidbodyCharacterController>();
      // A target whose object name contains "Kitten" gets the caress idle animation and a voice
      // clip instead of the greet animation.
      if (g_chara.name.IndexOf("Kitten") >= 0)
      {
        m_RigidbodyCharacter.TryStartGenericAnime("Caress_idle", string.Empty, false, false, true);
        SoundManager.Instance.PlayVoice("nekonyaakawaii");
      }
      else
      {
        m_RigidbodyCharacter.TryStartGenericAnime("greet_02", "greet_02", false, false, false);
      }
      m_RigidbodyCharacter.StopMovement();


      var sit = g_Status.GetComponent<Sit>();
      var ride = g_Status.GetComponent<Ride>();
      // The target is turned only when it has both Sit and Ride components and neither is active.
      // Using its own height in the look point keeps the turn on the horizontal plane.
      if (sit != null && !sit.IsActive && ride != null && !ride.IsActive)
      {
        //いったん、NPCの方向へvを向けて、
        g_Status.transform.LookAt(new Vector3(m_CharacterStatus.transform.position.x, g_Status.transform.position.y, m_CharacterStatus.transform.position.z));
      }

        //いったん、NPCの方向へvを向けて、
        LookAtIK lookik = g_Status.GetComponent<LookAtIK>();
      if (lookik != null)
      {
        lookik.enabled = true;
        // Each side's LookAtIK is aimed at the other's Headtrm, so the heads track each other
        // during the greeting.
        lookik.solver.target = m_CharacterStatus.Headtrm;
      }

      //NPC側はUCから向いてもらう。
      LookAtIK lookik_c = m_CharacterStatus.GetComponent<LookAtIK>();
      if (lookik_c != null)
      {
        Debug.Log("Hello " + g_Status.Headtrm);
        lookik_c.enabled = true;
        lookik_c.solver.target = g_Status.Headtrm;       
      }
      m_CharacterStatus.transform.LookAt(new Vector3(g_Status.transform.position.x, m_CharacterStatus.transform.position.y, g_Status.transform.position.z));
    
      // StopTalkWait of 3 matches the 3-second Invoke below. Both sides then gain 1 Likability
      // toward each other.
      g_Status.GetComponent<CharacterAI>().StopTalkWait = 3;
      int like = 1;
      g_Status.AddLike(m_CharacterStatus.ID, like);
      m_CharacterStatus.AddLike(g_Status.ID, like);

      // Player input is cut three ways: the gameplay input event, ControllerHandler and the AI's
      // StopMove. OnAllowGameplayInputTPC reverses the first two after 3 seconds.
      EventHandler.ExecuteEvent<bool>(SystemManager.Instance.m_Character, "OnAllowGameplayInput", false);
      SystemManager.Instance.m_Character.GetComponent<ControllerHandler>().enabled = false;
      SystemManager.Instance.m_Character.GetComponent<CharacterAI>().StopMove(true);
      // Invoke finds the method by its string name, so renaming OnAllowGameplayInputTPC would stop
      // the input from coming back.
      Invoke("OnAllowGameplayInputTPC", 3.0f);


    }
    else if(friend >= 0)
    {
      // Int Range excludes the upper bound, giving 0, 1 or 2, one value per reply. Shop members
      // whose name lacks "Weapon" get the shop-style wording.
      int rand = UnityEngine.Random.Range(0, 3);
      if (rand == 0)
      {
        g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Hi."), 4.0f);
      }
      if (rand == 1)
      {
        if (g_chara.GetComponent<ChatEvent>().ShopMember && g_chara.name.IndexOf("Weapon") == -1)
        {
          g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("何かご用ですか？"), 4.0f);
        }
        else
        {
          g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("何か用？"), 4.0f);
        }
      }
      if (rand == 2)
      {
        if (g_chara.GetComponent<ChatEvent>().ShopMember && g_chara.name.IndexOf("Weapon") == -1)
        {
          g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("何かお困りですか？"), 4.0f);
        }
        else
        {
          g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("･･･？何？"), 4.0f);
        }
      }
    }else if (friend < 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Huh? Who?"), 4.0f);
    }

  }

  /// <summary>
  /// The target's LookAtIK is switched on whatever the outcome. At 10 and above the target follows,
  /// from 1 to 9 it says it's busy, and at 0 or below it asks why.
  /// </summary>
  public void Comeon()
  {
    LookAtIK lookik = g_Status.GetComponent<LookAtIK>();
    if (lookik != null)
    {
      lookik.enabled = true;
    }

    int friend = g_chara.GetComponent<CharacterStatus>().Likability[m_CharacterStatus.ID];
    if (friend >= 10)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("OK."), 4.0f);
      
      // A seated target stands up first so it can follow.
      if (g_chara.GetComponent<Sit>() != null && g_chara.GetComponent<Sit>().IsActive) g_chara.GetComponent<Sit>().StopAbility();
      
      var chara_ai = g_chara.GetComponent<CharacterAI>();

      {
        chara_ai.DefendStart(SystemManager.Instance.m_Character);
        // Speed grows by the integer division of affection above 10 by 15. At 40 it adds
        // (40-10)/15 = 2; at 24 it adds 0.
        chara_ai.Speed += (friend - 10) / 15;

        // A follower whose name contains this exact mob label also has its IsRendered child
        // component disabled.
        if (chara_ai.name.IndexOf("2_sentaiWhite (Mob)") >= 0)
        {
          //アシだから非表示
          chara_ai.GetComponentInChildren<IsRendered>().enabled = false;
        }
      }
    }
    else if (friend > 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Sorry,I'm busy now."), 4.0f);
    }
    if (friend <= 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Huh? Why?"), 4.0f);
    }

  }

  /// <summary>
  /// At 10 or more the target acknowledges, turns DefendHuman off and goes Idle, which ends the
  /// following. From 2 to 9 it gives the busy reply, at 0 and 1 the puzzled reply, and below 0 a
  /// random kidding line.
  /// </summary>
  public void Wait()
  {
    LookAtIK lookik = g_Status.GetComponent<LookAtIK>();
    if (lookik != null)
    {
      lookik.enabled = true;
    }

    int friend = g_chara.GetComponent<CharacterStatus>().Likability[m_CharacterStatus.ID];
    if (friend >= 10)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("OK."), 4.0f);
      var chara_ai = g_chara.GetComponent<CharacterAI>();
      chara_ai.DefendHuman = false;
      chara_ai.ChangeMoveMode(CharacterAI.MoveMode.Idle);
    }
    else if (friend > 1)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Sorry,I'm busy now."), 4.0f);
    }
    else if (friend < 10 && friend >= 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Huh? Why?"), 4.0f);
    }
    else if (friend <= 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat(ChatRandomKidding()), 4.0f);
    }
  }

  /// <summary>
  /// Hides this menu and opens the player's item list in give mode.
  /// </summary>
  public void Give()
  {
    gameObject.SetActive(false);
    ItemListManager.Instance.ShowCharacterItem(ItemListManager.ItemAction.Give);
  }

  public void Apologize()
  {
    LookAtIK lookik = g_Status.GetComponent<LookAtIK>();
    if (lookik != null)
    {
      lookik.enabled = true;
    }

    CharacterStatus chara = g_chara.GetComponent<CharacterStatus>();
    CharacterAI chara_ai = chara.GetComponent<CharacterAI>();

    int friend = chara.Likability[m_CharacterStatus.ID];

    if (friend < 0)
    {
      // Negative affection is raised first. From -4, 10 + (-4) = 6 is positive, so 4 is added.
      // From -15, 10 + (-15) = -5, so only 10 is added. Afterwards friend holds the amount added,
      // not the new affection, and the reply below is chosen from that amount.
      if (10 + chara.Likability[m_CharacterStatus.ID] > 0)
      {
        friend = -chara.Likability[m_CharacterStatus.ID];
      }
      else
      {
        friend = 10;
      }
      chara.AddLike(m_CharacterStatus.ID, friend);
    }

    if (friend >= 10)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("...?"), 4.0f);
    }
    else if (friend >= 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Huh!?"), 4.0f);
    }
    else if (friend < 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("I will never forgive you!"), 4.0f);
    }

    // A chasing or attacking target drops to Idle only if its affection, read again after the
    // adjustment, is now above 0.
    if (chara_ai.isMoveMode == CharacterAI.MoveMode.Chase || chara_ai.isMoveMode == CharacterAI.MoveMode.Attack)
    {
      if (chara.Likability[m_CharacterStatus.ID] > 0)
      {
        chara_ai.ChangeMoveMode(CharacterAI.MoveMode.Idle);
      }
    }
  }

  /// <summary>
  /// Builds five options in this order: two compliments, then either a third compliment or the
  /// money request depending on a coin flip, then two belittling lines.
  /// </summary>
  public void Talk()
  {
    TalkList.Clear();

    bool GiveMe = (UnityEngine.Random.Range(0, 2) == 1);

    int rand = UnityEngine.Random.Range(0, TalkCompliment.GetLength(0));
    TalkList.Add(Localize.Instance.FindChat(TalkCompliment[rand]));
    int rand_old = UnityEngine.Random.Range(0, TalkCompliment.GetLength(0));
    // A repeated index moves up by one and wraps. With five compliments, rand 4 and rand_old 4
    // make rand_old 5, which is past 4, so it wraps to 0.
    if (rand == rand_old)
    {
      rand_old += 1;
      if (rand_old > TalkCompliment.GetLength(0) - 1)
      {
        rand_old = 0;
      }
    }
    TalkList.Add(Localize.Instance.FindChat(TalkCompliment[rand_old]));

    if (!GiveMe)
    {
      // The third compliment is shifted past rand and then past rand_old, using the same wrap
      // step.
      int rand2 = UnityEngine.Random.Range(0, TalkCompliment.GetLength(0));
      if (rand == rand2)
      {
        rand2 += 1;
        if (rand2 > TalkCompliment.GetLength(0) - 1)
        {
          rand2 = 0;
        }
      }
      if (rand_old == rand2)
      {
        rand2 += 1;
        if (rand2 > TalkCompliment.GetLength(0) - 1)
        {
          rand2 = 0;
        }
      }
      TalkList.Add(Localize.Instance.FindChat(TalkCompliment[rand2]));
    }

    if (GiveMe)
    {
      TalkList.Add(Localize.Instance.FindChat(TalkGivemeMoney[0]));
    }

    rand = UnityEngine.Random.Range(0, TalkBelittle.GetLength(0));
    TalkList.Add(Localize.Instance.FindChat(TalkBelittle[rand]));
    rand_old = UnityEngine.Random.Range(0, TalkBelittle.GetLength(0));
    if (rand == rand_old)
    {
      rand_old += 1;
      if (rand_old > TalkBelittle.GetLength(0) - 1)
      {
        rand_old = 0;
      }
    }
    TalkList.Add(Localize.Instance.FindChat(TalkBelittle[rand_old]));

    string title = Localize.Instance.FindChat(string.Empty);
    string[] sentakusi = TalkList.ToArray();
    // The panel opens for the target with Talk1 as its kind. This menu then hides, with
    // NextSentaku set so Update leaves the camera alone.
    SentakuManager.Instance.ShowSentaku(SentakuManager.Sentaku.Talk1, title, sentakusi, g_chara);
    gameObject.SetActive(false);
    NextSentaku = true;
  }

  /// <summary>
  /// A kiss needs 70 or more. From 21 to 69 the target says not yet, from 1 to 20 it declines, and
  /// at 0 or below it gives a kidding line.
  /// </summary>
  public void Kiss()
  {
    int friend = g_chara.GetComponent<CharacterStatus>().Likability[m_CharacterStatus.ID];

    if (friend >= 70)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("OK."), 4.0f, 1.2f);

      // Each side's animation comes from its own Sex: 0 uses kiss_00N, and any other value uses
      // f02_kiss_00N.
      string anime = "f02_kiss_00N";
      if (m_CharacterStatus.Sex == 0) anime = "kiss_00N";

      m_CharacterStatus.GetComponent<RigidbodyCharacterController>().TryStartGenericAnime(anime, anime, false, false,false);

      if (g_chara.GetComponent<Sit>() != null && g_chara.GetComponent<Sit>().IsActive) g_chara.GetComponent<Sit>().StopAbility();

      LookAtIK lookik = g_Status.GetComponent<LookAtIK>();
      if (lookik != null)
      {
        lookik.enabled = true;
        lookik.solver.target = m_CharacterStatus.Headtrm;
      }

      //NPC側はUCから向いてもらう。
      LookAtIK lookik_c = m_CharacterStatus.GetComponent<LookAtIK>();
      if (lookik_c != null)
      {
        lookik_c.enabled = true;
        lookik_c.solver.target = g_Status.Headtrm;
      }
      Rigidbody rd = m_CharacterStatus.GetComponent<Rigidbody>();
      // Both rigidbodies become kinematic with every position and rotation axis frozen, so physics
      // can't move the pair while the animation plays.
      rd.isKinematic = true;
      rd.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

      EventHandler.ExecuteEvent<bool>(SystemManager.Instance.m_Character, "OnAllowGameplayInput", false);
      SystemManager.Instance.m_Character.GetComponent<ControllerHandler>().enabled = false;
      // Input returns after 5 seconds, the same as the StopTalkWait of 5 set on the target below.
      Invoke("OnAllowGameplayInputTPC", 5.0f);

      var m_RigidbodyCharacter = g_chara.GetComponent<RigidbodyCharacterController>();
      anime = "f02_kiss_00N";
      if (g_Status.Sex == 0) anime = "kiss_00N";
      m_RigidbodyCharacter.TryStartGenericAnime(anime, anime, false, false,false);
      m_RigidbodyCharacter.StopMovement();

      Rigidbody rd_c = g_chara.GetComponent<Rigidbody>();
      rd_c.isKinematic = true;
      rd_c.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

      // Gap between the pair: 0.39 by default, 0.34 when both have Sex 1, 0.45 when both have Sex
      // 0.
      float dis = 0.39f;
      if (g_Status.Sex == 1 && m_CharacterStatus.Sex == 1) dis = 0.34f;
      if (g_Status.Sex == 0 && m_CharacterStatus.Sex == 0) dis = 0.45f;

      // Order matters. Both face each other first. The target is then moved onto the player's
      // position and translated back dis along its own forward axis. That axis still points the
      // way it faced the player, so the target ends dis from the player on the side it came from,
      // still facing them.
      g_Status.transform.LookAt(new Vector3(m_CharacterStatus.transform.position.x, g_Status.transform.position.y, m_CharacterStatus.transform.position.z));
      m_CharacterStatus.transform.LookAt(new Vector3(g_Status.transform.position.x, m_CharacterStatus.transform.position.y, g_Status.transform.position.z));

      g_Status.transform.position = m_CharacterStatus.transform.position;
      g_Status.transform.Translate(0, 0, -dis);

      g_Status.GetComponent<CharacterAI>().StopTalkWait = 5;
      int like = 1;
      g_Status.AddLike(m_CharacterStatus.ID, like);
    }
    else if (friend > 20)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("When we are close..."), 4.0f);
    }
    else if (friend > 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("No, Thank you."), 4.0f);
    }
    if (friend <= 0)
    {
      g_chara.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat(ChatRandomKidding()), 4.0f);
    }
  }

  /// <summary>
  /// Range(0, 3) on ints gives 0 to 2, matching the three entries. The returned text is a key, and
  /// callers pass it to FindChat.
  /// </summary>
  public string ChatRandomKidding()
  {
    string[] chat = new string[]
    {
      "Are you kidding?",
      "Stop joking!",
      "Hey! Stop messing around."
    };
    int rnd = UnityEngine.Random.Range(0, 3);
    return chat[rnd];
  }

  /// <summary>
  /// Opens the target's status screen. Setting NextSentaku during this same Update keeps the
  /// closing step from resetting the camera.
  /// </summary>
  public void Status()
  {
    gameObject.SetActive(false);
    StatusManager.Instance.ShowStatus(g_chara);
    NextSentaku = true;
  }

  /// <summary>
  /// Cleared at the start of every Update and set by any action that opens another panel in that
  /// frame. The end of Update reads it to decide whether to close.
  /// </summary>
  bool NextSentaku = false;

  void Update()
  {
    NextSentaku = false;
    //決定キー
    if (SystemManager.Instance.ChoiceSentakusi >= 1)
    {
      // Choice numbers 1 to 9 map to the actions below. Other values do nothing, and no action
      // runs when GiveChara is null or has no CharacterStatus.
      int Choice = SystemManager.Instance.ChoiceSentakusi;
      m_CharacterStatus = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>();
      g_chara = m_CharacterStatus.GiveChara;

      if (g_chara != null)
      {
        g_Status = g_chara.GetComponent<CharacterStatus>();
      }

      if (g_chara != null && g_Status != null)
      {
        if (Choice == 1)//こんにちわ
        {
          Hello();
        }
        if (Choice == 2)//ついてきて
        {
          Comeon();
        }
        if (Choice == 3)//渡す
        {
          Give();
        }
        if (Choice == 4)//謝る
        {
          Apologize();
        }
        if (Choice == 5)//待ってて
        {
          Wait();
        }
        if (Choice == 6)//話す
        {
          Talk();
        }
        if (Choice == 7)//キスする
        {
          Kiss();
        }
        if (Choice == 8)//ステータス
        {
          Status();
        }
        if (Choice == 9)//その他
        {
          Other();
        }
      }
    }

    // Once the choice system stops waiting, this menu hides. The camera and controls are restored
    // only if no action opened another panel this frame.
    if (!SystemManager.Instance.isWaitingSentaku)
    {
      gameObject.SetActive(false);
      if (!NextSentaku) SentakuClose();
    }
  }

  public void UpdateSentakusiCanvas(List<ItemSub> isubs)
  {
  }

  void SentakuClose()
  {
    SystemManager.Instance.CameraReset();
    SystemManager.Instance.SousaCanvasActive(true);
  }

  /// <summary>
  /// Runs by delayed Invoke from Hello and Kiss. It turns off the player's LookAtIK and reverses
  /// the input lock, using whatever m_CharacterStatus holds when it fires.
  /// </summary>
  void OnAllowGameplayInputTPC()
  {
    LookAtIK lookik = m_CharacterStatus.GetComponent<LookAtIK>();
    if (lookik != null)
    {
      lookik.enabled = false;
    }
    SystemManager.Instance.m_Character.GetComponent<CharacterAI>().StopMove(true);
    EventHandler.ExecuteEvent<bool>(SystemManager.Instance.m_Character, "OnAllowGameplayInput", true);
    SystemManager.Instance.m_Character.GetComponent<ControllerHandler>().enabled = true;
  }

  /// <summary>
  /// Starts the receiver's Give01 animation and stands the giver up if seated. It turns the giver
  /// toward the receiver and, if the receiver has a Sit that isn't active, turns the receiver
  /// toward the player character. The receiver's AI then gets a StopTalkWait of 3.
  /// </summary>
  public void GiveAnime(CharacterStatus m_CharaStatus,CharacterStatus g_CharaStatus)
  {
    RigidbodyCharacterController chara = g_CharaStatus.GetComponent<RigidbodyCharacterController>();
    Sit chara_sit = g_CharaStatus.GetComponent<Sit>();
    Sit m_chara_sit = m_CharaStatus.GetComponent<Sit>();
    if (chara != null)
    {
      chara.TryStartGenericAnime(string.Empty, "Give01", false, false, false);
    }

    //渡される側(player)
    g_CharaStatus.GiveChara = SystemManager.Instance.m_Character;
    if (m_chara_sit != null && m_chara_sit.IsActive)
    {
      m_chara_sit.StopAbility();
    }

    //渡す側(NPC)
    m_CharaStatus.transform.LookAt(new Vector3(g_CharaStatus.transform.position.x, m_CharaStatus.transform.position.y, g_CharaStatus.transform.position.z));
    if (chara_sit != null && !chara_sit.IsActive)
    {
      g_CharaStatus.transform.LookAt(new Vector3(SystemManager.Instance.m_Character.gameObject.transform.position.x, g_CharaStatus.transform.position.y, SystemManager.Instance.m_Character.gameObject.transform.position.z));
    }
    g_CharaStatus.GetComponent<CharacterAI>().StopTalkWait = 3;
  }
}
