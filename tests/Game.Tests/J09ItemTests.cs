/*
 * Builds pickups and inventory items in a loaded main scene and checks what happens to money, the
 * item list, shield, health, hunger and mood, and to the picked-up objects. Pickup, Item and
 * WalkTo are the shared setup. Pickup builds a trigger object, Item builds an inventory entry, and
 * WalkTo moves the player and advances the host. Each test first loads the scene with the choice
 * menus, then arranges objects, then drives the item, talk and put buttons. Its asserts cover the
 * resulting state, the speech bubbles and the time scale.
 */
using System;
using Start;
using Opsive.ThirdPersonController;
using StandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Taps;

namespace Game.Tests
{
    // J9: items: picking up money, bags and items (ItemGetTrigger, ShieldUpTrigger), then using or
    // giving them from the item menu (SystemManager "Item" button, TalkManager Give, ItemListManager).
    public class J09ItemTests : GameTest
    {
        /// <summary>
        /// The object stays inactive while its components are added and configured, so the
        /// ItemGetTrigger and ItemSub are first enabled only once type and the optional callback
        /// values are set. The callback gets both components, so a caller can set the trigger's
        /// amount or Pickup flag and the item's name, type, price and recovery. The object is
        /// placed at the player's start plus offset.
        /// </summary>
        static GameObject Pickup(string name, ItemSub.Type type, Vector3 offset, Action<ItemGetTrigger, ItemSub> set = null)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = MainScene.PlayerStart + offset;
            go.AddComponent<SphereCollider>().isTrigger = true;
            ItemGetTrigger trigger = go.AddComponent<ItemGetTrigger>();
            trigger.type = type;
            ItemSub sub = go.AddComponent<ItemSub>();
            set?.Invoke(trigger, sub);
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Builds an ItemSub on a host template with the given name, type and value, for adding
        /// straight to an inventory without any pickup trigger.
        /// </summary>
        static ItemSub Item(string name, ItemSub.Type type, int value)
        {
            ItemSub sub = Host.MakeTemplate(name).AddComponent<ItemSub>();
            sub.Name = name;
            sub.type = type;
            sub.value = value;
            return sub;
        }

        /// <summary>
        /// Offsets are measured from the player's start, the same base Pickup uses, so passing a
        /// pickup's offset lands the player on it. The two host steps let the trigger react before
        /// the caller asserts.
        /// </summary>
        static void WalkTo(GameObject player, Vector3 offset)
        {
            player.transform.position = MainScene.PlayerStart + offset;
            Host.Step(2);
        }

        [Fact]
        public void PickUpMoneyArmourAndFoodThenEatItFromTheItemMenu()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            GameObject player = sm.m_Character;
            CharacterStatus me = sm.m_CharacterStatus;
            CharacterHealth health = player.GetComponent<CharacterHealth>();
            // A Money pickup adds its trigger amount of 500 to the player's money and deactivates
            // the coin.
            GameObject coin = Pickup("Coin", ItemSub.Type.Money, new Vector3(5f, 0f, 0f), (t, s) => t.amount = 500);
            // With Pickup set, the object itself becomes the single inventory entry, as the
            // Assert.Same below checks.
            GameObject onigiri = Pickup("Onigiri", ItemSub.Type.None, new Vector3(10f, 0f, 0f), (t, s) =>
            {
                t.Pickup = true;
                s.Name = "Onigiri";
                s.type = ItemSub.Type.Eat;
                s.value = 120;
                s.Recovery = 30;
            });
            GameObject armour = new GameObject("Armour");
            armour.transform.position = MainScene.PlayerStart + new Vector3(15f, 0f, 0f);
            armour.AddComponent<BoxCollider>().isTrigger = true;
            armour.AddComponent<ShieldUpTrigger>();

            WalkTo(player, new Vector3(5f, 0f, 0f));
            Assert.Equal(500, me.Money);
            Assert.False(coin.activeSelf);
            WalkTo(player, new Vector3(10f, 0f, 0f));
            Assert.Same(onigiri.GetComponent<ItemSub>(), Assert.Single(me.items));
            Assert.False(onigiri.activeSelf);
            // The pickup message is expected to contain the item name between two text pieces.
            Assert.Contains("IGot1OnigiriIGot2", sm.m_MessageText.text);
            WalkTo(player, new Vector3(15f, 0f, 0f));
            Assert.Equal(100f, health.CurrentShield);
            Assert.Equal(101f, health.MaxShield);
            // Unity objects compare false once destroyed, so this checks that the armour trigger
            // removed itself after raising the shield.
            Assert.False(armour);

