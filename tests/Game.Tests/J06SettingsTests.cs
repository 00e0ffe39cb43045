/*
 * Tests the settings screens in a loaded town. Screens and FogAndSave are build extras: they add
 * the buttons, toggles and managers the screens use and wire them to the game's handlers. Down
 * knocks a character out through Health.Damage, and Press holds a touch button for a frame. The
 * tests open the screens with the Setting press or SystemManager's Show methods, change values,
 * and close them with Back, SettingBack or a warp. They then check time scale, canvases, labels,
 * the camera's far clip and what survives a restart from the same data folder.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J6: the game and system settings screens, opened by the Setting button and closed by Back.
    public class J06SettingsTests : GameTest
    {
        // The screens' buttons and the event-notice toggle, wired as the scene wires them.
        static void Screens()
        {
            // Both canvases are found by name while the scene is built. Each lambda calls the
            // handler that the named button triggers.
            GameObject game = Host.FindAny("CanvasGameSetting"), system = Host.FindAny("CanvasSystemSetting");
            MainScene.Button("WarpHomeButton", b => b.OnClickWarpHome(), game);
            // The Boys label is moved under BoyButton and given the prefix Boys:, which the
            // handler completes with ON or OFF.
            GameObject boys = MainScene.Button("BoyButton", b => b.OnClick_CharaBoysOFF(0), system);
            Transform label = Host.FindAny("TextBoy").transform;
            // Passing false to SetParent keeps the label's local position rather than its world
            // position.
            label.SetParent(boys.transform, false);
            label.GetComponent<Text>().text = "Boys:";
            MainScene.Button("FarNearButton", b => b.OnClick_FarNear(), system);
            MainScene.Button("FarAwayButton", b => b.OnClick_FarAway(), system);
            // Changing the toggle calls OnToggleEventNotice, which the first test expects to clear
            // SaveGameManager's EventNotice.
            GameObject notice = Host.FindAny("EventNoticeToggle");
            ToggleSetting setting = notice.AddComponent<ToggleSetting>();
            notice.GetComponent<Toggle>().onValueChanged.AddListener(on => setting.OnToggleEventNotice());
        }

        static void Down(GameObject chara)
        {
            // 1000 damage at the character's own position, credited to a new object named Trap, is
            // enough to put the character down, as the tests expect.
            chara.GetComponent<Health>().Damage(1000f, chara.transform.position, Vector3.zero, 0f, new GameObject("Trap"), chara);
        }

        // A touch button pressed for a frame, then one frame more.
        static void Press(string button)
        {
            Taps.Press(button);
            Host.Step();
        }

        [Fact]
        public void SettingsPauseShowTheCurrentValuesAndBackResumesWithTheHeldMessage()
        {
            SystemManager sm = LoadMainScene(Screens);
            // The other character is knocked out first so the game menu shows its down mark.
            Down(sm.ChangeCharacter[0]);
            // BGM volume is set directly so its value can be read off the slider.
            SoundManager.Instance.volume.bgm = 0.3f;

            // Setting pauses the game: time scale is 0, the game canvas is on and the controller
            // canvas is off.
            Press("Setting");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(sm.m_CanvasGameSetting.activeSelf);
            Assert.False(sm.m_CanvasUserController.activeSelf);
            // MarkDown holds one mark per character. The downed character's mark shows and its
            // button is disabled; the other's mark does not show.
            GameObject[] down = CanvasGameSettingManager.Instance.MarkDown;
            Assert.True(down[0].activeSelf);
            Assert.False(down[0].GetComponentInParent<Button>().interactable);
            Assert.False(down[1].activeSelf);
            Assert.True(CanvasGameSettingManager.Instance.CarInsultToggle.isOn);

            Assert.True(Host.Tap("SystemButton"));
            Assert.False(sm.m_CanvasGameSetting.activeSelf);
            Assert.True(sm.m_CanvasSystemSetting.activeSelf);
            // The first Slider under the system canvas is the BGM volume. It shows 0.3 and is set
            // to 0.6, which Back saves to PlayerPrefs as VolumeBGM.
            Slider bgm = sm.m_CanvasSystemSetting.GetComponentsInChildren<Slider>()[0];
            Assert.Equal(0.3f, bgm.value);
            bgm.value = 0.6f;
            Assert.Equal("Boys:ON", Host.FindAny("TextBoy").GetComponent<Text>().text);
            Assert.Equal("OFF", Host.FindAny("TextEnemy").GetComponent<Text>().text);
            Toggle notice = SystemSettingManager.Instance.EventNoticeToggle;
            Assert.True(notice.isOn);

            // Turning the notice toggle off goes straight through to SaveGameManager.
            notice.isOn = false;
            Assert.False(SaveGameManager.Instance.EventNotice);
            Assert.True(Host.Tap("BoyButton"));
            Assert.Equal("Boys:OFF", Host.FindAny("TextBoy").GetComponent<Text>().text);
            // BoyButton switches the label to OFF and hides the CharacterBoys group.
            Assert.False(sm.CharacterBoys.activeSelf);
            // FarNearButton steps the far clip down to 100, shown as 100m.
            Assert.True(Host.Tap("FarNearButton"));
            Assert.Equal(100f, Camera.main.farClipPlane);
            Assert.Equal("100m", SystemSettingManager.Instance.farCliptext.text);
            // Messages added while paused are held, so after a frame the message box is still
            // hidden.
            sm.MessageAdd("first");
            sm.MessageAdd("held");
            Host.Step();
            Assert.False(sm.m_Message.activeSelf);

            // Back resumes at time scale 1 and shows the held message. Only the last message,
            // "held", is in the text, followed by a newline.
            Assert.True(Host.Tap("BackButton"));
            Host.Step();
            Assert.Equal(1f, Time.timeScale);
            Assert.False(sm.m_CanvasSystemSetting.activeSelf);
            Assert.True(sm.m_CanvasUserController.activeSelf);
            Assert.True(sm.m_Message.activeSelf);
            Assert.Equal("held\n", sm.m_MessageText.text);
            Assert.Equal(0.6f, PlayerPrefs.GetFloat("VolumeBGM", 1f));
            // With notices switched off, ShowEventNotice shows nothing, and a second later the far
            // clip is still 100.
            sm.ShowEventNotice("Sale");
            Assert.False(sm.m_CanvasEventNotice.activeSelf);
            Host.RunSeconds(1f);
            Assert.Equal(100f, Camera.main.farClipPlane);

            // Opened again, each label shows its switch once, and the switch still flips it.
            Press("Setting");
            Assert.True(Host.Tap("SystemButton"));
            Assert.Equal("Boys:OFF", Host.FindAny("TextBoy").GetComponent<Text>().text);
            Assert.Equal("OFF", Host.FindAny("TextEnemy").GetComponent<Text>().text);
            // The second time the screen opens, the label reads OFF once and the button still
            // switches it back to ON.
            Assert.True(Host.Tap("BoyButton"));
            Assert.Equal("Boys:ON", Host.FindAny("TextBoy").GetComponent<Text>().text);
            Assert.True(sm.CharacterBoys.activeSelf);
        }

        // The night-fog switch in the system settings and the save's other writers.
        static void FogAndSave()
        {
            // The toggle starts on, and its change calls OnToggleNightFog, so one tap switches the
            // night fog off.
            GameObject fog = MainScene.Child("NightFogToggle", Host.FindAny("CanvasSystemSetting"));
            Toggle toggle = fog.AddComponent<Toggle>();
            toggle.isOn = true;
            ToggleSetting setting = fog.AddComponent<ToggleSetting>();
            toggle.onValueChanged.AddListener(on => setting.OnToggleNightFog());
            GameObject message = MainScene.Root("CanvasSystemMassage");
            MainScene.Child("Text", message).AddComponent<Text>();
            message.AddComponent<CanvasSystemMassageManager>();
            // The money and pickup managers get empty arrays, so the Save press has no objects to
            // go through.
            MainScene.Set(MainScene.Root("Moneys").AddComponent<MoneyActiveManager>(), "Moneys", new GameObject[0]);
            MainScene.Set(MainScene.Root("Pickups").AddComponent<PickupItemActiveManager>(), "Items", new GameObject[0]);
        }

        [Fact]
        public void NightFogSwitchedOffStaysOffAtNightAndIsSavedWithTheGame()
        {
            SystemManager sm = LoadMainScene(FogAndSave);
            sm.ShowSystemSetting();
            // One tap turns the toggle off, and SettingBack closes the screen without a Back tap.
            Assert.True(Host.Tap("NightFogToggle"));
            sm.SettingBack();
            // 72001 is one second past 20:00 (72000 = 20 × 3600), when the midnight fog starts; 34
            // frames let the clock act, and the fog stays off.
            sm.GameTime = 72001f;
            Host.Step(34);
            Assert.False(RenderSettings.fog);
            // The Save press writes the setting, and two frames let it finish before the reset.
            Press("Save");
            Host.Step(2);

            // The same data folder is loaded after the reset, so at 20:00 the fog stays off again.
            Host.Reset(DataFolder);
            sm = LoadMainScene(FogAndSave);
            sm.GameTime = 72001f;
            Host.Step(34);
            Assert.False(RenderSettings.fog);
        }

        [Fact]
        public void FarClipStepsAlongItsLadderAndAWarpFromTheMenuReturnsToPlay()
        {
            SystemManager sm = LoadMainScene(Screens);
            sm.ShowSystemSetting();
            // Only a distance on the ladder steps out; the top stays.
            Camera.main.farClipPlane = 120f;
            // 120 is not on the ladder, so FarAwayButton leaves it unchanged. From 140, three taps
            // end on 280, and that value shows in DisplayDistance and in the label.
            Assert.True(Host.Tap("FarAwayButton"));
            Assert.Equal(120f, Camera.main.farClipPlane);
            Camera.main.farClipPlane = 140f;
            for (int i = 0; i < 3; i++) Assert.True(Host.Tap("FarAwayButton"));
            Assert.Equal(280f, Camera.main.farClipPlane);
            Assert.Equal(280f, SystemManager.DisplayDistance);
            Assert.Equal("280m", SystemSettingManager.Instance.farCliptext.text);

            // Opened from a screen that has already paused, the game menu leaves the time alone.
            sm.SousaCanvasActive(false);
            // A time scale of 0.5 stands for a pause set by another screen. ShowGameSetting keeps
            // it, and the warp resets it to 1 and closes the menu.
            Time.timeScale = 0.5f;
            sm.ShowGameSetting();
            Assert.Equal(0.5f, Time.timeScale);
            Assert.True(Host.Tap("WarpHomeButton"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(sm.m_CanvasGameSetting.activeSelf);
            // The warp places the player on the home warp point.
            Assert.Equal(sm.WarpPointHome.position, MainScene.Player.transform.position);

            // Closing while the player is down offers the respawn ad.
            GameObject ad = MainScene.Root("CanvasPlayVideoAd");
            // The ad canvas is built here, after the scene load, and set active before the player
            // goes down.
            ad.AddComponent<Canvas>();
            ad.AddComponent<CanvasPlayVideoAd>();
            ad.SetActive(true);
            // Knocking the player out and then opening and closing the menu leaves the ad open and
            // the controller hidden.
            Down(MainScene.Player);
            sm.ShowGameSetting();
            sm.SettingBack();
            Assert.True(CanvasPlayVideoAd.Instance.gameObject.activeSelf);
            Assert.False(sm.m_CanvasUserController.activeSelf);
        }
    }
}
