using System;
using System.Collections.Generic;
using Game.Tests.Scenes;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J3: character make: picks, colours, gender and name; ad-locked items show their mark and stay
    // locked without a reward; the made character is built and becomes the player in town.
    public class J03CharaMakeTests : GameTest
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();

        // The CharaMake scene: preview models (boy 0, girl 1: a face, three hairs (hair 2 ad-locked),
        // three clothes (cloth 1 ad-locked, cloth 2 a mask)), the unlock canvas, the colour window, the
        // panels with their item buttons and ad marks, the name field and the menu buttons.
        static void BuildCharaMake()
        {
            Root("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Root("DestroyManager").AddComponent<DestroyManager>();
            GameObject makeObj = Root("CharaMakeManager");
            CharaMakeManager make = makeObj.AddComponent<CharaMakeManager>();
            make.Charas = new[] { Preview(makeObj, "Boy"), Preview(makeObj, "Girl") };
            make.CanvasPlayMovieUnlock = Root("CanvasPlayMovieUnlock");
            MainScene.Set(make.CanvasPlayMovieUnlock.AddComponent<CanvasAdsUnlockManager>(), "UnActiveOnStart", true);
            FlowScenes.Button(make.CanvasPlayMovieUnlock, "UnlockButton", b => b.ButtonUnlock());
            make.ColorWindow = Root("ColorWindow");
            FlowScenes.Button(make.ColorWindow, "Color2", b => b.ButtonChangeColor(2));

            GameObject canvas = Root("CanvasCharaMake");
            CharaMakeCanvasManager cm = canvas.AddComponent<CharaMakeCanvasManager>();
            cm.scroll_ClothBoy = Panel(canvas, "BoyCloth", (b, i) => b.ButtonShowUnlockCloth(i));
            cm.scroll_ClothGirl = Panel(canvas, "GirlCloth", (b, i) => b.ButtonShowUnlockCloth(i));
            cm.scroll_HairBoy = Panel(canvas, "BoyHair", (b, i) => b.ButtonShowUnlockHair(i));
            cm.scroll_HairGirl = Panel(canvas, "GirlHair", (b, i) => b.ButtonShowUnlockHair(i));
            cm.scroll_Glass = MainScene.Child("Glasses", canvas);
            cm.scroll_Acce = MainScene.Child("Acce", canvas);
            cm.scroll_Eye = MainScene.Child("Eye", canvas);
            cm.CameraPosBoy = MainScene.Child("CameraPosBoy", canvas).transform;
            cm.CameraPosBoy.position = new Vector3(0f, 1f, 3f);
            cm.CameraPosGirl = MainScene.Child("CameraPosGirl", canvas).transform;
            FlowScenes.Button(canvas, "HairTab", b => b.ButtonChangeHair());
            FlowScenes.Button(canvas, "ClothTab", b => b.ButtonChangeCloth());
            FlowScenes.Button(canvas, "GenderButton", b => b.ButtonChangeGender());
            FlowScenes.Button(canvas, "StartGameButton", b => b.ButtonStartFromCharaMake());
            FlowScenes.Button(canvas, "TitleButton", b => b.ButtonTitleOnCharaMake());
            GameObject name = MainScene.Child("NameInput", canvas);
            InputManager input = name.AddComponent<InputManager>();
            name.AddComponent<InputField>().onValueChanged.AddListener(s => input.InputName());
            foreach (GameObject root in s_Roots) root.SetActive(true);
            s_Roots.Clear();
        }

        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            s_Roots.Add(go);
            return go;
        }

        static GameObject[] Parts(GameObject parent, string name, int count)
        {
            GameObject[] parts = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = MainScene.Child(name + i, parent);
                parts[i].AddComponent<MeshRenderer>().material = new Material((Shader)null);
            }
            return parts;
        }

        static CharaMakeManager.MakeChara Preview(GameObject parent, string name)
        {
            GameObject root = MainScene.Child(name, parent);
            var c = new CharaMakeManager.MakeChara { Root = root, Faces = Parts(root, "face", 1), Hairs = Parts(root, "hair", 3), Cloths = Parts(root, "cloth", 3) };
            c.Cloths[2].AddComponent<MaterialChangeColorInfo>().Mask = MainScene.Child("Mask", c.Cloths[2]);
            GameObject tpc = FlowScenes.Body(Host.MakeTemplate(name + "_TPC"));
            tpc.GetComponent<CharacterStatus>().ID = name == "Boy" ? 48 : 8;
            c.TPC = new[] { tpc, tpc, tpc };
            c.LockCloth = new[] { false, true, false };
            c.LockHair = new[] { false, false, true };
            return c;
        }

        // A scroll panel with three item buttons, each carrying its ad mark.
        static GameObject Panel(GameObject parent, string name, Action<ButtonSetting, int> handler)
        {
            GameObject panel = MainScene.Child(name, parent);
            for (int i = 0; i < 3; i++)
            {
                int n = i;
                GameObject b = FlowScenes.Button(panel, name + i, s => handler(s, n));
                MainScene.Set(b.AddComponent<ButtonAdsPlay>(), "PlayMark", MainScene.Child("PlayMark", b));
            }
            return panel;
        }

        // The town's placeholders of the two made characters hold CharaMakeDummy and the jetpack.
        static void MainExtra()
        {
            SystemManager sm = Host.FindAny("SystemManager").GetComponent<SystemManager>();
            for (int i = 0; i < 2; i++)
            {
                GameObject d = FlowScenes.Body(sm.ChangeCharacter[i]);
                GameObject jet = MainScene.Child("JetPack", d.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine).gameObject);
                MainScene.Child("JetPackFire", jet).AddComponent<JetPackFireN.JetPackFire>();
                MainScene.Child("JetPack", jet).AddComponent<JetPackOpenClose>();
                MainScene.Set(d.AddComponent<CharaMakeDummy>(), "CharaNum", i);
            }
            MainScene.Root("Scheduler").AddComponent<Scheduler>();
            MainScene.Root("MaterialManager").AddComponent<MaterialManager>();
        }

        [Fact]
        public void MadeCharacterIsBuiltFromThePicksAndBecomesThePlayerInTown()
        {
            FlowScenes.StartGame(MainExtra, BuildCharaMake);
            Assert.True(Host.Tap("CharaMakeButton"));
            Host.RunSeconds(1);
            Assert.Equal("CharaMake", SceneManager.GetActiveScene().name);
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Host.Tap("GirlHair1"));
            Assert.True(Host.Tap("Color2"));
            Host.FindAny("NameInput").GetComponent<InputField>().text = "Sakura";
            Assert.True(Host.Tap("StartGameButton"));
            Host.RunSeconds(4);

            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);
            Assert.Equal("Sakura", ES2.Load<string>("CharaMakeName1"));
            GameObject girl = CharaMakeTPCManager.Instance.Characters[1];
            Assert.Equal("Girl_TPC", girl.name);
            Assert.Equal("Sakura", girl.GetComponent<CharacterStatus>().Name);
            Transform head = girl.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
            Assert.Equal(Color.red, head.Find("hair(Clone)").GetComponent<Renderer>().material.color);
            Assert.NotNull(head.Find("face(Clone)"));
            Assert.Same(girl, SystemManager.Instance.m_Character);
            Assert.Equal("Player", girl.tag);
            Assert.Same(CharaMakeTPCManager.Instance.Characters[0], SystemManager.Instance.ChangeCharacter[0]);
            Assert.True(SaveGameManager.Instance.LoadFlag);
            Host.RunSeconds(2);
            Assert.Null(Host.FindAny("Aoi"));
            Assert.True(CharaMakeManager.Instance == null);
        }

        static void StartCharaMake()
        {
            Host.RegisterScene("CharaMake", BuildCharaMake);
            Host.Boot(typeof(CharaMakeManager).Assembly);
            Host.LoadScene("CharaMake");
            Host.Step(2);
        }

        static bool Mark(string button)
        {
            return Host.FindAny(button).transform.Find("PlayMark").gameObject.activeSelf;
        }

        [Fact]
        public void AdLockedItemsKeepTheirMarkAndStayLockedUntilTheDebugRewardUnlocksThem()
        {
            StartCharaMake();
            CharaMakeManager make = CharaMakeManager.Instance;
            GameObject unlock = make.CanvasPlayMovieUnlock;
            Assert.True(GameObject.Find("GirlCloth"));
            Assert.False(GameObject.Find("BoyCloth"));
            Assert.True(Mark("GirlCloth1"));
            Assert.False(Mark("GirlCloth0"));

            Assert.True(Host.Tap("GirlCloth1"));
            Assert.True(unlock.activeSelf);
            Assert.Equal(CanvasAdsUnlockManager.Type.Cloth, unlock.GetComponent<CanvasAdsUnlockManager>().Unlocktype);
            Assert.True(Host.Tap("UnlockButton"));
            Host.Step(30);
            Assert.Equal(0, make.ClothNum[1]);
            Assert.True(make.GetisLockCloth(1));
            Assert.True(unlock.activeSelf);

            DestroyManager.Instance.isDebug = true;
            Assert.True(Host.Tap("UnlockButton"));
            Assert.False(unlock.activeSelf);
            Assert.Equal(1, make.ClothNum[1]);
            Assert.True(make.Charas[1].Cloths[1].activeSelf);
            Assert.True(Host.Tap("ClothTab"));
            Assert.False(Mark("GirlCloth1"));

            // A mask cloth keeps the hair; a locked hair opens the unlock canvas instead.
            Assert.True(Host.Tap("GirlCloth2"));
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Mark("GirlHair2"));
            Assert.True(Host.Tap("GirlHair1"));
            Assert.Equal(0, make.HairNum[1]);
            Assert.True(Host.Tap("ClothTab"));
            Assert.True(Host.Tap("GirlCloth0"));
            Assert.True(Host.Tap("HairTab"));
            Assert.True(Host.Tap("GirlHair2"));
            Assert.Equal(0, make.HairNum[1]);
            Assert.True(unlock.activeSelf);

            // The boy has his own locks; back to the title the looks are saved, and the unlock is kept.
            Assert.True(Host.Tap("GenderButton"));
            Assert.True(make.Charas[0].Root.activeSelf);
            Assert.False(make.Charas[1].Root.activeSelf);
            Assert.Equal(new Vector3(0f, 1f, 3f), Camera.main.transform.position);
            Assert.True(Host.Tap("ClothTab"));
            Assert.True(Mark("BoyCloth1"));
            Assert.True(Host.Tap("BoyCloth2"));
            Start.TitleScene.Register();
            Assert.True(Host.Tap("TitleButton"));
            Host.RunSeconds(1.5f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.True(CharaMakeManager.Instance == null);

            Host.Reset(DataFolder);
            StartCharaMake();
            Assert.False(Mark("GirlCloth1"));
            Assert.Equal(2, CharaMakeManager.Instance.ClothNum[0]);
        }
    }
}
