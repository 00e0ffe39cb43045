/*
 * Starts the game the way a normal launch does and checks the title screen: manager clones,
 * looping music, version text and the settings panel. It then sets volumes and language, saves a
 * value, restarts on the same data folder and checks that those settings come back. A second test
 * checks that a saved resolution quality is applied at start.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J1: boot and the title screen, started as the start starts them.
    public class TitleTests : GameTest
    {
        /// <summary>
        /// The music source is the first AudioSource on SoundManager that both loops and plays;
        /// First throws if none does.
        /// </summary>
        static AudioSource Bgm()
        {
            return SoundManager.Instance.GetComponents<AudioSource>().First(s => s.loop && s.isPlaying);
        }

        [Fact]
        public void TitleComesUpAndSettingsPanelSavesVolumesForTheNextStart()
        {
            StartGame();
            foreach (string manager in new[] { "AdfurikunMovieRewardUtility", "AdsManager", "AdmobManager", "SoundManager", "CharaMakeTPCManager", "Localize", "LoadGameManager", "SettingManager" })
                Assert.NotNull(GameObject.Find(manager + "(Clone)"));
            Assert.Equal("audiostock_95964s", Bgm().clip.name);
            Assert.Equal("Ver " + Application.version, GameObject.Find("VerText").GetComponent<Text>().text);
            // The load button stays hidden until a "Saved" value exists and the game restarts, as
            // the last assert checks.
            Assert.False(TitleManager.Instance.LoadButton.activeSelf);

            Assert.True(Host.Tap("SettingButton"));
            Host.Step();
            Assert.True(TitleManager.Instance.CanvasSystem.activeSelf);
            Assert.Equal(1f, TitleManager.Instance.Sliders[0].value);
            TitleManager.Instance.Sliders[0].value = 0.25f;
            TitleManager.Instance.Sliders[2].value = 0.5f;
            Localize.Instance.CurrentLanguage = "Japanese";
            Assert.True(Host.Tap("CloseButton"));
            Host.Step();
            Assert.False(TitleManager.Instance.CanvasSystem.activeSelf);

            ES2.Save(new[] { true, false }, "Saved");
            // After this restart the language, the 0.25 music volume and the slider values set
            // before closing are expected back.
            Host.Reset(DataFolder);
            StartGame();
            Assert.Equal("Japanese", Localize.Instance.CurrentLanguage);
            Assert.Equal(0.25f, Bgm().volume);
            Assert.True(Host.Tap("SettingButton"));
            Host.Step();
            // The middle slider was never touched and keeps 1; the other two return as set.
            Assert.Equal(new[] { 0.25f, 1f, 0.5f }, TitleManager.Instance.Sliders.Select(s => s.value));
            Assert.True(TitleManager.Instance.LoadButton.activeSelf);
        }

        [Fact]
        public void SavedResolutionQualityIsApplied()
        {
            ES2.Save(SettingManager.ResolutionQualityType.Low, "mResolutionQuality");
            StartGame();
            Assert.Equal(SettingManager.ResolutionQualityType.Low, SettingManager.Instance.mResolutionQuality);
            // Low quality gives a screen width of 800 here, and SettingManager ends disabled.
            Assert.Equal(800, Screen.width);
            Assert.False(SettingManager.Instance.enabled);
        }
    }
}
