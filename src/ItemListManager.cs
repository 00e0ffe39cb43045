/*
 * Shows the current character's carried items as a choice list, then applies the chosen one as a
 * use or a gift. ShowCharacterItem caches the character's CharacterStatus, records the action and
 * copies the item list into itemsub. It then opens the list through SentakusiCommandManager and
 * sets Time.timeScale to 0. Update, which Unity keeps calling while time is stopped, waits for
 * SystemManager.ChoiceSentakusi to carry a 1-based choice and applies it to itemsub. When
 * SystemManager.isWaitingSentaku turns false, Update hides this object and restores the camera and
 * the control canvas. Update reads m_CharacterStatus, so ShowCharacterItem must run before this
 * object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Opsive.ThirdPersonController.Abilities;

public class ItemListManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static ItemListManager Instance;

    /// <summary>
    /// Set only in ShowCharacterItem; Update and GetItemHandPosition with a null argument read it,
    /// so both need that call first.
    /// </summary>
    private CharacterStatus m_CharacterStatus;

    /// <summary>
    /// Chooses the branch Update applies to the chosen entry; only Use and Give have branches
    /// there.
    /// </summary>
    public ItemAction itemAction;

    [SerializeField]
    public List<ItemSub> itemsub = new List<ItemSub>();

    public enum ItemAction
    {
        Use,
        Equip,
        Give
    }

    private void Awake()
    {
        // Last Awake wins; other code reaches this object through Instance.
        Instance = this;
    }
    
    public void ShowCharacterItem(ItemAction action)
    {
        // Re-read on every call, so the list always follows the character SystemManager currently
        // holds.
        m_CharacterStatus = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>();

        itemAction = action;

        // With a null or empty list only a message is shown; time is not paused and the list does
        // not open, though itemAction has already changed.
        if (m_CharacterStatus.items == null || m_CharacterStatus.items.Count <= 0)
        {
            SystemManager.Instance.MessageAdd(Localize.Instance.FindKey("NO ITEM"));
            return;
        }

        SystemManager.Instance.SetDragThreshold_ScrollView();
        // Fills the list and activates this object before time stops, so Update begins polling for
        // a choice.
        UpdateSentakusiCanvas(m_CharacterStatus.items);
        // Freezes time-scaled motion while the list is open; Update still runs.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Sets the item's local pose relative to its current parent, which callers first set to the
    /// hand. For Eat items a base pose is picked by rig: Mixamo, a TeddyBearSS name, cat butler,
    /// child or default. Name checks then overwrite it. For example, Pop corn on a cat butler first
    /// gets the cat butler pose and then the Pop corn cat butler pose. All other types get one held
    /// pose per rig.
    /// </summary>
    public void GetItemHandPosition( ItemSub itemsub, CharacterStatus cstatus = null )
    {
        Transform trfItem = itemsub.transform;

        bool isMixamo = false;
        if( cstatus == null )
        {
            // Falls back to the cached character, so the rig checks below use it when no status is
            // passed.
            isMixamo = SystemManager.Instance.isMixamoModel(m_CharacterStatus.gameObject);
            cstatus = m_CharacterStatus;
        }
        else
        {
            isMixamo = SystemManager.Instance.isMixamoModel(cstatus.gameObject);
        }

        if (itemsub.type == ItemSub.Type.Eat)
        {
            if( isMixamo )
            {
                trfItem.localPosition = new Vector3(-0.1212f, 0.0558f, 0.0568f);
                trfItem.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else if (cstatus != null && cstatus.gameObject.name.IndexOf("TeddyBearSS") >= 0)
            {
                trfItem.localPosition = new Vector3(0.021f, -0.126F, -0.0630F);
                trfItem.localRotation = Quaternion.Euler(0f, 0F, -12.1f);
            }
            else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
            {
                trfItem.localPosition = new Vector3(0.0821f, -0.10539f, -0.2213f);
                trfItem.localRotation = Quaternion.Euler(11.28f, 6.061f, -61.502f);
            }
            else if (SystemManager.Instance.isChild(cstatus.gameObject))
            {
                trfItem.localPosition = new Vector3(0.0082f, -0.0761f, -0.09f);
                trfItem.localRotation = Quaternion.Euler(7f, 11.365f, -64.96f);
            }
            else
            {
                trfItem.localPosition = new Vector3(0.047f, -0.073f, -0.0317f);
                trfItem.localRotation = Quaternion.Euler(0f, 0f, -12.1f);
            }

            // The name-specific blocks below run after the base pose and replace it. They compare
            // the Name field exactly.
            if (itemsub.Name == "Pop corn")
            {
                if (isMixamo)
                {
                    trfItem.localPosition = new Vector3(0.1361f, -0.0630f, 0.0540f);
                    trfItem.localRotation = Quaternion.Euler(23.8f, -69.04f, 25f);
                }
                else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
                {
                    trfItem.localPosition = new Vector3(0.14f, 0.049f, -0.483f);
                    trfItem.localRotation = Quaternion.Euler(23.8f, -69.04f, -96.122f);
                }
                else
                {
                    trfItem.localPosition = new Vector3(0.0756f, 0.0196f, -0.1453f);
                    trfItem.localRotation = Quaternion.Euler(23.8f, -69.04f, -96.122f);
                }
            }

            if (itemsub.Name == "Ice cream")
            {
                if (isMixamo)
                {
                    trfItem.localPosition = new Vector3(0.1361f, -0.0414f, -0.0951f);
                    trfItem.transform.localRotation = Quaternion.Euler(26f, -69.04f, 27.5f);
                }
                else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
                {
                    trfItem.transform.localPosition = new Vector3(0.1388f, -0.042f, -0.088f);
                    trfItem.transform.localRotation = Quaternion.Euler(31.046f, -25.876f, -157.022f);
                }
                else
                {
                    trfItem.transform.localPosition = new Vector3(0.0756f, 0.0196f, -0.1453f);
                    trfItem.transform.localRotation = Quaternion.Euler(23.8f, -69.04f, -96.122f);
                }
            }

            // Lowercase name is the GameObject's own name, not the Name field, so any instance
            // whose object name contains _Whole matches.
            if( itemsub.name.IndexOf("_Whole") >= 0 )
            {
                if (isMixamo)
                {
                    trfItem.localPosition = new Vector3(0.1361f, -0.0414f, -0.0951f);
                    trfItem.transform.localRotation = Quaternion.Euler(26f, -69.04f, 27.5f);
                }
                else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
                {
                    trfItem.transform.localPosition = new Vector3(0.146f, 0.076f, -0.013f);
                    trfItem.transform.localRotation = Quaternion.Euler(-3.726f, 199.52f, -120.267f);
                }
                else if (cstatus.name.IndexOf("Child") >= 0)
                {
                    trfItem.transform.localPosition = new Vector3(-0.097f, 0.036f, -0.195f);
                    trfItem.transform.localRotation = Quaternion.Euler(7f, 31.9f, -64.96001f);
                }
                else
                {
                    // Sets position only; the rotation stays as the base pose left it.
                    trfItem.transform.localPosition = new Vector3(-0.046f, -0.194f, -0.269f);
                }
            }

            if (itemsub.Name == "Takoyaki")
            {
                if (isMixamo)
                {
                    trfItem.localPosition = new Vector3(0.1361f, -0.0414f, -0.0951f);
                    trfItem.transform.localRotation = Quaternion.Euler(26f, -69.04f, 27.5f);
                }
                else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
                {
                    trfItem.transform.localPosition = new Vector3(0.129f, -0.038f, -0.068f);
                    trfItem.transform.localRotation = Quaternion.Euler(62.986f, 97.674f, -31.327f);
                }
                else if (cstatus.name.IndexOf("Child") >= 0)
                {
                    trfItem.transform.localPosition = new Vector3(-0.065f, -0.119f, -0.253f);
                    trfItem.transform.localRotation = Quaternion.Euler(-1.564f, -35.408f, -2.199f);
                }
                else
                {
                    trfItem.transform.localPosition = new Vector3(-0.115f, -0.185f, -0.186f);
                    trfItem.transform.localRotation = Quaternion.Euler(-1.125f, -24.629f, -2.453f);
                }
            }
        }
        else
        {
            // Types other than Eat share one held pose per rig.
            if (isMixamo )
            {
                trfItem.localPosition = new Vector3(-0.026f, -0.043f, 0.109f);
                trfItem.localRotation = Quaternion.Euler(-33.331f, 1.574f, 49.007f);
            }
            else if (SystemManager.Instance.isCatButler(cstatus.gameObject))
            {
                trfItem.localPosition = new Vector3(0.04f, -0.039f, -0.246f);
                trfItem.localRotation = Quaternion.Euler(70.79f, -37.971f, -60.615f);
            }
            else if (SystemManager.Instance.isChild(cstatus.gameObject))
            {
                trfItem.localPosition = new Vector3(0.0172f, 0.0219f, -0.0824f);
                trfItem.localRotation = Quaternion.Euler(61.165f, -69.723f, -88.69601f);
            }
            else
            {
                trfItem.localPosition = new Vector3(0.0631f, 0.0036f, -0.0696f);
                trfItem.localRotation = Quaternion.Euler(74.829f, -125.85f, -124.196f);
            }
        }
    }
    
    private void Update()
    {
        // The list sets ChoiceSentakusi to -1 when it opens, so values of 1 or more mean a pick:
        // choice 3 maps to itemsub[2].
        if (SystemManager.Instance.ChoiceSentakusi >= 1)
        {
            int m_Choice = SystemManager.Instance.ChoiceSentakusi - 1;

            // Used only for the log line below.
            var isMixamo = SystemManager.Instance.isMixamoModel(m_CharacterStatus.gameObject);

            Debug.Log($"isMixamo {isMixamo} name={ m_CharacterStatus.gameObject.name}");

            //Use!
            if (itemAction == ItemAction.Use)
            {
                Debug.Log("ItemAction.Use");
                // Eating plays the eat animation, puts the item in the right hand, shows it and
                // hands it to SetDeleteItem. It then heals by Recovery and adjusts mood and hunger
                // with integer division. For example, value 100 and Hungry 50 give AddMood(150 /
                // 50 = 3) and AddHungry(-100 / 20 = -5).
                if ( itemsub[m_Choice].type == ItemSub.Type.Eat)
                {
                    m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime(string.Empty, "eat_stand");
                    itemsub[m_Choice].transform.SetParent(m_CharacterStatus.HandRtrm);

                    GetItemHandPosition(itemsub[m_Choice]);

                    itemsub[m_Choice].gameObject.SetActive(true);
                    m_CharacterStatus.SetDeleteItem( itemsub[m_Choice].gameObject );
                    m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.Health>().Heal(itemsub[m_Choice].Recovery);
                    m_CharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Munch munch... Delicious!"));
                    // 御機嫌ゲージ
                    m_CharacterStatus.AddMood((itemsub[m_Choice].value + m_CharacterStatus.Hungry) / 50);
                    // 空腹ゲージ
                    m_CharacterStatus.AddHungry(-itemsub[m_Choice].value / 20);

                    m_CharacterStatus.SetShapeSmile(20);
                }

                // Drink and Medicine first get the default pose and are shown by
                // itemsubResetAndVisible, then GetItemHandPosition sets the rig-specific held
                // pose.
                if (itemsub[m_Choice].type == ItemSub.Type.Drink || itemsub[m_Choice].type == ItemSub.Type.Medicine)
                {
                    m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime(string.Empty, "drink_stand");
                    itemsub[m_Choice].transform.SetParent(m_CharacterStatus.HandRtrm);
                    itemsubResetAndVisible(m_Choice);

                    GetItemHandPosition(itemsub[m_Choice]);

                    m_CharacterStatus.SetDeleteItem(itemsub[m_Choice].gameObject);
                    if (itemsub[m_Choice].type == ItemSub.Type.Drink || itemsub[m_Choice].type == ItemSub.Type.Medicine)
                    {
                        m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.Health>().Heal(itemsub[m_Choice].Recovery);
                        m_CharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Gulp gulp...Delicious!"));
                        m_CharacterStatus.SetShapeSmile(20);
                    }
                }
                // アイテムを使用後に消去
                if ( itemsub[m_Choice].type == ItemSub.Type.LandMine || itemsub[m_Choice].type == ItemSub.Type.RollingPlate || itemsub[m_Choice].type == ItemSub.Type.DanceMyst )
                {
                    // ダンス中のプレイヤーが踊りのアイテムを破棄する場合、最後ににダンスを終了できないため失敗する。先にダンスを終了する。
                    if (itemsub[m_Choice].type == ItemSub.Type.DanceMyst)
                    {
                        // DanceTrigger.Instance may be absent; dancing is ended only when it
                        // exists.
                        if( DanceTrigger.Instance != null )
                        {
                            DanceTrigger.Instance.DanceEnd();
                        }

                        // プレハブを落した時にコライダーがアイテムスクリプトの Reset()で戻るため、コライダーを切らずに直接戻す。
                        Collider collider2 = itemsub[m_Choice].GetComponent<Collider>();
                        if (collider2 != null)
                        {
                            collider2.enabled = true;
                        }

                        // World rotation is reset on the source just before it is cloned below.
                        itemsub[m_Choice].transform.rotation = Quaternion.identity;
                    }

                    // Plays the pickup animation while the placeable item goes down in front of
                    // the character.
                    m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime("Pickup Item.Pickup", "Pickup Item.Pickup", true, false, true);

                    // アイテムは使用後は若干前に消去。
                    GameObject itemClone = Instantiate(itemsub[m_Choice].gameObject, m_CharacterStatus.transform);
                    // One unit along the character's local forward axis; unparenting afterwards
                    // keeps that world pose on the clone.
                    itemClone.gameObject.transform.localPosition = Vector3.forward;
                    itemClone.gameObject.transform.SetParent(null);

                    itemClone.gameObject.SetActive(true);
                }

                //使用アイテムをメンバリストから削除
                m_CharacterStatus.items.Remove(itemsub[m_Choice]);
            }

            // With no GiveChara set, a Give choice changes nothing.
            if (itemAction == ItemAction.Give && m_CharacterStatus.GiveChara != null)
            {
                var GiveCharacterStatus = m_CharacterStatus.GiveChara.GetComponent<CharacterStatus>();
                var GivePlayerInput = GiveCharacterStatus.GetComponent<Opsive.ThirdPersonController.Input.PlayerInput>();
                // Placeable items are always refused, and the recipient's dance rotation is
                // restarted.
                if (itemsub[m_Choice].type == ItemSub.Type.LandMine || itemsub[m_Choice].type == ItemSub.Type.RollingPlate || itemsub[m_Choice].type == ItemSub.Type.DanceMyst)
                {
                    GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("いらない。"));
                    GiveCharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime(string.Empty, "talk_deney");
                    GiveCharacterStatus.GetComponent<CharacterAI>().DanceRotateRestartInvoke();
                }
                else if ((itemsub[m_Choice].type == ItemSub.Type.Medicine || itemsub[m_Choice].type == ItemSub.Type.Eat || itemsub[m_Choice].type == ItemSub.Type.Drink )
                    && GiveCharacterStatus.Hungry < 8)
                {
                    //お腹一杯の場合
                    if (GiveCharacterStatus.Sex == 0)
                    {
                        GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("ハラいっぱいだ！"));
                    }
                    else
                    {
                        GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("おなかいっぱい！"));
                    }
                    GiveCharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime(string.Empty, "talk_deney");
                    GiveCharacterStatus.GetComponent<CharacterAI>().DanceRotateRestartInvoke();
                }
                else if ( !GivePlayerInput && GiveCharacterStatus.items.Count > 1 && GiveCharacterStatus.items[0].type == ItemSub.Type.Eat || GiveCharacterStatus.ID == -1
                    || !GiveCharacterStatus.AddItem(itemsub[m_Choice]) )
                {
                    GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindKey("Items are full."));
                }
                else
                {
                    //使用アイテムをメンバリストから削除
                    m_CharacterStatus.items.Remove(itemsub[m_Choice]);

                    //渡すアイテム
                    m_CharacterStatus.GiveItem = itemsub[m_Choice];
                    // GiveItem is set before the Give01 animation starts, and that animation plays
                    // the handover.
                    m_CharacterStatus.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().TryStartGenericAnime(string.Empty, "Give01");

                    //プレイヤーからCharacterへの方向
                    m_CharacterStatus.transform.LookAt(new Vector3(GiveCharacterStatus.transform.position.x, m_CharacterStatus.transform.position.y, GiveCharacterStatus.transform.position.z));

                    // The recipient turns toward the giver only if it has a Sit ability that is
                    // not active.
                    if (GiveCharacterStatus.GetComponent<Sit>() != null && !GiveCharacterStatus.GetComponent<Sit>().IsActive)
                    {
                        //CharacterからPlayerへ方向
                        GiveCharacterStatus.transform.LookAt(new Vector3(m_CharacterStatus.transform.position.x, GiveCharacterStatus.transform.position.y, m_CharacterStatus.transform.position.z));
                    }

                    //踊り止めて食事モードに変更
                    CharacterAI GiveCharacterAI = GiveCharacterStatus.GetComponent<CharacterAI>();
                    // Stops the recipient's talk wait and puts it into eating mode.
                    GiveCharacterAI.StopTalkWait = 3;
                    GiveCharacterAI.EatFlag = true;
                    
                    // Only food, drink and medicine add half of a positive Hungry; every other
                    // type adds 0.
                    int HungryShow = 0;
                    //機嫌度のみ空腹を計算する。嗜好品は計算しない
                    if (itemsub[m_Choice].type == ItemSub.Type.Medicine || itemsub[m_Choice].type == ItemSub.Type.Eat || itemsub[m_Choice].type == ItemSub.Type.Drink)
                    {
                        if (GiveCharacterStatus.Hungry > 0)
                        {
                            HungryShow = GiveCharacterStatus.Hungry / 2;
                        }
                    }

                    // Example: value 100 and Hungry 40 give HungryShow 20 and addlike 120 / 50 =
                    // 2. Medicine is then forced to 1. Above 50 the gain is compressed: 100
                    // becomes 50 + 100 / 50 = 52.
                    int addlike = (itemsub[m_Choice].value + HungryShow) / 50;
                    if (itemsub[m_Choice].type == ItemSub.Type.Medicine)
                    {//御薬は１
                        addlike = 1;
                    }
                        //魅力増幅
                    if (addlike > 50)
                    {
                        addlike = 50 + addlike / 50;
                    }

                    // Likability rises by the same amount in both directions.
                    GiveCharacterStatus.AddLike(m_CharacterStatus.ID, addlike);
                    m_CharacterStatus.AddLike(GiveCharacterStatus.ID, addlike);
                    // 御機嫌ゲージ
                    GiveCharacterStatus.AddMood((itemsub[m_Choice].value + HungryShow) / 50);

                    // Checked after AddLike, so the reply reflects the new likability.
                    if (GiveCharacterStatus.Likability[m_CharacterStatus.ID] > 0)
                    {
                        GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindKey("Thank you!"));
                    }
                    else
                    {
                        GiveCharacterStatus.GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("こんな物で ごまかされないぞ！"));
                    }

                    // A chasing or attacking recipient goes back to Idle only when its likability
                    // toward the giver is positive.
                    if (GiveCharacterAI.isMoveMode == CharacterAI.MoveMode.Chase ||
                        GiveCharacterAI.isMoveMode == CharacterAI.MoveMode.Attack)
                    {
                        if (GiveCharacterStatus.Likability[m_CharacterStatus.ID] > 0)
                        {
                            GiveCharacterAI.ChangeMoveMode(CharacterAI.MoveMode.Idle);
                        }
                    }
                }
            }
        }

        // Checked every frame whether or not a choice arrived; deactivating this object stops
        // Update until the list opens again.
        if (!SystemManager.Instance.isWaitingSentaku )
        {
            this.gameObject.SetActive(false);
            SentakuClose();
        }
    }
    // アイテム選択時の初期化して表示
    private void itemsubResetAndVisible(int choice)
    {
        itemsub[choice].transform.localPosition = new Vector3(0.047f, -0.073f, -0.0317f);
        itemsub[choice].transform.localRotation = Quaternion.Euler(0f, 0f, -12.1f);
        itemsub[choice].gameObject.SetActive(true);
    }

    //しらべるの表示
    private void UpdateSentakusiCanvas(List<ItemSub> isubs)
    {
        itemsub.Clear();    //前回の情報が残っているのでクリアする。
        itemsub.AddRange(isubs);

        SentakusiCommandManager SCMan = this.GetComponent<SentakusiCommandManager>();
        List<string> strs = new List<string>();

        // Labels are localized from each item's Name, in the same order as itemsub, so list
        // positions match indices.
        for (int i = 0; i < itemsub.Count; i++)
            strs.Add(Localize.Instance.FindKey(itemsub[i].Name));
        SCMan.SetText(string.Empty, strs.ToArray());
        this.gameObject.SetActive(true);
        // Resetting the choice keeps a pick from an earlier list from being applied. The waiting
        // flag keeps Update from closing the list at once.
        SystemManager.Instance.ChoiceSentakusi = -1;
        SystemManager.Instance.isWaitingSentaku = true;
        SystemManager.Instance.SousaCanvasActive(false);
    }

    /// <summary>
    /// Restores the camera and the control canvas hidden by UpdateSentakusiCanvas.
    /// </summary>
    private void SentakuClose()
    {
        SystemManager.Instance.CameraReset();
        SystemManager.Instance.SousaCanvasActive(true);
    }
}
