// The CharaMake scene as the host builds it (scenes are Unity assets and are not in the repository):
// preview models (boy 0, girl 1: a face, three hairs (hair 2 ad-locked), three clothes (cloth 1
// ad-locked, cloth 2 a mask)), the unlock canvas, the colour window, the panels with their item
// buttons and ad marks, the name field and the menu buttons.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the CharaMake scene's objects and components in code when the host loads that scene
    /// by name.
    /// </summary>
    public static class CharaMakeScene
    {
        /// <summary>
        /// Holds the objects made by Root during one Build. They stay inactive until the end of
        /// Build, then are activated, and the list is cleared so the next Build starts empty.
        /// </summary>
        static readonly List<GameObject> s_Roots = new List<GameObject>();

        public static void Register()
        {
            Host.RegisterScene("CharaMake", Build);
        }

        public static void Build()
        {
            // Every root starts inactive, so components added here don't run Awake until all their
            // fields are set.
            Root("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Root("DestroyManager").AddComponent<DestroyManager>();
            CharaMakeManager make = Manager(Root("CharaMakeManager"));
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
            // Each text change in the name field calls InputManager.InputName.
            name.AddComponent<InputField>().onValueChanged.AddListener(s => input.InputName());
            // Activating only after the wiring lets each component's Awake and OnEnable see the
            // references assigned above.
            foreach (GameObject root in s_Roots) root.SetActive(true);
            s_Roots.Clear();
        }

        // The CharaMakeManager with the two preview models (built inactive; it wakes with its object).
        public static CharaMakeManager Manager(GameObject makeObj)
        {
            // Both previews are children of makeObj; Charas index 0 is the boy and index 1 the
            // girl.
            CharaMakeManager make = makeObj.AddComponent<CharaMakeManager>();
            make.Charas = new[] { Preview(makeObj, "Boy"), Preview(makeObj, "Girl") };
            return make;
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
                // Each part gets a renderer with a new Material built from a null shader. With
                // name "hair" and count 3, the children are hair0, hair1 and hair2.
                parts[i].AddComponent<MeshRenderer>().material = new Material((Shader)null);
            }
            return parts;
        }

        static CharaMakeManager.MakeChara Preview(GameObject parent, string name)
        {
            GameObject root = MainScene.Child(name, parent);
            var c = new CharaMakeManager.MakeChara { Root = root, Faces = Parts(root, "face", 1), Hairs = Parts(root, "hair", 3), Cloths = Parts(root, "cloth", 3) };
            // Only cloth index 2 carries a MaterialChangeColorInfo, with its Mask child.
            c.Cloths[2].AddComponent<MaterialChangeColorInfo>().Mask = MainScene.Child("Mask", c.Cloths[2]);
            GameObject tpc = FlowScenes.Body(Host.MakeTemplate(name + "_TPC"));
            // The template's CharacterStatus ID is 48 for the "Boy" preview and 8 for any other
            // name.
            tpc.GetComponent<CharacterStatus>().ID = name == "Boy" ? 48 : 8;
            // All three TPC entries refer to the same object.
            c.TPC = new[] { tpc, tpc, tpc };
            // These flags are index-matched to Cloths and Hairs: cloth 1 and hair 2 are locked,
            // and the rest are free.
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
                // Copying i gives each button its own index. A for loop shares one variable across
                // iterations, so capturing i directly would hand every handler 3.
                int n = i;
                GameObject b = FlowScenes.Button(panel, name + i, s => handler(s, n));
                // Each button also gets a ButtonAdsPlay whose PlayMark member is set to a child
                // named PlayMark.
                MainScene.Set(b.AddComponent<ButtonAdsPlay>(), "PlayMark", MainScene.Child("PlayMark", b));
            }
            return panel;
        }
    }
}
