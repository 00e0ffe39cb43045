/*
 * Runs one sushi-shop order as a sequence of steps advanced from Update. EventSusiSet arms it with
 * a course choice. The first step charges the price, disables the player's GenericAction ability,
 * fixes the plate anchor to the player's seat and aims the camera at it. Timed steps then show the
 * set parent and, a second later, the tray with the chosen sushi or prank item. The served type is
 * written to the character status, and SentakuClose resets the counters, camera and control canvas
 * after a cancel, a failed payment or a completed order. EventExitShop separately hides all sushi
 * objects.
 */
using UnityEngine;

public class EventSusiya : MonoBehaviour
{
    private ChatEvent m_ChatEvent;
    private CharacterStatus m_CharacterStatus;

    /// <summary>
    /// Only element 0 is used: it is the plate anchor that gets reparented under the seat, has its
    /// collider toggled and becomes the camera target.
    /// </summary>
    public Transform[] SusiPosition;

    public GameObject SusiSetAll;
    public GameObject SusiSet_Susigeta;
    public GameObject SusiSet_Susi;
    public GameObject SusiSet_TokuJou;
    public GameObject SusiSet_Jou;
    public GameObject SusiSet_Nami;
    public GameObject SusiSet_SakanaHone;
    public GameObject SusiSet_WasabiGunkan;
    public GameObject SusiSet_WasabiYama;

    /// <summary>
    /// Set by EventSusiSet and cleared by SentakuClose; Update does nothing while it is false.
    /// </summary>
    public bool isEventSusiSet = false;

    /// <summary>
    /// 0:なし
    /// 1:特上
    /// 2:上
    /// 3:並
    /// 4:ランダム
    /// </summary>
    public int isEventSentaku = 0;
    /// <summary>
    /// Seconds accumulated during the waiting steps 1, 3 and 5; each wait ends once the value
    /// passes 1, and steps 2 and 4 reset it to 0.
    /// </summary>
    public float EventFrame = 0.0f;
    /// <summary>
    /// Step counter: 0 charges and seats, 1 waits, 2 shows the set parent, 3 waits, 4 serves, 5
    /// waits and 6 restores control. Later checks see a value raised earlier in the same Update, so
    /// a step can start in the same frame its predecessor ends.
    /// </summary>
    public int frame = 0;

    /// <summary>
    /// Picked once at step 0 for the random course and read at step 4, so it has to survive between
    /// frames.
    /// </summary>
    int rnd;

    [SerializeField]
    SusiEatTrigger m_SusiEatTrigger;


    /// <summary>
    /// Price charged for the current order.
    /// </summary>
    int value;

    void Start()
    {
        m_ChatEvent = GetComponent<ChatEvent>();
        m_CharacterStatus = GetComponent<CharacterStatus>();
    }

