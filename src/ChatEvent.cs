/*
 * Gives a character its spoken lines and matching reactions: a greeting when the player enters its
 * trigger, damage and death cries, and for shop staff a sit-down remark followed by an order
 * choice. Text goes through Localize and is shown above this object with
 * SystemManager.ChatNewText. The flags isSaw, isCharacterSitSaw, isWaitSentaku and isOrdered link
 * the trigger callbacks, OnSitNear and Update. A greeting sets isSaw, Update needs isSaw and a
 * seated player before it calls OnSitNear, and OnSitNear raises isWaitSentaku so that Update polls
 * for the chosen option. Static tables of exchanges and solo lines are served through index-based
 * getters.
 */
using System;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities.StateBehaviors;
using static Opsive.ThirdPersonController.Abilities.DamageVisualization;

[DisallowMultipleComponent]
[RequireComponent(typeof(CharacterStatus))]
public class ChatEvent : MonoBehaviour
{
    private CharacterStatus m_CharacterStatus;

    public string[] str_Attack;                         // 攻撃時の掛け声
    private RootMotion.FinalIK.LookAtIK m_LookAtIK;
    private CharacterAI m_CharacterAI;

    public bool Like1OverAisatu;                        // 挨拶は好感度1以上
    public bool ForCatAtSchool;                         // 学校で会った時の猫向けの挨拶
    public bool ForChildAtSchool;                       // 学校で会った時の子供向けの挨拶
    public bool ForCat;                                 // 猫向け挨拶
    public bool ForChild;                               // 子供向け挨拶
    public bool ForTime;                                // 時間で変わる挨拶
    private ChatChange m_ChatChange;

    [SerializeField] private Transform ChatTrm;
    public bool ShopMember;                             // ショップのメンバー
    public bool ComeNearTalk;                           // 近づいて来て話しかける
    public bool SitNearTalk;                            // 座った時近くで話しかける
    [SerializeField] private EventSentaku m_EventSentaku;
    public bool SitNearOrder;                           // 座った時近くで注文を聞く
    [SerializeField] private EventExitShop m_EventExitShop;
    public bool isCharacterSitSaw;                      // 既に座ってる誰かを見た
    public bool isWaitSentaku;                          // 選択肢を待っている
    public bool isDamaged;                              // ダメージ
    public bool isDied;                                 // 死亡した
    public bool isSaw;                                  // 近づいて来た
    public bool isOrdered;                              // もう注文を済ませた
    public bool AllowAddOrder;                          // 注文追加を許可する
    /// <summary>
    /// Greeting cooldown: 0 means idle, Aisatu sets it to 1, and Update adds elapsed time until it
    /// passes 15, then zeroes it. A new greeting needs 0 or a value above 10, which is about 9
    /// seconds after the last one.
    /// </summary>
    public float AisatuWait;
    public ShopEnterTrigger ShopEnterINPoint;
    public ShopEnterTrigger ShopEnterOUTPoint;

    // 挨拶
    public string str_Aisatu = string.Empty;
    /// <summary>
    /// Copy of the inspector greeting taken in Awake; Reset restores str_Aisatu from it after
    /// OnDamage has replaced the greeting with a pain line.
    /// </summary>
    private string str_AisatuBU = string.Empty;
    public string str_Thankyou = string.Empty;
    public string str_SitNearTalk = string.Empty;
    public string str_NGPlaceNear = string.Empty;
    public string str_HatePlayer = "Get away!";          // プレイヤーを嫌っている
    public string[] str_Damage = new string[] {"AUGH!", "Ouch!!", "Gak!!", "Stop it!", "What the hell!?"};
    public string[] str_DamageHot = new string[] { "ほあちゃっ！", "あちゃっあちゃっ！！", "ふひっ、燃えてるぅ！" };
    public string[] str_Die = new string[] { "Ahhhhhhhh!" };
    public string[] str_Info = new string[] { string.Empty };
    // 選択肢
    public string str_SentakuTitie = string.Empty;
    public string[] str_Sentaku = new string[] { };

