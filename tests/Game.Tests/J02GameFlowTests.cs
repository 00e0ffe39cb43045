/*
 * Drives the title-to-town flow from start to finish. Each test resets the game's statics and then
 * either boots the Title scene or runs Program.Main. It taps buttons by name, advances frames or
 * seconds of game time, and checks the loaded scenes, the singletons' flags and the ES2 save.
 * StartGame receives MainExtra, so the town gains a back-to-title menu, its dialog and input on
 * the other character while the scene is built; the tests need these to leave the town again. Data
 * saved with ES2 before StartGame is seen by the title as an earlier save, and the load test
 * relies on that.
 */
using System;
using System.IO;
using Start;
using Opsive.ThirdPersonController.Input;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J2: new game and load game: title -> (ad window) -> LoadGameLaunch -> Launch -> main scene -> title.
    public class J02GameFlowTests : GameTest
    {
        // The main scene's back-to-title dialog and the menu button that opens it; both playable
        // characters hold player input, as the title return switches it off on both.
        static void MainExtra()
        {
            // This runs while the main scene is being built. ChangeCharacter[0] is taken as the
            // other playable character, and a ControlFreak2Input is added only when no PlayerInput
            // is found on it.
            GameObject other = Host.FindAny("SystemManager").GetComponent<SystemManager>().ChangeCharacter[0];
            if (other.GetComponent<PlayerInput>() == null) other.AddComponent<ControlFreak2Input>();
            GameObject menu = MainScene.Root("CanvasMenu");
            menu.AddComponent<Canvas>();
            // The name given to each button here is the name the test taps later.
            FlowScenes.Button(menu, "BackToTitleButton", b => b.ButtonBackToTitleOnSystenSetting());
            GameObject dialog = MainScene.Root("CanvasBackToTitle");
            dialog.AddComponent<Canvas>();
            // Pressing the dialog's YesButton calls ButtonTitle, which brings the test back to the
            // Title scene after RunSeconds(2).
            dialog.AddComponent<CanvasBackToTitle>();
            FlowScenes.Button(dialog, "YesButton", b => b.ButtonTitle());
        }

        [Fact]
        public void NewGameRunsFromTitleThroughLaunchToTheTownAndBackToTitle()
        {
            // StartGame loads Title and steps three frames, so the title's buttons exist before
            // the first tap.
            StartGame(MainExtra);
            // Each tap is asserted true, because Host.Tap reports whether it found a button with
            // that name.
            Assert.True(Host.Tap("StartButton"));
            Host.Step();
            // After Start and one frame, both the ad window and the joystick choice are open.
            // Picking the joystick closes only the joystick choice and sets JoystickON.
            Assert.True(CanvasPlayVideoAd.Instance.gameObject.activeSelf);
            Assert.True(CanvasJoystickManager.Instance.gameObject.activeSelf);
            Assert.True(Host.Tap("JoystickButton"));
            Assert.True(SettingManager.Instance.JoystickON);
            Assert.False(CanvasJoystickManager.Instance.gameObject.activeSelf);
            // PlayButton starts the load. Four seconds of game time cover LoadGameLaunch and
            // Launch before the town becomes active.
            Assert.True(Host.Tap("PlayButton"));
            Host.RunSeconds(4);

            // Loaded holds every scene name in load order since StartGame, so this checks that no
            // scene was skipped or loaded twice.
            Assert.Equal(new[] { "Title", "LoadGameLaunch", "Launch", MainScene.Name }, Loaded);
            // A new game marks Started both on SettingManager and in the ES2 save. It leaves
            // LoadFlag unset and starts with character 0.
            Assert.True(SettingManager.Instance.Started && ES2.Load<bool>("Started"));
            Assert.True(SettingManager.Instance.JoystickSetFlag);
            Assert.False(SaveGameManager.Instance.LoadFlag);
            Assert.Equal(0, CharaMakeManager.Instance.CharaNum);
            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);

            // The menu tap opens the dialog, and one frame is stepped before YesButton is tapped.
            Assert.True(Host.Tap("BackToTitleButton"));
            Host.Step();
            Assert.True(Host.Tap("YesButton"));
            Host.RunSeconds(2);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            // This uses == rather than Assert.Null, so a destroyed UnityEngine.Object counts as
            // null. Time scale is back at 1 on the title.
            Assert.True(SystemManager.Instance == null);
            Assert.Equal(1f, Time.timeScale);
        }

        // The start as a player runs it: the taps and presses of standard input, the game's output.
        [Fact]
        public void TheStartTakesANewGameIntoTheTownWhereTheSavePressSaves()
        {
            // Program.Main does its own boot, so only the statics are reset here. PrintUi makes
            // Host write the [scene], [text] and [tap] lines that are checked below.
            ResetStatics();
            Host.PrintUi = true;
            // Console output is swapped so Main's output can be captured, and the previous writer
            // is put back afterwards.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // Each line names a button. StartButton and PlayButton start a new game, Save is
            // pressed in town, and NoSuchButton checks the message for an unknown name; Main
            // returns once the input runs out.
            Console.SetIn(new StringReader("StartButton\nPlayButton\nSave\nNoSuchButton\n"));
            // DataFolder is the only argument, and the Saved flag the Save press writes is read
            // back from it below.
            Start.Program.Main(new[] { DataFolder });
            Console.SetOut(console);
            Assert.Contains("[scene] " + MainScene.Name + " loaded", output.ToString());
            Assert.Contains("[text] Text: セーブ完了", output.ToString());
            Assert.Contains("[tap] nothing to tap or press named NoSuchButton", output.ToString());
            // Saved is one flag per slot, and the Save press sets slot 0.
            Assert.True(ES2.LoadArray<bool>("Saved")[0]);
        }

        [Fact]
        public void LaunchShowsTheCaptionOfTheLanguageAndLoadingTheSavedSlotRestoresIt()
        {
            // An earlier save is written before the start: Japanese as the language, slot 0 marked
            // as saved, and day 5 stored for that slot.
            ES2.Save("Japanese", "CurrentLanguage");
            ES2.Save(new[] { true, false }, "Saved");
            ES2.Save(5, "day_Slot0");
            StartGame(MainExtra);
            Assert.True(TitleManager.Instance.LoadButton.activeSelf);
            Assert.True(Host.Tap("LoadButton"));
            Host.Step();
            // Unlike a new game, loading does not show the joystick choice.
            Assert.False(CanvasJoystickManager.Instance.gameObject.activeSelf);
            Assert.True(Host.Tap("PlayButton"));
            // Steps one frame at a time, at most 100 frames, until Launch is active, so its texts
            // can be read before the game moves on to the town.
            for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != "Launch"; i++) Host.Step();
            Assert.True(GameObject.Find("TextJapanese").activeSelf);
            // GameObject.Find returns only active objects, so the English caption is either
            // inactive or missing.
            Assert.Null(GameObject.Find("TextEnglish"));
            Assert.Equal("Ver " + Application.version, GameObject.Find("VerText").GetComponent<Text>().text);
            Host.RunSeconds(3);

            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);
            // Loading uses slot 0, sets LoadFlag and restores day 5. It does not set Started,
            // which the new-game test shows a new game does set.
            Assert.Equal(0, LoadGameManager.Instance.LoadSlot);
            Assert.True(SaveGameManager.Instance.LoadFlag);
            Assert.Equal(5, SystemManager.Instance.day);
            Assert.False(SettingManager.Instance.Started);
        }
    }
}
