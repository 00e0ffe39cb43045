/*
 * Sets up shop counters and a cafe seat in the main scene and checks buying through the shop list.
 * The Ware helper builds the goods and Shop places a clerk plus a trigger at ShopAt, then walks
 * the player into it. Each test loads the scene, then presses Buy or the order button and taps a
 * list row. It asserts money, items, ammo counts, charms and the clerk's bubble. It also checks
 * that the list closes and the game is unpaused, and what leaving the trigger or seat resets.
 */
using System.Collections.Generic;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Taps;

namespace Game.Tests
{
    // J10: shops: walking into a ShoppingTrigger shows "Buy", whose list (ShoppingSentakuManager) sells
    // food, ammo and charms for money; a cafe seat (SitTrigger) and its order button (CafeOrder).
    public class J10ShopTests : GameTest
    {
        /// <summary>
        /// A fixed point ten units from the player's start, shared by the shop counter, the cafe
        /// chair and the player's walk-in position.
        /// </summary>
        static readonly Vector3 ShopAt = MainScene.PlayerStart + new Vector3(10f, 0f, 0f);

        /// <summary>
        /// Amount defaults to 0. The ammo wares pass 30, which is the count added to the spare
        /// ammo.
        /// </summary>
        static ItemSub Ware(string objectName, string name, ItemSub.Type type, int value, int amount = 0)
        {
            ItemSub sub = Host.MakeTemplate(objectName).AddComponent<ItemSub>();
            sub.Name = name;
            sub.type = type;
            sub.value = value;
            sub.Amount = amount;
            return sub;
        }

        // A shop counter whose clerk (ID 30) thanks the buyer; the player walks into it.
        static GameObject Shop(SystemManager sm, params ItemSub[] wares)
        {
            GameObject clerk = MainScene.AddCharacter("Clerk", 30, ShopAt + new Vector3(0f, 0f, 3f));
            clerk.GetComponent<ChatEvent>().str_Thankyou = "Thank you!";
            GameObject shop = new GameObject("Shop");
            shop.SetActive(false);
            shop.transform.position = ShopAt;
            shop.AddComponent<BoxCollider>().isTrigger = true;
            ShoppingTrigger trigger = shop.AddComponent<ShoppingTrigger>();
            trigger.ShopCharacter = clerk;
            trigger.itemsub = new List<ItemSub>(wares);
            shop.SetActive(true);
            sm.m_Character.transform.position = ShopAt;
            Host.Step(2);
            return clerk;
        }

        [Fact]
        public void WalkInPressBuyAndPayForFood()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            CharacterStatus me = sm.m_CharacterStatus;
            me.Money = 1000;
            GameObject clerk = Shop(sm, Ware("Bread", "Bread", ItemSub.Type.Eat, 150));
            Assert.True(sm.CF2_ButtonBuy.activeSelf);

            Press("Buy");
            // Each row reads the ware name, a yen sign and its value. With one ware there is no
            // second row.
            Assert.Equal("Bread ￥150", Label("Shop1"));
            Assert.False(GameObject.Find("Shop2"));
            Assert.Equal(0f, Time.timeScale);
            // Money 1000 minus 150 leaves 850. The purchase adds the item, posts a message with
            // the name and price, shows the clerk's thanks, closes the list and restores time
            // scale 1.
            Tap("Shop1");
            Assert.Equal(850, me.Money);
            Assert.Equal("Bread", Assert.Single(me.items).Name);
            Assert.Contains("Bread\n-￥150", sm.m_MessageText.text);
            Assert.Equal("Thank you!", Bubble(clerk));
            Assert.False(GameObject.Find("CanvasShopping"));
            Assert.Equal(1f, Time.timeScale);

            // Moving twenty units away leaves the trigger, so Buy is hidden and the stored trigger
            // is cleared.
            sm.m_Character.transform.position = ShopAt + new Vector3(20f, 0f, 0f);
            Host.Step(2);
            Assert.False(sm.CF2_ButtonBuy.activeSelf);
            Assert.Null(sm.m_ShoppingTrigger);
        }

        // Money is checked before anything is given; a charm starts its effect; ammo is offered only
        // for a weapon held and refills its spare count; a full bag is not charged.
        [Fact]
        public void MoneyIsCheckedAndEachKindOfWareIsGiven()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            CharacterStatus me = sm.m_CharacterStatus;
            PrimaryItemType pistol = ScriptableObject.CreateInstance<PrimaryItemType>();
            pistol.name = "Pistol";
            Inventory inventory = sm.m_Character.GetComponent<Inventory>();
            // Six rounds loaded and 12 spare, as GetItemCount later reads back with true and
            // false.
            inventory.SetItemCount(pistol, 6, 12);
            Shop(sm, Ware("Bread", "Bread", ItemSub.Type.Eat, 150), Ware("CharmRecoverUp", "Recover charm", ItemSub.Type.Charm, 1000),
                Ware("PistolBullet", "Pistol Bullet", ItemSub.Type.PistolBullet, 500, 30), Ware("AssaultRifleBullet", "Assault Bullet", ItemSub.Type.AssaultRifleBullet, 800, 30));