    /// <summary>
    /// Each entry holds two pairs of lines; GetChatZatudan reads only the first pair, where index 0
    /// is the opening line and index 1 the reply.
    /// </summary>
    private static string[,,] Zatudan = new string[,,] {
        {{"昨日のあのドラマ見た？","見たけど、話がつまらなかったね。"},{string.Empty,string.Empty}},
        {{"宿題忘れた。","その授業サボっちゃおうか？"},{string.Empty,string.Empty}},
        {{"昨日の帰り道に変な人がいた。","あなたほどじゃないでしょ。"},{string.Empty,string.Empty}},
        {{"あいつホント嫌い。","向こうも同じだと思うよ。"},{string.Empty,string.Empty}},
        {{"彼、マジでムカつく！","別れちゃえば？"},{string.Empty,string.Empty}},
        {{"昨日財布落とした。","残念だったね。"},{string.Empty,string.Empty}},
        {{"電車でまた痴漢された。","詳しく聞かせて。"},{string.Empty,string.Empty}},
        {{"あの寿司屋美味しいと思う？","まあまあかな。"},{string.Empty,string.Empty}},
        {{"あのカフェ行った？","まだ。"},{string.Empty,string.Empty}},
        {{"あのカフェ行った？","行ったよ。マカロンがおすすめ。"},{string.Empty,string.Empty}},
        {{"ゴホゴホ","風邪？"},{string.Empty,string.Empty}},
        {{"あいつまた人のネタをパクッてたよ。","また？恥知らずだな。"},{string.Empty,string.Empty}},
        {{"無知は罪だと思う。","ソクラテスでも読んだの？"},{string.Empty,string.Empty}},
        {{"空を飛びたい！","頭はとっくに飛んでるんだね。"},{string.Empty,string.Empty}},
        {{"すぐ人のせいにするよね。","みんなそうだよ。"},{string.Empty,string.Empty}},
        {{"元気ないね。","実は…。"},{string.Empty,string.Empty}},
        {{"首にあるのってキスマーク？","え！？何もしてないよ！"},{string.Empty,string.Empty}},
        {{"はぁ…。","何かあった？"},{string.Empty,string.Empty}},
        {{"ウヒウヒウヒ…。","下品な笑い方だね。"},{string.Empty,string.Empty}},
        {{"昨日お金拾った。","警察に届けないと遺失物横領の罪だね。"},{string.Empty,string.Empty}},
        {{"幸せになりたい！","多分無理。"},{string.Empty,string.Empty}},
        {{"何かいいことないかな。","なにもないよ。"},{string.Empty,string.Empty}},
        {{"告られた。","嘘つけ。"},{string.Empty,string.Empty}},
        {{"ゲホッ！ゴホッ！ギョエエエ！","調子良さそうだね。"},{string.Empty,string.Empty}},
        {{"腰が痛い。","やり過ぎだよ。"},{string.Empty,string.Empty}},
        {{"肩凝ってる。","揉めって言ってんの？"},{string.Empty,string.Empty}},
        {{"昨日お小遣いもらった。","今月分は全部使っちゃった。"},{string.Empty,string.Empty}},
        {{"食欲が凄くて…。","食べるなら食べ物だけにして。"},{string.Empty,string.Empty}},
        {{"こっち見ないで。","そっちなんか見てないよ。自意識過剰だよ。"},{string.Empty,string.Empty}},
        {{"彼ってイケメン！","私のタイプじゃないかな。"},{string.Empty,string.Empty}},
        {{"彼のことどう思った？","マジかっこいい。"},{string.Empty,string.Empty}},
        {{"イケてるよね。そうなりたいな。","お世辞はやめて。"},{string.Empty,string.Empty}},
        {{"学校がつまらない。","なら、やめたら？"},{string.Empty,string.Empty}},
        {{"私って頭いい！","バカ発見。"},{string.Empty,string.Empty}},
        {{"昨日何食べた？","忘れた。"},{string.Empty,string.Empty}},
        {{"昨日何食べた？","食べてない。"},{string.Empty,string.Empty}},
        {{"昨日何食べた？","冷蔵庫に牛フィレがあったからフォアグラと合わせて食べた。"},{"なにそれすごい。",string.Empty}},
        {{"ビーフ・ウェリントン食べたい。","作ってあげようか？"},{"うん。",string.Empty}},
        {{"ミレリーゲ・アラ・パンナ・コン・イ・ブロッコリ食べたい。","作ってあげようか？"},{"うん。",string.Empty}},
        {{"恋人がクチャラーなんだ…。","類は友を呼ぶって言わせたいの？"},{string.Empty,string.Empty}},
        {{"恋人がクチャラーなんだ…。","何かできることある？"},{string.Empty,string.Empty}},
        {{"昨日2時間しか寝てない。","なにしてたの？"},{"言えないよ。",string.Empty}},
        {{"私天才かも。","その思考回路がまさにバカ。"},{"そうだね…。",string.Empty}},
        {{"学校終わったらケーキ食べたくない？","当然！"},{string.Empty,string.Empty}},
        {{"愛されたい。","うぬぼれんな。"},{string.Empty,string.Empty}},
        {{"愛されたい。","愛される人になることが先だよね。"},{string.Empty,string.Empty}},
        {{"彼氏に浮気された･･･。","えっ！？マジ？"},{string.Empty,string.Empty}}
    };