            // Health 50 plus the onigiri's Recovery of 30 gives the 80 asserted after eating.
            health.SetCurrentHealth(50f);
            me.Hungry = 40;
            // The item menu pauses the game (time scale 0) and lists one row per item, so there is
            // no Item2 for a single item.
            Press("Item");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Onigiri", Label("Item1"));
            Assert.False(GameObject.Find("Item2"));
            Tap("Item1");
            Assert.Empty(me.items);
            Assert.Equal(80f, health.CurrentHealth);
            Assert.Equal(3, me.isMood);
            Assert.Equal(34, me.Hungry);
            // The eaten onigiri is reactivated in the player's hand, and after about three seconds
            // it is destroyed.
            Assert.Same(me.HandRtrm, onigiri.transform.parent);
            Assert.True(onigiri.activeSelf);
            Assert.Equal("Munch munch... Delicious!", Bubble(player));
            Assert.False(GameObject.Find("CanvasItem"));
            Assert.Equal(1f, Time.timeScale);
            Host.RunSeconds(3.1f);
            Assert.False(onigiri);
        }

        // A priced item is paid for; a bag goes on the free shoulder only (then "Put" sets it down).
        [Fact]
        public void PricedItemsArePaidAndOneBagFitsTheShoulder()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            GameObject player = sm.m_Character;
            CharacterStatus me = sm.m_CharacterStatus;
            // Money 1000 minus the juice's value of 300 leaves the 700 asserted.
            me.Money = 1000;
            GameObject juice = Pickup("Juice", ItemSub.Type.None, new Vector3(5f, 0f, 0f), (t, s) =>
            {
                s.Name = "Juice";
                s.type = ItemSub.Type.Drink;
                s.value = 300;
            });
            WalkTo(player, new Vector3(5f, 0f, 0f));
            Assert.Equal(700, me.Money);
            Assert.Single(me.items);
            Assert.False(juice.activeSelf);

            // The right shoulder bone is made under the parent of the head transform and handed to
            // the ragdoll component as the bag mount.
            Transform shoulder = MainScene.Child("RightShoulder", me.Headtrm.parent.gameObject).transform;
            player.GetComponent<RagdollGenerater>().ShoulderR_T = shoulder;
            GameObject blue = Pickup("KabanBlue", ItemSub.Type.Kaban, new Vector3(10f, 0f, 0f));
            // A second bag two units to the side of the first, so it is reached only on a later
            // walk.
            GameObject pink = Pickup("KabanPink", ItemSub.Type.Kaban, new Vector3(10f, 0f, 2f));
            WalkTo(player, new Vector3(10f, 0f, 0f));
            // The first bag goes onto the empty shoulder as KabanBoy. It is parented to the
            // shoulder, its pickup collider is turned off, and the Put button appears.
            Assert.Equal(DeskObjManager.Type.KabanBoy, me.EquipSubItemShoulderR);
            Assert.Same(shoulder, blue.transform.parent);
            Assert.False(blue.GetComponent<SphereCollider>().enabled);
            Assert.True(sm.CF2_ButtonPut.activeSelf);
            // With the shoulder taken, the pink bag is left where it lies, unparented and not
            // marked Got.
            WalkTo(player, new Vector3(10f, 0f, 2f));
            Assert.Equal(DeskObjManager.Type.KabanBoy, me.EquipSubItemShoulderR);
            Assert.False(pink.GetComponent<ItemGetTrigger>().Got);
            Assert.Null(pink.transform.parent);

