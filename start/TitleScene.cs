// The Title scene as the host builds it (scenes are Unity assets and are not in the repository):
// TitleManager with the objects its fields name, the DestroyManager object, the settings panel and
// the title's buttons wired to their ButtonSetting handlers.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class TitleScene
    {
        public static void Register()
        {
            Host.RegisterScene("Title", Build);
        }

        static readonly List<GameObject> s_Roots = new List<GameObject>();

        public static void Build()
        {
            s_Roots.Clear();
            GameObject camera = Root("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            Root("DestroyManager").AddComponent<DestroyManager>();

            GameObject canvas = Root("Canvas");
            canvas.AddComponent<Canvas>();
            Text verText = Child("VerText", canvas).AddComponent<Text>();
            GameObject canvas1GB = Child("Canvas1GB", canvas);
            Button(canvas, "StartButton", b => b.Button_ShowCanvasVideoAd(0));
            GameObject loadButton = Button(canvas, "LoadButton", b => b.Button_ShowCanvasVideoAd(1));
            Button(canvas, "CharaMakeButton", b => b.ButtonAvator());
            Button(canvas, "SettingButton", b => b.ButtonShowSystemSettingOnTitle(true));

            GameObject system = Root("CanvasSystem");
            system.AddComponent<Canvas>();
            Volume volume = system.AddComponent<Volume>();
            volume.mixer = (UnityEngine.Audio.AudioMixer)Activator.CreateInstance(typeof(UnityEngine.Audio.AudioMixer), true);
            Slider[] sliders = { Slider(system, "BGMSlider", volume.ChangeBGMVolume), Slider(system, "SESlider", volume.ChangeSEVolume), Slider(system, "VoiceSlider", volume.ChangeVoiceVolume) };
            GameObject language = Button(system, "LanguageButton", b => b.ButtonChangeLanguage());
            Child("Text", language).AddComponent<Text>();
            Button(system, "CloseButton", b => b.ButtonShowSystemSettingOnTitle(false));
            // The managers the persistent SettingManager calls each frame sit on an always active object.
            GameObject settings = Root("SystemSetting");
            ResolutionManager resolution = settings.AddComponent<ResolutionManager>();
            int[] widths = { 800, 1024, 1280, 1920 };
            string[] names = { "bLow", "bMiddle", "bHigh", "bVhigh" };
            for (int i = 0; i < 4; i++)
            {
                int w = widths[i];
                Set(resolution, names[i], Button(system, "Resolution" + w, b => b.SetResolution(w)).GetComponent<Button>());
            }
            SystemSettingManager systemSetting = settings.AddComponent<SystemSettingManager>();
            systemSetting.ZZZToggle = Child("ZZZToggle", system).AddComponent<Toggle>();
            systemSetting.MemorySave = Child("MemorySaveToggle", system).AddComponent<Toggle>();
            systemSetting.farCliptext = Child("FarClipText", system).AddComponent<Text>();

            GameObject videoAd = Root("CanvasPlayVideoAd");
            videoAd.AddComponent<CanvasPlayVideoAd>();
            Button(videoAd, "PlayButton", b => b.Button_PlayAdsWindowOnStart());
            Button(videoAd, "CloseAdButton", b => b.Button_ShowCanvasClose());
            Root("CanvasJoystick").AddComponent<CanvasJoystickManager>();

            TitleManager title = Root("TitleManager").AddComponent<TitleManager>();
            title.LoadButton = loadButton;
            title.CanvasSystem = system;
            title.Sliders = sliders;
            Set(title, "VerText", verText);
            Set(title, "Canvas1GB", canvas1GB);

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

        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A button and the ButtonSetting on it whose handler its onClick calls, as the scene wires it.
        static GameObject Button(GameObject parent, string name, Action<ButtonSetting> handler)
        {
            GameObject go = Child(name, parent);
            go.AddComponent<Image>();
            ButtonSetting setting = go.AddComponent<ButtonSetting>();
            go.AddComponent<Button>().onClick.AddListener(() => handler(setting));
            return go;
        }

        static Slider Slider(GameObject parent, string name, UnityAction<float> onChanged)
        {
            Slider slider = Child(name, parent).AddComponent<Slider>();
            slider.onValueChanged.AddListener(onChanged);
            return slider;
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
