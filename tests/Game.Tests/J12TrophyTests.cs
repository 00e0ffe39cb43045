/*
 * Plays the trophy flow through the main scene: a trophy trigger is placed at a point, the player
 * is walked through it, and the tests check the cleared flag in TrophyManager, the leg-strength
 * reward and its message, the popup, the trophy list opened from the game menu, and the save read
 * back after Host.Reset. Load builds the extra UI, GymPlayer dresses the player, Trigger places a
 * trigger and Enter walks through it. The results are read back from the scene's singletons.
 */
using System;
using System.Linq;
using Start;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Integrations.EVP;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J12: trophies: a check clears one, its reward is given, the popup shows, it is saved, the list shows it.
    public class J12TrophyTests : GameTest
    {
        /// <summary>
        /// One list row is built per Trophy.ID value, so row i is the row of the trophy whose ID
        /// casts to i.
        /// </summary>
        static readonly int TrophyCount = Enum.GetValues(typeof(Trophy.ID)).Length;

        // The main scene plus the trophy popup, the trophy list (a name and a clear mark per row),
        // the system message canvas and the trophy button of the game menu.
        static SystemManager Load(bool loadSave = false)
        {
            SystemManager sm = LoadMainScene(() =>
            {
                // Taken from loadSave; the first test reloads with true and expects the saved
                // trophy and reward back.
                SingletonMonoBehaviour<LoadGameManager>.Instance.LoadFlag = loadSave;
                MainScene.TrophyPopup();
                MainScene.SystemMessage();
                GameObject list = MainScene.Root("CanvasTrophy");
                for (int i = 0; i < TrophyCount; i++)
                {
                    GameObject row = MainScene.Child("Row" + i, list);
                    GameObject name = MainScene.Child("Name", row);
                    name.AddComponent<Text>();
                    name.AddComponent<TrophyMissionNameGetScript>();
                    MainScene.Child("Clear", row).AddComponent<TrophyMissionClearGetScript>();
                }
                // The rows are created first, so they already exist when CanvasTrophyManager is
                // added to the list.
                list.AddComponent<CanvasTrophyManager>();
            });
            GameObject button = MainScene.Child("TrophyButton", sm.m_CanvasGameSetting);
            button.AddComponent<Image>();
            ButtonSetting setting = button.AddComponent<ButtonSetting>();
            // The click goes to this ButtonSetting's OnClickTrophy, which is what
            // Host.Tap("TrophyButton") reaches in the first test.
            button.AddComponent<Button>().onClick.AddListener(setting.OnClickTrophy);
            return sm;
        }

        // The player in gym clothes (the outfit is in the character object's name), on foot.
        static GameObject GymPlayer(SystemManager sm)
        {
            GameObject player = sm.m_Character;
            // The triggers read the outfit from this name; the second test renames the player to
            // change outfits.
            player.name = "Boku_Gym";
            player.AddComponent<SegwayRide>();
            player.AddComponent<Ride>();
            player.AddComponent<DriveEdyVehicle>();
            return player;
        }

        /// <summary>
        /// Places a trigger box with component T at a point; m_trophy is written only when an ID is
        /// given, so the default None leaves the component's own value, as the roof money trigger
        /// needs.
        /// </summary>
        static T Trigger<T>(Vector3 at, Trophy.ID id = Trophy.ID.None) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.position = at;
            go.AddComponent<BoxCollider>().isTrigger = true;
            T trigger = go.AddComponent<T>();
            if (id != Trophy.ID.None) MainScene.Set(trigger, "m_trophy", id);
            return trigger;
        }

        static GameObject Row(int i, string part = "")
        {
            // Finds a row or a part of it under CanvasTrophy: Row(3, "/Clear") looks up the path
            // "Row3/Clear".
            return Host.FindAny("CanvasTrophy").transform.Find("Row" + i + part).gameObject;
        }

        // In through the trigger at "at" (from 30 units away), as a walk through it.
        static void Enter(GameObject player, Vector3 at)
        {
            // Starting 30 units off and stepping two frames on each side makes every call a fresh
            // entry, so two calls mean leaving and coming back in.
            player.transform.position = at + new Vector3(0f, 0f, 30f);
            Host.Step(2);
            player.transform.position = at;
            Host.Step(2);
        }

        [Fact]
        public void MarathonGoalClearsTheTrophyOnceRewardsItAndTheListAndSaveKeepIt()
        {
            SystemManager sm = Load();
            GameObject player = GymPlayer(sm);
            Vector3 goal = player.transform.position + new Vector3(20f, 0f, 0f);
            Trigger<TaiikuRunTrophyTrigger>(goal, Trophy.ID.Jugyou_Taiiku_Marathon);
            // The UFO trophy is made secret and the None entry skipped, so the list checks below
            // can see both effects.
            TrophyManager.Instance.trophys[(int)Trophy.ID.Event_UFO].Secret = true;
            TrophyManager.Instance.trophys[(int)Trophy.ID.None].Skip = true;
            Host.Step(2);
            // The goal is 20 units away and the player has not touched it yet, so nothing is
            // cleared.
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon));

            Enter(player, goal);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon));
            // The reward leaves LegStrength at 5 with one message line, and the popup names the
            // trophy by its ID.
            Assert.Equal(5, sm.m_CharacterStatus.LegStrength);
            Assert.Equal("Leg Strength +5\n", sm.m_MessageText.text);
            GameObject popup = CanvasTrophyMessageManager.Instance.gameObject;
            Assert.True(popup.activeSelf);
            Assert.Equal("Trophy Jugyou_Taiiku_Marathon ] Complete!", CanvasTrophyMessageManager.Instance.textMes.text);
            // The popup is gone after 3.1 s; entering the goal again leaves LegStrength at 5 and
            // the popup shut, so a cleared trophy pays out only once.
            Host.RunSeconds(3.1f);
            Assert.False(popup.activeSelf);
            Enter(player, goal);
            Assert.Equal(5, sm.m_CharacterStatus.LegStrength);
            Assert.False(popup.activeSelf);

            sm.ShowGameSetting();
            Assert.True(Host.Tap("TrophyButton"));
            Assert.True(CanvasTrophyManager.Instance.gameObject.activeSelf);
            int marathon = (int)Trophy.ID.Jugyou_Taiiku_Marathon;
            // Row names are the IDs as text; only the marathon row shows its clear mark, row 1
            // stays unmarked, the secret trophy reads " ? ? ? " and row 0 is hidden.
            Assert.Equal("Jugyou_Taiiku_Marathon", Row(marathon, "/Name").GetComponent<Text>().text);
            Assert.True(Row(marathon, "/Clear").activeSelf);
            Assert.False(Row(1, "/Clear").activeSelf);
            Assert.Equal(" ? ? ? ", Row((int)Trophy.ID.Event_UFO, "/Name").GetComponent<Text>().text);
            Assert.False(Row(0).activeSelf);

            // The reload passes only if the save written during this run survives
            // Host.Reset(DataFolder): marathon cleared, ballet not, LegStrength back at 5.
            Host.Reset(DataFolder);
            Host.PrintUi = false;
            Load(loadSave: true);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon));
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Ballet));
            Assert.Equal(5, SystemManager.Instance.m_CharacterStatus.LegStrength);
        }

        [Fact]
        public void TrophyTriggersIgnoreRidersOtherOutfitsAndEarlyHoursAndTheBalletAlternates()
        {
            SystemManager sm = Load();
            GameObject player = GymPlayer(sm);
            Vector3 swim = player.transform.position + new Vector3(20f, 0f, 0f);
            Vector3 run = swim + new Vector3(20f, 0f, 0f);
            Vector3 ballet = run + new Vector3(20f, 0f, 0f);
            Trigger<TaiikuRunTrophyTrigger>(swim, Trophy.ID.Jugyou_Taiiku_Swim);
            Trigger<TrophyTrigger>(run, Trophy.ID.Jugyou_Taiiku_Marathon);
            Trigger<TrophyTrigger>(ballet, Trophy.ID.Jugyou_Taiiku_Ballet);

            // First pass in gym clothes at the swim trigger, second in swim clothes with Fly
            // active; neither clears the swim trophy, as the check after both shows.
            Enter(player, swim);
            player.name = "Boku_Swim";
            player.GetComponent<Fly>().StartAbility();
            Enter(player, swim);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Swim));
            player.GetComponent<Fly>().StopAbility();
            // With Fly stopped, in swim clothes, the same trigger clears it.
            Enter(player, swim);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Swim));

            player.name = "Boku_Gym";
            // GameTime counts seconds of the day: 30000 is 8:20 and 30700 is 8:31:40, so the
            // marathon trigger refuses the first entry and accepts the second; LegStrength 10 is
            // the swim's 5 plus the marathon's 5.
            sm.GameTime = 30000f;
            Enter(player, run);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon));
            sm.GameTime = 30700f;
            Enter(player, run);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Marathon));
            Assert.Equal(10, sm.m_CharacterStatus.LegStrength);

            player.name = "Boku_Hakutyo";
            GenericAnime dance = player.GetComponent<GenericAnime>();
            // Each entry in the Boku_Hakutyo outfit toggles the dance: the first starts it and
            // clears the ballet, the second stops it; LegStrength 15 shows the ballet paid once.
            Enter(player, ballet);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Jugyou_Taiiku_Ballet));
            Assert.True(dance.IsActive);
            Enter(player, ballet);
            Assert.False(dance.IsActive);
            Assert.Equal(15, sm.m_CharacterStatus.LegStrength);
        }

        [Fact]
        public void AoiMustBeSeenCloseForThreeSamplesInARowAndTheRoofMoneyWaitsForACar()
        {
            SystemManager sm = Load();
            GameObject aoi = sm.ChangeCharacter[0];
            aoi.AddComponent<JetAoiTrophyTrigger>();
            Vector3 near = sm.m_Character.transform.position + new Vector3(1f, 0f, 0f);
            Vector3 far = near + new Vector3(10f, 0f, 0f);
            while (SystemManager.FrameCnt != 25) Host.Step();
            aoi.transform.position = near;
            Host.Step(19);
            aoi.transform.position = far;
            // Nineteen near frames, a 12-frame far gap that breaks the run, then 19 near frames do
            // not clear JetAoiRun; 10 more near frames do, and the trigger then disables itself.
            Host.Step(12);
            aoi.transform.position = near;
            Host.Step(19);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.JetAoiRun));
            Host.Step(10);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.JetAoiRun));
            Assert.False(aoi.GetComponent<JetAoiTrophyTrigger>().enabled);

            Vector3 roof = sm.m_Character.transform.position + new Vector3(0f, 0f, -20f);
            GameObject money = new GameObject("RoofMoney");
            // The money starts hidden so its activation shows the trigger fired.
            money.SetActive(false);
            MoneyActiveTrigger roofMoney = Trigger<MoneyActiveTrigger>(roof);
            MainScene.Set(roofMoney, "MoneyObj", money);
            MainScene.Set(roofMoney, "CarOnly", true);
            // CarOnly is set, so the player on foot leaves the money hidden.
            Enter(sm.m_Character, roof);
            Assert.False(money.activeSelf);
            var car = new GameObject("Car");
            car.tag = "Car";
            // Unity sends trigger events only when one of the two colliders has a Rigidbody, and
            // the trigger box has none.
            car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>();
            // Tagged Car with DriveModeNow set, the car entering shows the money and clears
            // CarSchoolRoof.
            sm.DriveModeNow = true;
            Enter(car, roof);
            Assert.True(money.activeSelf);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.CarSchoolRoof));
        }
    }
}