            // Put clears the shoulder slot, unparents the bag and hides the Put button again.
            Press("Put");
            Assert.Equal(DeskObjManager.Type.None, me.EquipSubItemShoulderR);
            Assert.Null(blue.transform.parent);
            Assert.False(sm.CF2_ButtonPut.activeSelf);
        }

        // Giving from the talk menu: a full character refuses food, a mine is refused, a hungry
        // character takes the food and both like each other more; a mine used from the menu is
        // dropped in front of the player.
        [Fact]
        public void GiveFoodToAHungryCharacterAndDropAMine()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            GameObject player = sm.m_Character;
            CharacterStatus me = sm.m_CharacterStatus;
            // The NPC is placed 1.2 units in front of the start so that Talk can reach it.
            GameObject npc = MainScene.AddCharacter("Mika", 20, MainScene.PlayerStart + new Vector3(0f, 0f, 1.2f));
            CharacterStatus cs = npc.GetComponent<CharacterStatus>();
            me.AddItem(Item("Onigiri", ItemSub.Type.Eat, 120));
            me.AddItem(Item("Mine", ItemSub.Type.LandMine, 0));
            Host.Step(31);

            // At Hungry 5 the NPC refuses the onigiri and keeps the full-stomach bubble, and a
            // mine is refused at any hunger. In both cases the player keeps both items.
            cs.Hungry = 5;
            Press("Talk");
            Tap("TalkGive");
            Assert.Equal("Mine", Label("Item2"));
            Tap("Item1");
            Assert.Equal("ハラいっぱいだ！", Bubble(npc));
            Assert.Equal(2, me.items.Count);
            Press("Talk");
            Tap("TalkGive");
            Tap("Item2");
            Assert.Equal("いらない。", Bubble(npc));
            Assert.Equal(2, me.items.Count);

            // At Hungry 40 the onigiri moves to the NPC's list and both likability entries reach
            // 2. The NPC also thanks the player and sets EatFlag.
            cs.Hungry = 40;
            Press("Talk");
            Tap("TalkGive");
            Tap("Item1");
            Assert.Equal("Onigiri", Assert.Single(cs.items).Name);
            Assert.Equal("Mine", Assert.Single(me.items).Name);
            Assert.Equal(2, cs.Likability[8]);
            Assert.Equal(2, me.Likability[20]);
            Assert.Equal("Thank you!", Bubble(npc));
            Assert.True(npc.GetComponent<CharacterAI>().EatFlag);

            // Using the mine from the item menu removes it from the list and spawns an unparented
            // clone one unit in front of the player.
            Press("Item");
            Tap("Item1");
            Assert.Empty(me.items);
            GameObject mine = GameObject.Find("Mine(Clone)");
            Assert.Null(mine.transform.parent);
            Assert.Equal(player.transform.position + player.transform.forward, mine.transform.position);
        }

        // A character without an ID (-1) takes nothing: the player keeps the food and it is not copied.
        [Fact]
        public void ACharacterWithoutAnIdRefusesAGiftAndTheItemIsNotCopied()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            CharacterStatus me = sm.m_CharacterStatus;
            // The ID passed is -1, and the test expects the full-items bubble in place of a gift.
            GameObject npc = MainScene.AddCharacter("Passer", -1, MainScene.PlayerStart + new Vector3(0f, 0f, 1.2f));
            CharacterStatus cs = npc.GetComponent<CharacterStatus>();
            me.AddItem(Item("Onigiri", ItemSub.Type.Eat, 120));
            Host.Step(31);

            cs.Hungry = 40;
            Press("Talk");
            Tap("TalkGive");
            Tap("Item1");
            Assert.Equal("Items are full.", Bubble(npc));
            Assert.Empty(cs.items);
            // The player still holds the single onigiri and the NPC's list stays empty, so the
            // gift was neither moved nor copied.
            Assert.Equal("Onigiri", Assert.Single(me.items).Name);
        }

        // The bazooka lying in the world hides when it comes into view while the player holds a
        // rocket launcher.
        [Fact]
        public void BazookaHidesWhenSeenWhileALauncherIsHeld()
        {
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            GameObject bazooka = new GameObject("Bazooka");
            // The renderer starts disabled, so each later enable is a fresh coming into view.
            MeshRenderer mesh = bazooka.AddComponent<MeshRenderer>();
            mesh.enabled = false;
            bazooka.AddComponent<IsRenderedWeaponDelete>();
            // The first time it is seen, with the launcher entry not yet set, the bazooka stays
            // active.
            Host.Step();
            mesh.enabled = true;
            Host.Step();
            Assert.True(bazooka.activeSelf);
            mesh.enabled = false;
            Host.Step();
            // The rocket-launcher entry for the current character is set to 0 before the renderer
            // is enabled again, and this time the bazooka deactivates.
            SaveGameManager.Instance.HasRocketLauncher[sm.m_CharaNum] = 0;
            mesh.enabled = true;
            Host.Step();
            Assert.False(bazooka.activeSelf);
        }
    }
}
