/*
 * Runs the shop's choice panel. UpdateSentakusiCanvas fills the item list and the labels, opens
 * the panel and sets SystemManager to wait for a choice. While the panel is active, Update reads
 * SystemManager.ChoiceSentakusi every frame and treats any value of 1 or more as a one-based index
 * into itemsub. Each chosen item is checked against the character's money and then handled by
 * kind: cafe desk food, ammunition, timed charm or ordinary inventory item. Only a purchase that
 * goes through is charged and thanked, and the panel hides itself once SystemManager stops
 * waiting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShoppingSentakuManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the last instance that woke. ShoppingTrigger reaches the panel through it,
    /// and Unity does not call Awake on an inactive object, so the panel's object must have been
    /// active once before a shop opens.
    /// </summary>
    public static ShoppingSentakuManager Instance;
    [SerializeField]
    public List<ItemSub> itemsub = new List<ItemSub>();
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Update only runs while this object is active, and UpdateSentakusiCanvas turns it on. A
    /// choice of zero, or the -1 set when the panel opens, means nothing has been picked yet.
    /// </summary>
    void Update()
    {
        if (SystemManager.Instance.ChoiceSentakusi >= 1)
        {
            // Choice 1 selects itemsub[0] and choice 3 selects itemsub[2].
            int i = SystemManager.Instance.ChoiceSentakusi - 1;
            CharacterStatus ChStatus = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>();
            Debug.Log("Shop itemsub[" + i + "]=" + itemsub[i].Name);
            // The check is strict, so money equal to the price is enough: with Money 500 and value
            // 500 the purchase goes on.
            if (ChStatus.Money < itemsub[i].value)
            {
                SystemManager.Instance.MessageAdd(SingletonMonoBehaviour<Localize>.Instance.FindKey("You dont have enough money"));
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("buis");
                // Clearing the choice to 0 stops the refused item from being handled again next
                // frame. The early return also skips the close check below for this frame.
                SystemManager.Instance.ChoiceSentakusi = 0;
                return;
            }
            // Each branch below decides whether the purchase went through. Only when ShopFlag is
            // true is the price deducted and the shopkeeper's thanks shown.
            bool ShopFlag;
            //デスクアイテム
            if (itemsub[i].name.IndexOf("Cafe_") >= 0)
            {
                // Cafe items always count as bought. The matching dish or drink is placed through
                // DeskObjManager at the transform of the seat held by the character's Sit ability,
                // so a seat object must be set when a cafe item is chosen.
                ShopFlag = true;
                // Only Curry and Napori are joined by else; every later key is its own if. A name
                // that contains several keys therefore places each matching object.
                if (itemsub[i].name.IndexOf("Curry") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.Curry, true);
                }
                else if (itemsub[i].name.IndexOf("Napori") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.Napori, true);
                }
                if (itemsub[i].name.IndexOf("Pizza") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.Pizza, true);
                }
                if (itemsub[i].name.IndexOf("Hamburg") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.Hamburg, true);
                }
                if (itemsub[i].name.IndexOf("ShortCake") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.ShortCake, true);
                }
                if (itemsub[i].name.IndexOf("CheeseCake") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.CheeseCake, true);
                }
                if (itemsub[i].name.IndexOf("Macaron") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.Macaron, true);
                }
                // Drink keys map to glass or cup object types rather than to same-named ones, for
                // example "Cola" gives ColaGlass and "Cappuccino" gives CaptinoCup.
                if (itemsub[i].name.IndexOf("Cola") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.ColaGlass, true);
                }
                if (itemsub[i].name.IndexOf("MeronSoda") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.MeronSodaGlass, true);
                }
                if (itemsub[i].name.IndexOf("OrangeJuice") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.OrangeJuiceGlass, true);
                }
                if (itemsub[i].name.IndexOf("Coffee") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.CoffeeCup, true);
                }
                if (itemsub[i].name.IndexOf("Cafelatte") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.CafelatteCup, true);
                }
                if (itemsub[i].name.IndexOf("Cappuccino") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.CaptinoCup, true);
                }
                if (itemsub[i].name.IndexOf("Tea") >= 0)
                {
                    DeskObjManager.Instance.GetObj(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Abilities.Sit>().m_SitObject.transform, DeskObjManager.Type.TeaCup, true);
                }

                // After a cafe purchase, every defender whose CharacterAI component is enabled
                // gets isDefendCharaOrder set; disabled ones are left unchanged.
                for (int n = 0; n < ChStatus.DefenderChara.Count; n++)
                {
                    if (ChStatus.DefenderChara[n].GetComponent<CharacterAI>().enabled)
                    {
                        ChStatus.DefenderChara[n].GetComponent<CharacterAI>().isDefendCharaOrder = true;
                    }
                }



            }
            else if (itemsub[i].name.IndexOf("Bullet") >= 0)
            {
                //==========================
                int j = SystemManager.Instance.GetPlayerNum(SystemManager.Instance.m_Character);
                // j is the player slot of the active character and indexes the SaveGameManager
                // weapon arrays. The inventory's available item types are gathered once here and
                // then scanned for each weapon key.
                Opsive.ThirdPersonController.Inventory inventory = SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Inventory>();
                List<Opsive.ThirdPersonController.ItemType> inventoryItemTypes = new List<Opsive.ThirdPersonController.ItemType>();
                inventory.GetAvailableItems(ref inventoryItemTypes);
                Debug.Log("Shop itemTypes.Count=" + inventoryItemTypes.Count);
                // Ammo is added only when the item name holds the weapon key and the saved weapon
                // value for slot j is zero or more. For each inventory type whose string contains
                // the same key, the count read with true is passed back unchanged and Amount is
                // added to the count read with false.
                if (itemsub[i].Name.IndexOf("Rocket") >= 0 && SaveGameManager.Instance.HasRocketLauncher[j] >= 0)
                {
                    for (int k = 0; k < inventoryItemTypes.Count; k++)
                    {
                        if (inventoryItemTypes[k].ToString().IndexOf("Rocket") >= 0)
                        {
                            inventory.SetItemCount(inventoryItemTypes[k], inventory.GetItemCount(inventoryItemTypes[k], true), inventory.GetItemCount(inventoryItemTypes[k], false) + itemsub[i].Amount);
                        }
                    }
                }
                if (itemsub[i].Name.IndexOf("Pistol") >= 0 && SaveGameManager.Instance.HasPistol[j] >= 0)
                {
                    for (int k = 0; k < inventoryItemTypes.Count; k++)
                    {
                        if (inventoryItemTypes[k].ToString().IndexOf("Pistol") >= 0)
                        {
                            inventory.SetItemCount(inventoryItemTypes[k], inventory.GetItemCount(inventoryItemTypes[k], true), inventory.GetItemCount(inventoryItemTypes[k], false) + itemsub[i].Amount);
                        }
                    }
                }
                if (itemsub[i].Name.IndexOf("Assault") >= 0 && SaveGameManager.Instance.HasAssaultRifle[j] >= 0)
                {
                    for (int k = 0; k < inventoryItemTypes.Count; k++)
                    {
                        if (inventoryItemTypes[k].ToString().IndexOf("Assault") >= 0)
                        {
                            inventory.SetItemCount(inventoryItemTypes[k], inventory.GetItemCount(inventoryItemTypes[k], true), inventory.GetItemCount(inventoryItemTypes[k], false) + itemsub[i].Amount);
                        }
                    }
                }
                // The item name is matched on "ShotGun" but the inventory types on "Shotgun", and
                // both IndexOf checks are case-sensitive.
                if (itemsub[i].Name.IndexOf("ShotGun") >= 0 && SaveGameManager.Instance.HasShotGun[j] >= 0)
                {
                    for (int k = 0; k < inventoryItemTypes.Count; k++)
                    {
                        if (inventoryItemTypes[k].ToString().IndexOf("Shotgun") >= 0)
                        {
                            inventory.SetItemCount(inventoryItemTypes[k], inventory.GetItemCount(inventoryItemTypes[k], true), inventory.GetItemCount(inventoryItemTypes[k], false) + itemsub[i].Amount);
                        }
                    }
                }
                if (itemsub[i].Name.IndexOf("Sniper") >= 0 && SaveGameManager.Instance.HasSniperRifle[j] >= 0)
                {
                    for (int k = 0; k < inventoryItemTypes.Count; k++)
                    {
                        if (inventoryItemTypes[k].ToString().IndexOf("Sniper") >= 0)
                        {
                            inventory.SetItemCount(inventoryItemTypes[k], inventory.GetItemCount(inventoryItemTypes[k], true), inventory.GetItemCount(inventoryItemTypes[k], false) + itemsub[i].Amount);
                        }
                    }
                }
                // Weapon state is refreshed after the counts change. An ammo purchase counts as
                // bought even when none of the weapon keys matched.
                SaveGameManager.Instance.CheckHasWeapon(inventory, SystemManager.Instance.GetPlayerNum());
                ShopFlag = true;
                //==========================
            }
            else if (itemsub[i].type == ItemSub.Type.Charm)
            {
                // Charm items start timed charms with a duration argument of 60 * 60 * 5 = 18000.
                // As with the cafe keys, each of these checks is independent of the others.
                if (itemsub[i].name.IndexOf("RecoverUp") >= 0)
                {
                    ChStatus.TimeCharmStart(CharacterStatus.CharmType.RecoverUp, 60 * 60 * 5);
                }
                if (itemsub[i].name.IndexOf("DamageDown") >= 0)
                {
                    ChStatus.TimeCharmStart(CharacterStatus.CharmType.DamageDown, 60 * 60 * 5);
                }
                if (itemsub[i].name.IndexOf("LikabilityUp") >= 0)
                {
                    ChStatus.TimeCharmStart(CharacterStatus.CharmType.LikabilityUp, 60 * 60 * 5);
                }
                // A charm counts as bought even when its name holds none of the three keys.
                ShopFlag = true;

            }
            else
            {
                // Any other item is bought only when AddItem reports success, so a refused add
                // costs nothing and shows no message.
                ShopFlag = SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().AddItem(itemsub[i]);
            }
            //==================================================
            if (ShopFlag)
            {
                // The message shows the localized name with the price on a new line. MoneyAddPay
                // is then given the negated price, which deducts it.
                SystemManager.Instance.MessageAdd(SingletonMonoBehaviour<Localize>.Instance.FindKey(itemsub[i].Name) + "\n-￥" + itemsub[i].value);
                SystemManager.Instance.MoneyAddPay(-itemsub[i].value, true);
                //==================================================
                if (SystemManager.Instance.m_ShoppingTrigger != null && SystemManager.Instance.m_ShoppingTrigger.ShopCharacter != null)
                {
                    // The thank-you line comes from the ChatEvent on the current trigger's shop
                    // character when there is one, and otherwise from
                    // SystemManager.m_ShopCharacter. With neither, nothing is said.
                    ChatEvent CEvent = SystemManager.Instance.m_ShoppingTrigger.ShopCharacter.GetComponent<ChatEvent>();
                    CEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat(CEvent.str_Thankyou), 4f);
                }
                else if (SystemManager.Instance.m_ShopCharacter != null)
                {
                    ChatEvent CEvent = SystemManager.Instance.m_ShopCharacter.GetComponent<ChatEvent>();
                    CEvent.Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat(CEvent.str_Thankyou), 4f);
                }

                //==================================================

            }
        }
        // Once SystemManager stops waiting for a choice, the panel turns itself off and restores
        // the camera and controls. This check runs on every frame, including frames with no
        // choice.
        if (!SystemManager.Instance.isWaitingSentaku)
        {
            this.gameObject.SetActive(false);
            SentakuClose();
        }
    }
    /// <summary>
    /// Called from ShoppingTrigger.ShoppingCanvasShow. It replaces itemsub and builds one label per
    /// item, then either opens the panel or refuses with a sound and a shopkeeper line when no
    /// label is usable.
    /// </summary>
    public void UpdateSentakusiCanvas(List<ItemSub> isubs)
    {
        itemsub.Clear();
        itemsub.AddRange(isubs);
        //==================================================
        SentakusiCommandManager SentakuManager = GetComponent<SentakusiCommandManager>();
        List<string> Sentakusis = new List<string>();
        //==================================================
        int Num = SystemManager.Instance.GetPlayerNum(SystemManager.Instance.m_Character);
        // Weapon state for this player slot is refreshed first, so the Equip flags read below are
        // current.
        SaveGameManager.Instance.CheckHasWeapon(SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.Inventory>(), Num);
        for (int i = 0; i < itemsub.Count; i++)
        {
            //Bullet==================================
            if (itemsub[i].name.IndexOf("Bullet") >= 0)
            {
                Debug.Log("itemsub[" + i + "].name " + itemsub[i].name + " Name=" + itemsub[i].Name + " SaveGameManager.Instance.EquipRocketLauncher[" + Num + "] " + SaveGameManager.Instance.EquipRocketLauncher[Num]);
                // Ammo for a weapon the player hasn't equipped still gets an entry, an empty
                // string. This keeps label positions aligned with itemsub, so a choice number
                // still maps to the right item.
                if (itemsub[i].name.IndexOf("Rocket") >= 0 && !SaveGameManager.Instance.EquipRocketLauncher[Num])
                {
                    Sentakusis.Add(string.Empty);
                    continue;
                }
                else if (itemsub[i].name.IndexOf("Pistol") >= 0 && !SaveGameManager.Instance.EquipPistol[Num])
                {
                    Sentakusis.Add(string.Empty);
                    continue;
                }
                else if (itemsub[i].name.IndexOf("Assault") >= 0 && !SaveGameManager.Instance.EquipAssaultRifle[Num])
                {
                    Sentakusis.Add(string.Empty);
                    continue;
                }
                else if (itemsub[i].name.IndexOf("ShotGun") >= 0 && !SaveGameManager.Instance.EquipShotGun[Num])
                {
                    Sentakusis.Add(string.Empty);
                    continue;
                }
                else if (itemsub[i].name.IndexOf("Sniper") >= 0 && !SaveGameManager.Instance.EquipSniperRifle[Num])
                {
                    Sentakusis.Add(string.Empty);
                    continue;
                }
            }
            //==================================================
            Sentakusis.Add(SingletonMonoBehaviour<Localize>.Instance.FindKey(itemsub[i].Name) + " ￥" + itemsub[i].value);
            //==================================================
        }
        // flag stays true only if every label is empty, which includes an empty item list. For
        // example, a shop selling only rocket and pistol ammo to a player with neither weapon
        // equipped gets two empty labels and is refused.
        bool flag = true;
        for (int i = 0; i < Sentakusis.Count; i++)
        {
            if (Sentakusis[i].Length > 0)
            {
                flag = false;//空白博行以外の番号が在ればOK
            }
        }
        if (flag)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe("buis");
            // This path reads ShopCharacter from m_ShoppingTrigger itself, so it expects a trigger
            // to be registered.
            if (SystemManager.Instance.m_ShoppingTrigger.ShopCharacter != null)
            {
                SystemManager.Instance.m_ShoppingTrigger.ShopCharacter.GetComponent<ChatEvent>().Chat(SingletonMonoBehaviour<Localize>.Instance.FindShop("装填できる武器を持ってないぞ。"), 5f);
            }
            // The controls canvas is shown again because the panel never opened.
            SystemManager.Instance.SousaCanvasActive(true);
        }
        else
        {
            SentakuManager.SetText(string.Empty, Sentakusis.ToArray());
            this.gameObject.SetActive(true);
            // Setting the choice to -1 before marking the wait keeps Update from acting on an old
            // choice. The panel then stays up until isWaitingSentaku turns false.
            SystemManager.Instance.ChoiceSentakusi = -1;
            SystemManager.Instance.isWaitingSentaku = true;
            SystemManager.Instance.SousaCanvasActive(false);
        }
    }
    /// <summary>
    /// Restores the camera and the controls canvas when the panel closes.
    /// </summary>
    void SentakuClose()
    {
        SystemManager.Instance.CameraReset();
        SystemManager.Instance.SousaCanvasActive(true);
    }
}
