// The scenes the game loads by name, as the host builds them (scenes are Unity assets and are not in
// the repository), kept to what their scripts need. Register() registers all five:
// - Title (TitleScene) and CharaMake (CharaMakeScene);
// - LoadGameLaunch: the CharaMakeManager with the CharaMake scene's preview models, and LoadGameLaunch;
// - Launch: LaunchLoad with its loading panel, slider, texts and the two language captions;
// - wsimulator: MainScene, with an extra build step.
using System;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Start
{
    public static class FlowScenes
    {
        public static void Register(Action mainExtra = null)
        {
            TitleScene.Register();
            CharaMakeScene.Register();
            Host.RegisterScene("LoadGameLaunch", BuildLoadGameLaunch);
            Host.RegisterScene("Launch", BuildLaunch);
            MainScene.Register(mainExtra);
        }

        static void BuildLoadGameLaunch()
        {
            GameObject make = new GameObject("CharaMakeManager");
            make.SetActive(false);
            CharaMakeScene.Manager(make);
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
            return MainScene.Button(name, handler, parent);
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
