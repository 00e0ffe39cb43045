// The scenes between the title and the main scene, as the host would build them (scenes are Unity
// assets and are not in the repository), kept to what their scripts need. Owner: JT-A.
// - LoadGameLaunch: the CharaMakeManager (no preview models) and LoadGameLaunch;
// - Launch: LaunchLoad with its loading panel, slider, texts and the two language captions;
// - wsimulator: MainScene.Build (JT-B's fixture) with this test's extra objects.
// StartGame boots a fresh game (statics at their first values) and loads the Title scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Tests.Scenes
{
    public static class FlowScenes
    {
        // The names of the scenes loaded since StartGame, in order.
        public static readonly List<string> Loaded = new List<string>();

        public static void StartGame(Action mainExtra = null, Action charaMake = null)
        {
            typeof(MainScene).GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            typeof(MainScene).GetField("s_Extra", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, mainExtra);
            Start.TitleScene.Register();
            Host.RegisterScene("LoadGameLaunch", BuildLoadGameLaunch);
            Host.RegisterScene("Launch", BuildLaunch);
            Host.RegisterScene(MainScene.Name, MainScene.Build);
            if (charaMake != null) Host.RegisterScene("CharaMake", charaMake);
            Loaded.Clear();
            SceneManager.sceneLoaded += (scene, mode) => Loaded.Add(scene.name);
            Host.Boot(typeof(TitleManager).Assembly);
            Host.LoadScene("Title");
            Host.Step(3);
        }

        static void BuildLoadGameLaunch()
        {
            GameObject make = new GameObject("CharaMakeManager");
            make.SetActive(false);
            make.AddComponent<CharaMakeManager>();
            GameObject launch = new GameObject("LoadGameLaunch");
            launch.AddComponent<LoadGameLaunch>();
            make.SetActive(true);
        }

        static void BuildLaunch()
        {
            GameObject root = new GameObject("CanvasLaunch");
            root.SetActive(false);
            root.AddComponent<Canvas>();
            GameObject ui = MainScene.Child("LoadUI", root);
            ui.SetActive(false);
            LaunchLoad load = root.AddComponent<LaunchLoad>();
            MainScene.Set(load, "loadUI", ui);
            MainScene.Set(load, "slider", MainScene.Child("Slider", ui).AddComponent<Slider>());
            MainScene.Set(load, "NowLoadText", MainScene.Child("NowLoadText", ui).AddComponent<Text>());
            MainScene.Set(load, "VerText", MainScene.Child("VerText", ui).AddComponent<Text>());
            MainScene.Set(load, "LocalizeText", new[] { MainScene.Child("TextJapanese", ui), MainScene.Child("TextEnglish", ui) });
            root.SetActive(true);
        }

        // A button in the given parent whose onClick calls a ButtonSetting handler, as a scene wires it.
        public static GameObject Button(GameObject parent, string name, Action<ButtonSetting> handler)
        {
            GameObject go = MainScene.Child(name, parent);
            go.AddComponent<Image>();
            ButtonSetting setting = go.AddComponent<ButtonSetting>();
            go.AddComponent<Button>().onClick.AddListener(() => handler(setting));
            return go;
        }

        // A playable body: bones (root/Hips/Spine/Chest/Head, RightHand), a body mesh and the parts a
        // character switch hands over; missing ones are added to an existing character.
        static readonly Type[] BodyParts =
        {
            typeof(Animator), typeof(Rigidbody), typeof(CapsuleCollider), typeof(SphereCollider), typeof(AnimatorMonitor),
            typeof(RigidbodyCharacterController), typeof(CharacterHealth), typeof(CharacterRespawner), typeof(Inventory),
            typeof(InventoryHandler), typeof(ControllerHandler), typeof(ControlFreak2Input), typeof(CharacterIK),
            typeof(CharacterStatus), typeof(RagdollGenerater), typeof(ChatEvent), typeof(NavMeshAgent), typeof(NavMeshAgentBridge),
            typeof(CharacterAI_Time), typeof(CharacterAI), typeof(Sit), typeof(Swim), typeof(Dive), typeof(Fly), typeof(PickupItem),
            typeof(Ride), typeof(DriveEdyVehicle), typeof(GenericAction), typeof(SegwayRide), typeof(Sleep), typeof(Carry),
            typeof(Die), typeof(EnemyHitTrigger),
        };

        public static GameObject Body(GameObject go)
        {
            foreach (Type t in BodyParts)
                if (go.GetComponent(t) == null) go.AddComponent(t);
            Transform hips = go.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Hips) ?? MainScene.Child("Hips", MainScene.Child("root", go)).transform;
            GameObject spine = MainScene.Child("Spine", hips.gameObject);
            if (go.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head) == null)
            {
                GameObject chest = MainScene.Child("Chest", spine);
                MainScene.Child("Head", chest);
                MainScene.Child("RightHand", chest);
                GameObject body = MainScene.Child("Body", MainScene.Child("Mesh", go));
                body.AddComponent<SkinnedMeshRenderer>();
                body.AddComponent<IsRendered>();
            }
            return go;
        }
    }
}