    string str = string.Empty;
    void Update()
    {
        if (isEventSusiSet)
        {
            if (isEventSentaku == 0)
            {
                // Choice 0 means nothing was ordered, so the event is cancelled right away.
                SentakuClose();
            }

            if (isEventSentaku >= 1)
            {
                /// フレーム処理
                /// 0:寿司屋に入り寿司セットの親を出す
                if (frame == 0)
                {
                    Debug.Log("frame=" + frame);
                    if (isEventSentaku == 1) value = 2800;
                    if (isEventSentaku == 2) value = 2000;
                    if (isEventSentaku == 3) value = 1200;
                    // Integer Range excludes the upper bound, so the random course costs 500 to
                    // 1500. Example: a balance of 1200 can afford the plain course but not the
                    // 2000 or 2800 ones.
                    if (isEventSentaku == 4) value = UnityEngine.Random.Range(500,1501);

                    // A balance equal to the price is enough; only a strictly smaller balance
                    // cancels the order.
                    if (SystemManager.Instance.m_CharacterStatus.Money < value)
                    {
                        // On failure the choice is cleared and SentakuClose runs before any money
                        // is taken or the seat is touched.
                        SystemManager.Instance.MessageAdd(SingletonMonoBehaviour<Localize>.Instance.FindKey("You dont have enough money"));
                        SoundManager.Instance.PlaySe("buis");

                        SystemManager.Instance.ChoiceSentakusi = 0;
                        SentakuClose();

                        return;
                    }

                    SystemManager.Instance.MoneyAddPay(-value, true);

                    //アクション動かないようにする
                    SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.GenericAction>().enabled = false;

                    // The collider stays off until the sushi is served at step 4, so the empty
                    // plate cannot be touched.
                    SusiPosition[0].GetComponent<Collider>().enabled = false; //コライダーオフ
                    var v = SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject; //座ってるやつ
                    // Parenting to the sit object makes the offsets below local to whichever seat
                    // the player is on; the seiza pose uses a second offset.
                    SusiPosition[0].SetParent(v.transform);
                    SusiPosition[0].localPosition = new Vector3(0.226f, 0.405f, -0.42f);
                    if (v.SeizaPose) SusiPosition[0].localPosition = new Vector3(0.395f, 0.385f, -0.386f);
                    SusiPosition[0].localRotation = Quaternion.Euler(0, 180, 0);

                    SystemManager.Instance.CameraChangeLookatTarget(SusiPosition[0], 0.8f, new Vector3(0.0f, 0.8f, -0.5f));
                    SystemManager.Instance.ChatNewText(this.gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat("あいよ！少々お待ちを！"), 0, 4, 15, null);
                    frame = frame + 1;

                    if (isEventSentaku == 4)
                    {
                        // Range(1, 4) yields 1, 2 or 3, matching the three prank outcomes served
                        // at step 4.
                        rnd = UnityEngine.Random.Range(1, 4);
                    }
                }

                if (frame == 2)
                {
                    SusiSetAll.SetActive(true);
                    frame = frame + 1;
                    EventFrame = 0.0f;
                }

                if (frame == 1 || frame == 3 || frame == 5)
                {
                    EventFrame = EventFrame + Time.deltaTime;
                    // Example: at 60 fps about 61 frames pass before EventFrame exceeds 1 and the
                    // step advances.
                    if (EventFrame > 1) frame = frame + 1;
                }

                if (frame == 4)
                {
                    SusiSet_Susigeta.SetActive(true);
                    SusiPosition[0].GetComponent<Collider>().enabled = true; //コライダーオン

                    // Choices 1 to 3 serve the matching sushi set with its eat type. Choice 4
                    // serves one of three prank items, puts its line into str and grants the
                    // Sushiya_Eat trophy.
                    if (isEventSentaku < 4)
                    {
                        SystemManager.Instance.ChatNewText(this.gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat("へい、おまちどうさま！"), 0, 10, 15, null);
                        SusiSet_Susi.SetActive(true);

                        if (isEventSentaku == 1)
                        {
                            SusiSet_TokuJou.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.Tokujou;
                        }
                        if (isEventSentaku == 2)
                        {
                            SusiSet_Jou.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.Jou;
                        }
                        if (isEventSentaku == 3)
                        {
                            SusiSet_Nami.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.Nami;
                        }
                    }
                    else
                    {
                        SusiSet_Susi.SetActive(true);//すし
                        //wasabi
                        if (rnd == 1)
                        {
                            str = "へい、ワサビ山盛りです！";
                            SusiSet_WasabiYama.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.WasabiYamamori;
                        }
                        if (rnd == 2)
                        {
                            str = "へい、ワサビ軍艦です！";
                            SusiSet_WasabiGunkan.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.WasabiGunkan;
                        }
                        //sakanahone
                        if (rnd >= 3)
                        {
                            str = "へい、魚の骨です！";
                            SusiSet_SakanaHone.SetActive(true);
                            m_SusiEatTrigger.type = SusiEatTrigger.Type.SakanaHone;
                        }
                        SystemManager.Instance.ChatNewText(this.gameObject, SingletonMonoBehaviour<Localize>.Instance.FindChat(str)
                            , 0, 10, 15, null);
                        TrophyManager.Instance.MissionClear(Trophy.ID.Sushiya_Eat);
                    }
                    // Stores what was served on the shared character status.
                    SystemManager.Instance.m_CharacterStatus.Event_EatType = m_SusiEatTrigger.type;
                    EventFrame = 0.0f;
                    frame = frame + 1;
                }

                if (frame == 6)
                {
                    /// 座る前の状態に戻す
                    //アクション動く
                    SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.GenericAction>().enabled = true;
                    // This can run in the same Update in which step 5's wait ends, because this
                    // check comes after the wait block.
                    SentakuClose();
                }
            }
        }
    }

    /// <summary>
    /// Resets EventFrame but not frame, so it relies on SentakuClose having left frame at 0.
    /// </summary>
    public void EventSusiSet(int Sentaku)
    {
        isEventSusiSet = true;
        isEventSentaku = Sentaku;
        EventFrame = 0.0f;
    }
    /// <summary>
    /// Hides every sushi object, including the tray and the set parent; it does not reset the event
    /// state or the camera.
    /// </summary>
    public void EventExitShop()
    {
        Debug.Log("EventExitStop");
        SusiSet_TokuJou.SetActive(false);
        SusiSet_Jou.SetActive(false);
        SusiSet_Nami.SetActive(false);
        SusiSet_WasabiGunkan.SetActive(false);
        SusiSet_WasabiYama.SetActive(false);
        SusiSet_SakanaHone.SetActive(false);
        SusiSetAll.SetActive(false);
        SusiSet_Susigeta.SetActive(false);
    }

    /// <summary>
    /// 座る前の状態に戻す　カメラを戻す
    /// </summary>
    void SentakuClose()
    {
        // Shared exit for cancel, failed payment and completion. Step 6 re-enables GenericAction
        // itself before calling this, since this method does not.
        SystemManager.Instance.CameraReset();
        EventFrame = 0.0f;
        frame = 0;
        isEventSusiSet = false;
        isEventSentaku = 0;
        SystemManager.Instance.SousaCanvasActive(true);
    }
}
