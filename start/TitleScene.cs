// The Title scene as the host builds it (scenes are Unity assets and are not in the repository):
// TitleManager with the objects its fields name, the DestroyManager object (its ButtonSetting takes
// an ad's answer), the settings panel (its sliders set the SoundManager volumes as they are dragged),
// the title's buttons wired to their ButtonSetting handlers and the first start's joystick choice.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the Title scene's objects in code. Register hands Build to the host under the name
    /// Title, which is the name Program loads.
    /// </summary>
    public static class TitleScene
    {
        public static void Register()
        {
            Host.RegisterScene("Title", Build);
        }

        /// <summary>
        /// Holds the roots made by the current Build, so that its last step can activate them.
        /// Build clears the list first, so a second load of Title never touches objects from the
        /// first.
        /// </summary>
        static readonly List<GameObject> s_Roots = new List<GameObject>();

        public static void Build()
        {
            s_Roots.Clear();
            GameObject camera = Root("Main Camera");
            // Camera.main looks for a camera with the MainCamera tag.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject destroy = Root("DestroyManager");
            destroy.AddComponent<DestroyManager>();
            destroy.AddComponent<ButtonSetting>();

            GameObject canvas = Root("Canvas");
            canvas.AddComponent<Canvas>();
            Text verText = MainScene.Child("VerText", canvas).AddComponent<Text>();
            GameObject canvas1GB = MainScene.Child("Canvas1GB", canvas);
            // Start and Load both open the video-ad canvas and are told apart by the argument, 0
            // or 1. The Load button object is kept so it can be given to TitleManager.LoadButton.
            FlowScenes.Button(canvas, "StartButton", b => b.Button_ShowCanvasVideoAd(0));
            GameObject loadButton = FlowScenes.Button(canvas, "LoadButton", b => b.Button_ShowCanvasVideoAd(1));
            FlowScenes.Button(canvas, "CharaMakeButton", b => b.ButtonAvator());
            // SettingButton and the CloseButton below call the same handler, with true and false.
            FlowScenes.Button(canvas, "SettingButton", b => b.ButtonShowSystemSettingOnTitle(true));

            GameObject system = Root("CanvasSystem");
            system.AddComponent<Canvas>();
            Volume volume = system.AddComponent<Volume>();
            // Activator with nonPublic true can reach a parameterless constructor even when that
            // constructor is not public.
            volume.mixer = (UnityEngine.Audio.AudioMixer)Activator.CreateInstance(typeof(UnityEngine.Audio.AudioMixer), true);
            // One array, in BGM, SE, Voice order, goes both to MainScene.VolumeSliders and to
            // TitleManager.Sliders. Each slider calls its Volume method every time its value
            // changes.
            Slider[] sliders = { Slider(system, "BGMSlider", volume.ChangeBGMVolume), Slider(system, "SESlider", volume.ChangeSEVolume), Slider(system, "VoiceSlider", volume.ChangeVoiceVolume) };
            MainScene.VolumeSliders(sliders);
            GameObject language = FlowScenes.Button(system, "LanguageButton", b => b.ButtonChangeLanguage());
            MainScene.Child("Text", language).AddComponent<Text>();
            FlowScenes.Button(system, "CloseButton", b => b.ButtonShowSystemSettingOnTitle(false));
            // The managers the persistent SettingManager calls each frame sit on an always active object.
            GameObject settings = Root("SystemSetting");
            ResolutionManager resolution = settings.AddComponent<ResolutionManager>();
            // widths and names pair up by index: 800 with bLow, 1024 with bMiddle, 1280 with bHigh
            // and 1920 with bVhigh. Each button is named Resolution plus its width, for example
            // Resolution1024.
            int[] widths = { 800, 1024, 1280, 1920 };
            string[] names = { "bLow", "bMiddle", "bHigh", "bVhigh" };
            for (int i = 0; i < 4; i++)
            {
                // Copied on each pass because a lambda would otherwise capture the loop's single
                // i. That i is 4 by the time a button is tapped, and widths[4] would throw.
                int w = widths[i];
                MainScene.Set(resolution, names[i], FlowScenes.Button(system, "Resolution" + w, b => b.SetResolution(w)).GetComponent<Button>());
            }
            SystemSettingManager systemSetting = settings.AddComponent<SystemSettingManager>();
            // The toggles and the text sit on the hidden settings canvas, while
            // SystemSettingManager itself lives on SystemSetting, which is activated with the
            // other roots.
            systemSetting.ZZZToggle = MainScene.Child("ZZZToggle", system).AddComponent<Toggle>();
            systemSetting.MemorySave = MainScene.Child("MemorySaveToggle", system).AddComponent<Toggle>();
            systemSetting.farCliptext = MainScene.Child("FarClipText", system).AddComponent<Text>();

            GameObject videoAd = Root("CanvasPlayVideoAd");
            videoAd.AddComponent<CanvasPlayVideoAd>();
            FlowScenes.Button(videoAd, "PlayButton", b => b.Button_PlayAdsWindowOnStart());
            FlowScenes.Button(videoAd, "CloseAdButton", b => b.Button_ShowCanvasClose());
            GameObject joystick = Root("CanvasJoystick");
            joystick.AddComponent<CanvasJoystickManager>();
            FlowScenes.Button(joystick, "SlideButton", b => b.CanvasJoystickSlide());
            FlowScenes.Button(joystick, "JoystickButton", b => b.CanvasJoystickJoy());

            // TitleManager is made last, so it is last in s_Roots and is activated after every
            // object its fields name.
            TitleManager title = Root("TitleManager").AddComponent<TitleManager>();
            title.LoadButton = loadButton;
            title.CanvasSystem = system;
            title.Sliders = sliders;
            // Unlike the fields above, which are assigned directly, these two are set by name
            // through MainScene.Set.
            MainScene.Set(title, "VerText", verText);
            MainScene.Set(title, "Canvas1GB", canvas1GB);

            // The settings canvas stays inactive, and the loop skips it. Every other root is
            // activated in the order it was made.
            system.SetActive(false);
            foreach (GameObject root in s_Roots) if (root != system) root.SetActive(true);
        }

        // Roots are built inactive, so every Awake runs once the scene's fields are all set.
        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            s_Roots.Add(go);
            return go;
        }

        /// <summary>
        /// Adds a Slider on a new child of parent. onChanged receives the new value on each change.
        /// </summary>
        static Slider Slider(GameObject parent, string name, UnityAction<float> onChanged)
        {
            Slider slider = MainScene.Child(name, parent).AddComponent<Slider>();
            slider.onValueChanged.AddListener(onChanged);
            return slider;
        }
    }
}
