/*
 * Saves a game slot through the menu's save button and checks what a load rebuilds in a fresh
 * world. Load builds the main scene, and its build step runs before the scene's objects wake, so
 * the load flag and the extra objects are in place when they start. Each test changes the world,
 * saves, then calls Host.Reset with the same DataFolder. The world is thrown away but the saved
 * files stay for the second Load to read. A load needs two more Host.Step frames before the
 * restored values are asserted.
 */
using Start;
using Opsive.ThirdPersonController;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J4: save a game slot (the "Save" touch button, ButtonSave1Game) and load it in a new world when
    // LoadGameManager flags a load.
    public class J04SaveLoadTests : GameTest
    {
        // The main scene plus the system message popup, two money pickups, two item pickups, the item
        // table and a save button in the game menu; a load also has the made characters' placeholders
        // and the CharaMakeManager that the flow from the title keeps alive to build their bodies.
        static SystemManager Load(bool loadSave)
        {
            return LoadMainScene(() =>
            {
                // The flag is set inside the build, so every object of the scene sees on waking
                // whether this start is a load.
                SingletonMonoBehaviour<LoadGameManager>.Instance.LoadFlag = loadSave;
                if (loadSave)
                {
                    MainScene.MadeCharacters();
                    CharaMakeScene.Manager(MainScene.Root("CharaMakeManager"));
                }
                MainScene.SystemMessage();
                MainScene.Pickups();
                GameObject menu = MainScene.Root("CanvasMenu");
                menu.AddComponent<Canvas>();
                // The same button is reached by Taps.Press("Save") in two tests and by
                // Host.Tap("SaveButton") in the third.
                FlowScenes.Button(menu, "SaveButton", b => b.ButtonSave1Game());
            });
        }

        [Fact]
        public void SavedSlotComesBackInANewWorld()
        {
            SystemManager sm = Load(false);
            CharacterStatus me = sm.m_CharacterStatus;
            me.Money = 12345;
            me.ArmStrength = 7;
            me.AddItem(ItemManager.Instance.itemsubs[0]);
            sm.ChangeCharacter[0].GetComponent<CharacterStatus>().Intelligence = 9;
            sm.day = 3;
            SaveGameManager.Instance.Unlock_Chara[2] = true;
            TrophyManager.Instance.trophys[2].Clear = true;
            // One money pickup and one item pickup are hidden, so after the load each pair must
            // come back mixed: one shown and one hidden.
            GameObject.Find("Money1").SetActive(false);
            GameObject.Find("Item0").SetActive(false);
            // The pistol is made at run time and given 12 rounds; the save must then hold 12 in
            // HasPistol[1].
            PrimaryItemType pistol = ScriptableObject.CreateInstance<PrimaryItemType>();
            pistol.name = "Pistol";
            sm.m_Character.GetComponent<Inventory>().PickupItem(pistol.ID, 12, false, true);

            Taps.Press("Save");
            // The save pauses the clock (timeScale 0) and shows its working message, and two
            // frames later the clock runs again and the message changes.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("セーブ中", CanvasSystemMassageManager.Instance.textMes.text);
            Host.Step(2);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("セーブ完了", CanvasSystemMassageManager.Instance.textMes.text);
            Assert.Equal(12, SaveGameManager.Instance.HasPistol[1]);

            // The same DataFolder is kept, so only the world is new; the slot written above is
            // what Load(true) reads.
            Host.Reset(DataFolder);
            sm = Load(true);
            Host.Step(2);
            me = sm.m_CharacterStatus;
            Assert.Equal("Girl_TPC", me.name);
            Assert.Equal(12345, me.Money);
            Assert.Equal(7, me.ArmStrength);
            Assert.Equal("焼きそば", Assert.Single(me.items).Name);
            Assert.Equal(9, sm.ChangeCharacter[0].GetComponent<CharacterStatus>().Intelligence);
            Assert.Equal(3, sm.day);
            Assert.True(SaveGameManager.Instance.Unlock_Chara[2]);
            Assert.True(TrophyManager.Instance.trophys[2].Clear);
            Assert.True(Host.FindAny("Money0").activeSelf);
            Assert.False(Host.FindAny("Money1").activeSelf);
            Assert.False(Host.FindAny("Item0").activeSelf);
            Assert.True(Host.FindAny("Item1").activeSelf);
            // The "Saved" key holds one bool per slot, and the test asserts it as { true, false }.
            Assert.Equal(new[] { true, false }, ES2.LoadArray<bool>("Saved"));
        }

        // A save made when the world had a third money and a third item pickup still restores the two
        // that are left.
        [Fact]
        public void ASaveFromAWorldWithMorePickupsRestoresTheOnesLeft()
        {
            Load(false);
            Taps.Press("Save");
            Host.Step(2);
            // These overwrite the slot's pickup flags with three entries for a scene that has two
            // pickups of each kind. Indexes 0 and 1 map to Money0/Money1 and Item0/Item1, and true
            // means hidden: MoneyFlag {false,true,…} leaves Money0 shown and Money1 hidden. Index
            // 2 has no pickup here.
            ES2.Save(new[] { false, true, true }, "MoneyFlag" + SaveGameManager.Instance.SlotStr());
            ES2.Save(new[] { true, false, true }, "IGetFlag" + SaveGameManager.Instance.SlotStr());

            Host.Reset(DataFolder);
            Load(true);
            Host.Step(2);
            Assert.True(Host.FindAny("Money0").activeSelf);
            Assert.False(Host.FindAny("Money1").activeSelf);
            Assert.False(Host.FindAny("Item0").activeSelf);
            Assert.True(Host.FindAny("Item1").activeSelf);
        }

        [Fact]
        public void NewGameLeavesTheSlotUnreadButKeepsSettingsAndUnlocks()
        {
            SystemManager sm = Load(false);
            sm.m_CharacterStatus.Money = 500;
            SaveGameManager.Instance.FriendlyFire = false;
            SaveGameManager.Instance.Unlock_Chara[3] = true;
            GameObject.Find("Money0").SetActive(false);
            // Host.Tap returns whether it found and tapped the named button.
            Assert.True(Host.Tap("SaveButton"));
            Host.Step(2);
            Assert.Equal(1f, Time.timeScale);

            Host.Reset(DataFolder);
            // Load(false) is a new game: the saved slot is not read back, so the 500 money and the
            // hidden Money0 are gone. The asserts show that FriendlyFire and Unlock_Chara, stored
            // outside the slot, still come back.
            sm = Load(false);
            Host.Step(2);
            Assert.NotEqual(500, sm.m_CharacterStatus.Money);
            Assert.True(Host.FindAny("Money0").activeSelf);
            Assert.False(SaveGameManager.Instance.FriendlyFire);
            Assert.True(SaveGameManager.Instance.Unlock_Chara[3]);
        }
    }
}
