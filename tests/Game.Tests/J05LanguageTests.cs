/*
 * Tests language switching with a Localize prefab whose word, chat and event tables are filled
 * through MainScene.Set, so FindKey, FindChat and FindEvent have known answers. One test switches
 * from the title's settings and then restarts. The other switches in town, where a LocalizeUI
 * image is redrawn, then restarts and checks what the lookups give for blank, missing and empty
 * keys. Host.Reset with the same DataFolder between starts is what lets the saved choice be read
 * again.
 */
using Start;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J5: language: the settings' language button switches every lookup; the choice is saved on closing
    // the panel and restored by Localize's Awake on the next start.
    // Localize's word tables are serialized arrays the Localize prefab holds (no text resource is read),
    // so each test registers that prefab holding a few words.
    public class J05LanguageTests : GameTest
    {
        /// <summary>
        /// Builds one table row: a key with its English and Japanese text. The English may be
        /// blank, as in the Trophy row.
        /// </summary>
        static Localize.Word W(string key, string en, string ja)
        {
            return new Localize.Word { Key = key, English = en, Japanese = ja };
        }

        static void RegisterLocalizePrefab()
        {
            // The template must be registered as the Localize prefab before StartGame or
            // LoadMainScene builds the scenes.
            GameObject t = Host.MakeTemplate("Localize");
            Localize l = t.AddComponent<Localize>();
            // Keys are looked up exactly as given, so the first row's key is the Japanese word
            // itself.
            MainScene.Set(l, "word", new[] { W("セーブ中", "Saving", "セーブ中"), W("Trophy ", "", "トロフィー ") });
            MainScene.Set(l, "chat", new[] { W("hello", "Hello!", "こんにちは！") });
            MainScene.Set(l, "EventNotice", new[] { W("UFO", "A UFO appeared", "UFOが現れた") });
            Host.RegisterPrefab("Localize", t);
        }

        static void StartTitle()
        {
            RegisterLocalizePrefab();
            StartGame();
        }

        [Fact]
        public void LanguageButtonSwitchesLookupsAndTheChoiceIsRestoredOnTheNextStart()
        {
            // The save holds English, so the first start reads English and FindKey answers Saving.
            ES2.Save("English", "CurrentLanguage");
            StartTitle();
            Assert.Equal("Saving", Localize.Instance.FindKey("セーブ中"));
            Assert.True(Host.Tap("SettingButton"));
            Host.Step();
            // One tap switches English to Japanese. The button label names the new language, the
            // system canvas stays open, and every table answers in Japanese.
            Assert.True(Host.Tap("LanguageButton"));
            Host.Step();
            Assert.Equal("Language:Japanese", GameObject.Find("LanguageButton").GetComponentInChildren<Text>().text);
            Assert.True(TitleManager.Instance.CanvasSystem.activeSelf);
            Assert.Equal("セーブ中", Localize.Instance.FindKey("セーブ中"));
            Assert.Equal("こんにちは！", Localize.Instance.FindChat("hello"));
            Assert.Equal("UFOが現れた", Localize.Instance.FindEvent("UFO"));
            Assert.True(Host.Tap("CloseButton"));
            Host.Step();

            // The reset keeps the data folder, and the prefab has to be registered again after it.
            Host.Reset(DataFolder);
            StartTitle();
            Assert.Equal("Japanese", Localize.Instance.CurrentLanguage);
            Assert.Equal("こんにちは！", Localize.Instance.FindChat("hello"));
            Assert.True(Host.Tap("SettingButton"));
            Host.Step();
            // From Japanese the button switches back to English at once, without a Step.
            Assert.True(Host.Tap("LanguageButton"));
            Assert.Equal("Hello!", Localize.Instance.FindChat("hello"));
        }

        [Fact]
        public void InTheTownTheSwitchRedrawsLocalizedImagesAndLookupsFallBackToTheKey()
        {
            RegisterLocalizePrefab();
            // Both sprites are loaded once so that Assert.Same can tell which one the image shows.
            Sprite en = Resources.Load<Sprite>("UI/TitleEnglish"), ja = Resources.Load<Sprite>("UI/TitleJapanese");
            Image image = null;
            // The image, its LocalizeUI and the redraw manager are made inside the build so they
            // wake with the scene; image is captured for the checks below.
            SystemManager sm = LoadMainScene(() =>
            {
                image = MainScene.Child("TitleImage", Host.FindAny("CanvasSystemSetting")).AddComponent<Image>();
                LocalizeUI ui = image.gameObject.AddComponent<LocalizeUI>();
                MainScene.Set(ui, "English", en);
                MainScene.Set(ui, "Japanese", ja);
                // The redraw manager is given the LocalizeUI it has to update when the language
                // changes.
                MainScene.Root("CanvasUIRedraw").AddComponent<CanvasUIRedrawManager>().LocalizeUI = new[] { ui };
            });
            // French is an unknown language name. FindKey still answers with the English text, the
            // image shows the English sprite, and the first LanguageButton tap gives English
            // rather than Japanese.
            Localize.Instance.ChangeLanguage("French");
            Assert.Equal("Saving", Localize.Instance.FindKey("セーブ中"));
            sm.ShowSystemSetting();
            Host.Step();
            Assert.Same(en, image.sprite);

            Assert.True(Host.Tap("LanguageButton"));
            Assert.Equal("English", Localize.Instance.CurrentLanguage);
            // The second tap gives Japanese. The image is redrawn with the Japanese sprite, and
            // the settings canvas stays open.
            Assert.True(Host.Tap("LanguageButton"));
            Assert.Equal("Japanese", Localize.Instance.CurrentLanguage);
            Assert.Same(ja, image.sprite);
            Assert.True(sm.m_CanvasSystemSetting.activeSelf);
            // The choice made in town is back on the next start.
            Host.Reset(DataFolder);
            RegisterLocalizePrefab();
            LoadMainScene();
            Assert.Equal("Japanese", Localize.Instance.CurrentLanguage);
            // A blank translation, a missing key and an empty key all answer the key itself.
            Localize.Instance.ChangeLanguage("English");
            // The Trophy row's English is blank, so the key itself is returned with its trailing
            // space kept.
            Assert.Equal("Trophy ", Localize.Instance.FindKey("Trophy "));
            Assert.Equal("nothing", Localize.Instance.FindKey("nothing"));
            Assert.Equal("", Localize.Instance.FindShop(""));
        }
    }
}