            // At 149 the 150 bread is refused before anything is given, leaving money and items
            // unchanged and posting the not-enough-money message.
            me.Money = 149;
            Press("Buy");
            Tap("Shop1");
            Host.Step();
            Assert.Equal(149, me.Money);
            Assert.Empty(me.items);
            Assert.Contains("You dont have enough money", sm.m_MessageText.text);

            me.Money = 1500;
            Press("Buy");
            // Only a pistol is held, so the assault-rifle ammo gets no row. The list then has
            // bread, charm and pistol ammo as rows 1 to 3.
            Assert.False(GameObject.Find("Shop4"));
            Tap("Shop2");
            // The charm costs 1000, so 1500 leaves 500 and the RecoverUp charm is active. The
            // pistol ammo then costs that last 500, and it raises spare rounds from 12 to 42 while
            // the loaded 6 stay as they are.
            Assert.Equal(500, me.Money);
            Assert.True(me.IsCharm(CharacterStatus.CharmType.RecoverUp));
            Press("Buy");
            Tap("Shop3");
            Assert.Equal(0, me.Money);
            Assert.Equal(6, inventory.GetItemCount(pistol, true));
            Assert.Equal(42, inventory.GetItemCount(pistol, false));

            me.Money = 1000;
            ItemSub onigiri = Ware("Onigiri", "Onigiri", ItemSub.Type.Eat, 100);
            // The same onigiri is added ItemMax times, which fills the list. The bread bought next
            // is then not charged and not added.
            for (int i = 0; i < CharacterStatus.ItemMax; i++) me.AddItem(onigiri);
            Press("Buy");
            Tap("Shop1");
            Assert.Equal(1000, me.Money);
            Assert.Equal(CharacterStatus.ItemMax, me.items.Count);

            // With no gun the ammo fits, Buy is refused and the game goes on.
            sm.m_ShoppingTrigger.itemsub.RemoveRange(0, 3);
            // After the first three wares are removed, only assault-rifle ammo remains. No weapon
            // takes it, so Buy opens no list and time scale stays at 1.
            Press("Buy");
            Assert.False(GameObject.Find("CanvasShopping"));
            Assert.Equal(1f, Time.timeScale);
        }

        // A cafe seat hands its table to the player; the order button lists the menu and the dish
        // ordered is served on that table and paid for.
        [Fact]
        public void CafeOrderServesTheDishOnTheSeatTaken()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            CharacterStatus me = sm.m_CharacterStatus;
            me.Money = 1000;
            // The curry template is registered on DeskObjManager under CurryAndRice, which is the
            // object that shows up as the served dish.
            GameObject curry = Host.MakeTemplate("CurryAndRice");
            MainScene.Set(DeskObjManager.Instance, "CurryAndRice", curry);
            GameObject waiter = MainScene.AddCharacter("Waiter", 31, ShopAt + new Vector3(0f, 0f, 3f));
            waiter.GetComponent<ChatEvent>().str_Thankyou = "Thank you!";

            // The chair stays inactive while its sit point, trigger and order component are wired,
            // so they are complete when enabled.
            GameObject chair = new GameObject("CafeChair");
            chair.SetActive(false);
            chair.transform.position = ShopAt;
            SitObject seat = chair.AddComponent<SitObject>();
            seat.SitPosition = MainScene.Child("SitPoint", chair).transform;
            seat.SitPoints = new[] { seat.SitPosition };
            chair.AddComponent<BoxCollider>().isTrigger = true;
            MainScene.Set(chair.AddComponent<SitTrigger>(), "Sitobj", seat);
            CafeOrder order = chair.AddComponent<CafeOrder>();
            order.ShopCharacter = waiter;
            order.itemsub = new List<ItemSub> { Ware("Cafe_Curry", "Curry", ItemSub.Type.Eat, 800) };
            chair.SetActive(true);
            // A scene button that calls OrderStart on the chair's CafeOrder, opening the same
            // shop-style list.
            MainScene.Button("OrderButton", b => order.OrderStart());

            sm.m_Character.transform.position = ShopAt;
            Host.Step(2);
            // Walking into the chair's trigger hands its SitObject to the player's Sit ability.
            Assert.Same(seat, sm.m_Character.GetComponent<Sit>().m_SitObject);
            Tap("OrderButton");
            Assert.Equal("Curry ￥800", Label("Shop1"));
            // The 800 curry leaves 200 of 1000. A CurryAndRice clone appears under the chair at
            // the fixed local position checked below.
            Tap("Shop1");
            Assert.Equal(200, me.Money);
            Assert.Equal("Thank you!", Bubble(waiter));
            Transform dish = chair.transform.Find("CurryAndRice(Clone)");
            Assert.Equal(new Vector3(0.821f, 0.41f, -0.496f), dish.localPosition);

            // Leaving the seat's trigger clears the player's SitObject.
            sm.m_Character.transform.position = ShopAt + new Vector3(20f, 0f, 0f);
            Host.Step(2);
            Assert.Null(sm.m_Character.GetComponent<Sit>().m_SitObject);
        }
    }
}