    private static string[] Hitorigoto = new string[] {
        "早く帰りたい。","授業だるい。","勉強楽しい！","おなかすいた。","眠いけどがんばろ。","ビーフ・ウェリントン食べたい。","ミレリーゲ・アラ・パンナ・コン・イ・ブロッコリ食べたい。","お昼に何食べようかな。","夕飯に何食べようかな。"
    };

    public float ChatOffsetY = 0.22f;
    public float distance = 4f;
    public string TalkOther = string.Empty;


    void Awake()
    {
        m_CharacterStatus = GetComponent<CharacterStatus>();
        m_LookAtIK = GetComponent<RootMotion.FinalIK.LookAtIK>();
        m_CharacterAI = GetComponent<CharacterAI>();
        // Awake is the only place the backup is taken, so it must happen before anything changes
        // str_Aisatu.
        str_AisatuBU = str_Aisatu;
        m_ChatChange = GetComponent<ChatChange>();
    }
    void OnTriggerEnter(Collider col)
    {
        Aisatu(col);
    }
    void OnTriggerExit(Collider col)
    {
        // Only solid colliders count here. Characters with a ShopEnterINPoint keep their seen
        // state when the player leaves, and Update clears it for them when the shop entry trigger
        // fires.
        if(col.isTrigger == false)
        {
            if(ShopEnterINPoint==null)
            {
                if(col.CompareTag("Player"))
                {
                    isCharacterSitSaw = false;
                    isSaw = false;
                    LookAtPlayer(false);
                }
            }
        }
    }
    public void OnSitNear()
    {
        if (SitNearTalk == true && isDied == false && ShopMember == true)
        {
            // A repeat order is offered only when AllowAddOrder is set; otherwise the remark and
            // choice come once until shop entry or Reset clears isOrdered.
            if((isOrdered==false)||(AllowAddOrder==true))
            {
                LookAtPlayer(true);
                SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat(str_SitNearTalk), ChatOffsetY, 4f);
                if (SitNearOrder == true)
                {
                    // The options appear only where InSusiya reports true; elsewhere the character
                    // still speaks, but isWaitSentaku stays false.
                    if (SystemManager.Instance.InSusiya() == true)
                    {
                        // Each option goes through Localize.FindKey, so str_Sentaku holds keys;
                        // the localized array keeps the same order, so the chosen index maps back
                        // to str_Sentaku.
                        string[] sentaku = new string[str_Sentaku.GetLength(0)];
                        for (int cnt = 0; cnt < str_Sentaku.GetLength(0); cnt++)
                        {
                            sentaku[cnt] = SingletonMonoBehaviour<Localize>.Instance.FindKey(str_Sentaku[cnt]);
                        }
                        SystemManager.Instance.ShowSentakusi(SingletonMonoBehaviour<Localize>.Instance.FindChat(str_SentakuTitie), sentaku);
                        isWaitSentaku = true;
                    }
                }
            }
        }
    }
    public void OnDamage(GameObject Attacker, float amount, DamageType dtype = DamageType.None)
    {
        // Cars get no speech, likability or expression changes.
        if (CompareTag("Car"))
        {
            return;
        }

        if(Attacker!=null)
        {
            Debug.Log("is Damaged name=" + name);
            if(Attacker.CompareTag("Player"))
            {
                // Likability toward the attacker drops by the damage truncated to an int, so 12.7
                // damage lowers it by 12; mood drops 10 only when an attacker is given.
                m_CharacterStatus.AddLike(SystemManager.Instance.m_CharacterStatus.ID, -(int)amount);
            }
            else
            {
                CharacterStatus otherid = Attacker.GetComponent<CharacterStatus>();
                if (otherid != null)
                {
                    m_CharacterStatus.AddLike(otherid.ID, -(int)amount);
                }
            }
            m_CharacterStatus.isMood -= 10;
        }

        string str = string.Empty;
        // Non-fire damage picks a random line. Random.Range with int bounds excludes the upper
        // bound, so every entry can come up, and str_Damage must not be empty.
        if (dtype != DamageType.Fire)
        {
            str = SingletonMonoBehaviour<Localize>.Instance.FindDamage(str_Damage[UnityEngine.Random.Range(0, str_Damage.GetLength(0))]);
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY, 4f);
            // Storing the pain line in str_Aisatu makes the next greeting repeat it until Reset
            // restores the backup.
            str_Aisatu = str;
        }
        else if (dtype == DamageType.Fire && str_DamageHot.GetLength(0) > 0)
        {
            // Fire damage always uses the last str_DamageHot entry, and an empty array means no
            // line is shown.
            str = SingletonMonoBehaviour<Localize>.Instance.FindDamage(str_DamageHot[str_DamageHot.GetLength(0) - 1]);
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY, 4f);
            str_Aisatu = str;
        }

        m_CharacterStatus.SetShapeEyeSmall(30);
    }
    // 死亡演出
    public void OnDie(GameObject attacker)
    {
        isDied = true;
        SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindDie(str_Die[UnityEngine.Random.Range(0, str_Die.GetLength(0))]), ChatOffsetY, 4f);
        // Picks one of two death expressions with equal chance.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            m_CharacterStatus.SetShapeEyeWhite(false);
        }
        else
        {
            m_CharacterStatus.SetShapeEyeClose();
        }
        // A character whose object name contains Keikan also reports its death, with the attacker,
        // to PoliceManager.
        if (name.IndexOf("Keikan") >= 0)
        {
            PoliceManager.Instance.PoliceDie(attacker);
        }

        // 起こしてくれる人に追加
        if (m_CharacterAI.isPlayerChara == false)
        {
            if (m_CharacterAI.WakeupON == true)
            {
                StudentManager.Instance.AddWakeUpObj(m_CharacterAI);
            }
        }

        m_CharacterAI.AttackerAdd(attacker);
        m_CharacterAI.AlertCol(15, "Player");
    }
    public void Aisatu(Collider col)
    {
        // Only the player is greeted: the collider must be tagged Player and carry a
        // CharacterStatus. LookAtIK turns toward the player even when the cooldown then blocks the
        // greeting.
        if (ComeNearTalk == true && isDied == false && col.CompareTag("Player") && col.gameObject.HasComponent<CharacterStatus>() == true)
        {
            LookAtPlayer(true);

            if (AisatuWait == 0f || AisatuWait > 10f)
            {
                // The cooldown starts before any branch, so a hostile line or a ChatChange line
                // also blocks greetings for the next 9 seconds or so.
                AisatuWait = 1f;
                // Likability is read at the player's ID, and a negative value overrides every
                // other greeting.
                int Like = m_CharacterStatus.Likability[SystemManager.Instance.m_CharacterStatus.ID];
                if (Like < 0)
                {
                    SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat(str_HatePlayer), ChatOffsetY, 4f);
                    m_CharacterStatus.SetShapeEyeSmall();
                    return;
                }

                if (m_ChatChange != null)
                {
                    // A ChatChange line takes precedence over the normal greeting and does not set
                    // isSaw, so it can repeat whenever the cooldown allows.
                    if(m_ChatChange.CheckChange(col) != null)
                    {
                        SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindAisatu(m_ChatChange.CheckChange(col)), ChatOffsetY, 4f);
                        return;
                    }
                }

                if (Like >= 0)
                {
                    // With Like1OverAisatu set, a likability of exactly 0 gets no greeting;
                    // without it, 0 passes here.
                    if((Like1OverAisatu==false) || (Like > 0))
                    {
                        // isSaw limits the normal greeting to once per approach; leaving the
                        // trigger, shop entry or Reset clears it.
                        if (isSaw == false)
                        {
                            // An empty greeting gets a fallback only when likability is above 0;
                            // at 0 the method returns without speaking or setting isSaw.
                            if (str_Aisatu.Length <= 0)
                            {
                                if (m_CharacterStatus.Likability[SystemManager.Instance.m_CharacterStatus.ID] <= 0)
                                {
                                    return;
                                }
                                str_Aisatu = "早上好。";
                            }

                            if (ForCatAtSchool == true && col.gameObject.name.IndexOf("nekoS") >= 0)
                            {
                                SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindAisatu(ChatManager.Instance.GetAisatuCat(m_CharacterStatus.Sex, m_CharacterStatus.isPersonality, m_CharacterStatus.isMood, m_CharacterStatus.Likability[SystemManager.Instance.m_CharacterStatus.ID])), ChatOffsetY, 4f);
                            }
                            else if (SystemManager.Instance.NowPlace(transform.position) > 0 && ForChildAtSchool == true && col.gameObject.name.IndexOf("Child") >= 0)
                            {
                                // The child greeting also needs NowPlace above 0 at this
                                // character's position; the cat greeting has no place check.
                                SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindAisatu(ChatManager.Instance.GetAisatuChild(m_CharacterStatus.Sex, m_CharacterStatus.isPersonality, m_CharacterStatus.isMood, m_CharacterStatus.Likability[SystemManager.Instance.m_CharacterStatus.ID])), ChatOffsetY, 4f);
                            }
                            else
                            {
                                // This call also passes the greeting's length, measured before
                                // localization.
                                SystemManager.Instance.ChatNewText(gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat(str_Aisatu), ChatOffsetY, 4f, str_Aisatu.Length);
                            }
                            m_CharacterStatus.SetShapeReset();

                            isSaw = true;
                        }
                    }
                }
            }
        }
    }
    public void Update()
    {
        if(AisatuWait > 0f)
        {
            if(AisatuWait <= 15f)
            {
                AisatuWait += Time.deltaTime;
            }
            else
            {
                AisatuWait = 0f;
            }
        }
        if(ShopMember==true)
        {
            if(ShopEnterINPoint != null)
            {
                // Enter is consumed here, so each pass through the shop entry resets the seen,
                // sitting and ordered flags once and fires m_EventExitShop once.
                if(ShopEnterINPoint.Enter==true)
                {
                    isSaw = false;
                    isCharacterSitSaw = false;
                    isOrdered = false;
                    ShopEnterINPoint.Enter = false;
                    m_EventExitShop.Invoke();
                }
            }
        }
        if(SitNearTalk == true)
        {
            // isCharacterSitSaw latches, so OnSitNear fires once per sit. It needs a seated player
            // who has already been greeted, and it re-arms only after the player stands.
            if(isCharacterSitSaw == false)
            {
                if(SystemManager.Instance.isCharacterSat == true)
                {
                    if(isSaw == true)
                    {
                        isCharacterSitSaw = true;
                        OnSitNear();
                    }
                }
            }
            else
            {
                if(SystemManager.Instance.isCharacterSat == false)
                {
                    isCharacterSitSaw = false;
                }
            }
        }

        if(isWaitSentaku==true)
        {
            // A ChoiceSentakusi of 0 or more means an option was picked; it is forwarded to
            // m_EventSentaku, and any index above 0 marks the order as placed.
            if (SystemManager.Instance.ChoiceSentakusi >= 0)
            {
                isWaitSentaku = false;
                m_EventSentaku.Invoke(SystemManager.Instance.ChoiceSentakusi);
                if(SystemManager.Instance.ChoiceSentakusi > 0)
                {
                    isOrdered = true;
                }
            }
        }
    }
    private void LookAtPlayer(bool bl)
    {
        if (m_LookAtIK != null)
        {
            if (m_LookAtIK.solver.head != null)
            {
                // The target is set only when enabling; disabling just turns the IK off and leaves
                // the old target. Characters whose solver has no head are left untouched.
                if (bl == true)
                {
                    m_LookAtIK.solver.target = SystemManager.Instance.m_CharacterStatus.Headtrm;
                }
                m_LookAtIK.enabled = bl;
            }
        }
    }
    public void Chat(string str, float distance = 4.0f)
    {
        // Empty text is ignored in all three overloads.
        if(str.Length == 0)
        {
            return;
        }
        SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY, distance);
    }
    public void Chat(string str, float distance,float time)
    {
        if (str.Length == 0)
        {
            return;
        }
        // When ChatTrm is assigned it is passed on to ChatNewText; otherwise the call leaves it
        // out.
        if (ChatTrm == null)
        {
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY, distance, time);
        }
        else
        {
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY, distance, time, ChatTrm);
        }
    }
    public void Chat(string str, float distance, float time,float yadd)
    {
        if (str.Length == 0)
        {
            return;
        }
        if (ChatTrm == null)
        {
            // yadd is added to the usual offset, so with the default 0.22 a yadd of 0.1 passes
            // 0.32.
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY + yadd, distance, time);
        }
        else
        {
            SystemManager.Instance.ChatNewText(gameObject, str, ChatOffsetY + yadd, distance, time, ChatTrm);
        }
    }
    public void Reset()
    {
        // Restores the Awake greeting and clears every conversation, damage and death flag, so the
        // character can greet and take orders again.
        str_Aisatu = str_AisatuBU;
        isCharacterSitSaw = false;
        isWaitSentaku = false;
        isDamaged = false;
        isDied = false;
        isSaw = false;
        isOrdered = false;
    }

    public static string GetChatZatudan(int syurui,int num)
    {
        // num picks the opening line (0) or the reply (1) from the first pair of entry syurui; any
        // other value is out of range for that dimension.
        return SingletonMonoBehaviour<Localize>.Instance.FindChat(Zatudan[syurui, 0, num]);
    }
    public static int GetChatZatudanMax()
    {
        // Counts entries along the first dimension only, which gives the valid range for syurui.
        return Zatudan.GetLength(0);
    }
    public static string GetChatHitorigoto(int syurui)
    {
        return SingletonMonoBehaviour<Localize>.Instance.FindChat(Hitorigoto[syurui]);
    }
    public static int GetChatHitorigotoMax()
    {
        return Hitorigoto.GetLength(0);
    }
    /// <summary>
    /// Arrays are copied by reference, so both components share str_Damage, str_DamageHot,
    /// str_Attack and str_Die. str_AisatuBU is not copied, so Reset on this object restores its own
    /// Awake greeting rather than the greeting of ce.
    /// </summary>
    public void DeepCopy(ChatEvent ce)
    {
        Like1OverAisatu = ce.Like1OverAisatu;
        ForCatAtSchool = ce.ForCatAtSchool;
        ForChildAtSchool = ce.ForChildAtSchool;
        ForCat = ce.ForCat;
        ForChild = ce.ForChild;
        ForTime = ce.ForTime;
        str_Aisatu = ce.str_Aisatu;
        str_Thankyou = ce.str_Thankyou;
        str_SitNearTalk = ce.str_SitNearTalk;
        str_NGPlaceNear = ce.str_NGPlaceNear;
        str_HatePlayer = ce.str_HatePlayer;
        str_Damage = ce.str_Damage;
        str_DamageHot = ce.str_DamageHot;
        str_Attack = ce.str_Attack;
        str_Die = ce.str_Die;
        ShopMember = ce.ShopMember;
        ComeNearTalk = ce.ComeNearTalk;
        SitNearTalk = ce.SitNearTalk;
        SitNearOrder = ce.SitNearOrder;
        isCharacterSitSaw = ce.isCharacterSitSaw;
        isWaitSentaku = ce.isWaitSentaku;
        isDamaged = ce.isDamaged;
        isDied = ce.isDied;
        isSaw = ce.isSaw;
        isOrdered = ce.isOrdered;
        AllowAddOrder = ce.AllowAddOrder;
        ChatOffsetY = ce.ChatOffsetY;
        distance = ce.distance;
        AisatuWait = ce.AisatuWait;
}
}
