// The main scene ("wsimulator") as the host would build it, kept to what the code needs (scenes are
// Unity assets and are not in the repository). Register() registers it, with an extra build step;
// the scene is built when the game loads it. It builds:
// - SystemManager with every object its Awake/Start/Update touch: the touch-control buttons (CF2_*
//   and NextTimeButton), the HUD and settings canvases (the game menu's character, system and back
//   buttons, the system settings' volume sliders, language and back buttons), the lights, the area
//   meshes it shows and hides, speech bubbles;
// - the managers its Update reaches: SaveGameManager, StudentManager (no students), CarManager,
//   MobPeopleManager, PoliceManager, TrophyManager (every trophy, none cleared), the timed-event
//   managers (their events stay away: the player stands outside their areas and the enemy group is
//   off), SusiyaManager, DeskObjManager, YakuzaEventManager (disabled: its hideout gang is not built),
//   CanvasInfoManager, SystemSettingManager and CanvasGameSettingManager;
// - the main camera (Opsive CameraController) and the behind camera; the DestroyManager object with
//   the ButtonSetting that takes an ad's answer;
// - the five playable characters of ChangeCharacter: 0 the boy "Boku" (ID 48), 1 the girl "Aoi" (ID 8,
//   the player, m_CharaNum 1), 2 "Child" (ID 97, age 8), 3 "Tomo" (ID 98), 4 "nekoS" (ID 99), each
//   with CharacterStatus, the Opsive controller and abilities, CharacterHealth, Inventory and
//   ItemHandler, Animator, ControlFreak2Input (on for the player), CharacterAI (off) with its middle
//   and big range triggers, ChatEvent, BoneScriptAnimation (off), bones and a body mesh with IsRendered.
// The player stands at PlayerStart, in the school grounds (SchoolOut). AddCharacter adds an NPC (its
// CharacterAI off), Button a button wired to a ButtonSetting handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.UI;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Start
{
    public static class MainScene
    {
        public const string Name = "wsimulator";
        public static readonly Vector3 PlayerStart = new Vector3(100f, 0f, 50f);

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static Action s_Extra;
        static Text s_StudentNumText;

        public static SystemManager System { get { return SystemManager.Instance; } }
        public static GameObject Player { get { return SystemManager.Instance.m_Character; } }

        // extra runs inside the build, before the roots are activated: objects made there with Root()
        // wake with the scene.
        public static void Register(Action extra = null)
        {
            s_Extra = extra;
            Host.RegisterScene(Name, Build);
        }

        public static void Build()
        {
            s_Roots.Clear();
            GameObject cameraObj = Root("Main Camera");
            cameraObj.tag = "MainCamera";
            Camera camera = cameraObj.AddComponent<Camera>();
            camera.farClipPlane = 140f;
            cameraObj.AddComponent<AudioListener>();
            cameraObj.AddComponent<CameraController>();
            cameraObj.AddComponent<CameraHandler>();
            GameObject behind = Root("CameraBehind");
            behind.tag = "SubCamera";
            behind.AddComponent<Camera>();
            behind.AddComponent<CameraRotate>();
            s_Roots.Remove(behind);
            Light light = Root("Directional Light").AddComponent<Light>();
            var eventSystem = Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject destroy = Root("DestroyManager");
            destroy.AddComponent<DestroyManager>();
            destroy.AddComponent<ButtonSetting>();
            GameObject enemyUi = Root("CanvasEnemyUI");
            Canvas enemyCanvas = enemyUi.AddComponent<Canvas>();

            SystemManager sm = Root("SystemManager").AddComponent<SystemManager>();
            sm.m_Camera = camera;
            sm.m_CameraBehind = behind;
            sm.m_light = light;
            Set(sm, "mEventSystem", eventSystem);
            sm.skyboxMaterial_Morning = new Material((Shader)null) { name = "Skybox_Morning" };
            sm.ChatFukidasiBase = ChatBubbleTemplate(enemyCanvas);
            sm.BlobShadow = Root("BlobShadow");
            sm.PlayerTriggerDummy = Root("PlayerTriggerDummy");
            sm.PlayerTriggerDummy.AddComponent<SphereCollider>().isTrigger = true;
            Set(sm, "NavMeshObstacleAfterSchool", new[] { Root("NavMeshObstacleAfterSchool1"), Root("NavMeshObstacleAfterSchool2") });
            sm.YuenchiKanranLight = Root("YuenchiKanranLight");
            sm.Lights_Night = new[] { Root("NightLight1"), Root("NightLight2") };
            sm.Lights_Midnight = new[] { Root("MidnightLight1"), Root("MidnightLight2") };
            foreach (GameObject l in sm.Lights_Night.Concat(sm.Lights_Midnight).Append(sm.YuenchiKanranLight)) l.AddComponent<Light>();
            BuildControls(sm);
            BuildCanvases(sm);
            BuildAreas(sm);
            BuildManagers(sm);

            GameObject[] chara =
            {
                Character("Boku", 48, 0, new Vector3(60f, 0f, 40f), true),
                Character("Aoi", 8, 1, PlayerStart, true),
                Character("Child", 97, 0, new Vector3(70f, 0f, 40f), true),
                Character("Tomo", 98, 0, new Vector3(80f, 0f, 40f), true),
                Character("nekoS", 99, 0, new Vector3(90f, 0f, 40f), true),
            };
            chara[2].GetComponent<CharacterStatus>().Age = 8;
            sm.ChangeCharacter = chara;
            sm.m_CharaNum = 1;
            sm.m_Character = chara[1];
            chara[1].tag = "Player";
            foreach (GameObject c in chara) c.AddComponent<ControlFreak2Input>().enabled = c == chara[1];
            sm.BattleObj = Enumerable.Range(0, 6).Select(i => new SystemManager.ValueList(new List<GameObject>())).ToList();
            sm.LoverObj = Enumerable.Range(0, 6).Select(i => new SystemManager.ValueList(new List<GameObject>())).ToList();
            Set(sm, "CanvasMark_MySeat", new[] { Root("MySeatMark0"), Root("MySeatMark1") });

            s_Extra?.Invoke();
            foreach (GameObject root in s_Roots.ToArray()) root.SetActive(true);
        }

        static void BuildControls(SystemManager sm)
        {
            GameObject cf2 = Root("CF2-Canvas");
            cf2.AddComponent<Canvas>();
            sm.m_CanvasUserController = cf2;
            foreach (FieldInfo f in typeof(SystemManager).GetFields().Where(f => f.Name.StartsWith("CF2_") && f.FieldType == typeof(GameObject)))
            {
                GameObject b = Child(f.Name, cf2);
                b.AddComponent<Image>();
                f.SetValue(sm, b);
            }
            sm.CF2_ButtonTalk.SetActive(false);
            sm.CF2_ButtonBuy.SetActive(false);
            sm.CF2_ButtonPut.SetActive(false);
            Button("NextTimeButton", b => b.OnClickNextTime(), cf2);
            sm.TPCCanvas_RightHandWeapon = Child("RightHandWeapon", cf2);
            sm.m_AbilityIndicatorTexts = Child("AbilityIndicatorTexts", cf2);
            GameObject share = Child("AbilityIndicatorShare", sm.m_AbilityIndicatorTexts);
            share.AddComponent<Text>();
            share.SetActive(false);
            Set(sm, "AbilityIndicatorShare", share);
        }

        static void BuildCanvases(SystemManager sm)
        {
            GameObject hud = Root("TPC-Canvas");
            sm.TPC_Canvas = hud.AddComponent<Canvas>();
            sm.m_CanvasTimeText = Child("TimeText", hud).AddComponent<Text>();
            sm.m_HealthMonitor = Child("HealthMonitor", hud).AddComponent<HealthMonitor>();
            sm.m_HealthMonitorShield = Child("ShieldMonitor", hud).AddComponent<HealthMonitor>();
            sm.m_Message = Child("Message", hud);
            sm.m_MessageText = Child("MessageText", sm.m_Message).AddComponent<Text>();
            sm.m_Message.SetActive(false);
            sm.m_Caption = Child("Caption", hud);
            sm.m_CaptionText = Child("CaptionText", sm.m_Caption).AddComponent<Text>();
            sm.m_CanvasEventNotice = Child("CanvasEventNotice", hud);
            sm.m_EventNoticeText = Child("EventNoticeText", sm.m_CanvasEventNotice).AddComponent<Text>();
            sm.m_CanvasEventNotice.SetActive(false);
            sm.m_CanvasCarSpeed = Child("CanvasCarSpeed", hud);
            sm.m_CanvasCarSpeedText = Child("CarSpeedText", sm.m_CanvasCarSpeed).AddComponent<Text>();
            sm.m_CanvasScore = Child("CanvasScore", hud);
            sm.m_CanvasScoreText = Child("ScoreText", sm.m_CanvasScore).AddComponent<Text>();
            sm.m_CanvasCommand = Canvas("CanvasCommand");
            sm.m_CanvasTalk = Canvas("CanvasTalk");

            GameObject info = Root("CanvasInfo");
            info.AddComponent<Canvas>();
            CanvasInfoManager im = info.AddComponent<CanvasInfoManager>();
            im.Text_Enemy = Child("Text_Enemy", info).AddComponent<Text>();
            im.Text_Friend = Child("Text_Friend", info).AddComponent<Text>();
            im.Text_Pop = Child("Text_Pop", info).AddComponent<Text>();
            im.Text_Lover = Child("Text_Lover", info).AddComponent<Text>();
            im.Text_Dead = Child("Text_Dead", info).AddComponent<Text>();
            im.ImageDead = Child("ImageDead", info);
            im.FPS = Child("FPS", info);
            GameObject processing = Child("MessageProcessing", info);
            processing.SetActive(false);
            Set(im, "MessageProcessing", processing);

            // The system settings canvas: BGM, SE and voice sliders first, the switches as ON/OFF texts,
            // the language and back buttons.
            GameObject system = Canvas("CanvasSystemSetting");
            sm.m_CanvasSystemSetting = system;
            VolumeSliders(new[] { "BGMSlider", "SESlider", "VoiceSlider" }.Select(s => Child(s, system).AddComponent<Slider>()).ToArray());
            foreach (string s in new[] { "Boy", "Girl", "Teacher", "Shop", "Police", "Car", "Enemy" })
            {
                GameObject t = Child("Text" + s, system);
                t.AddComponent<Text>();
                t.AddComponent<ButtonONOFF>();
            }
            SystemSettingManager ssm = Root("SystemSetting").AddComponent<SystemSettingManager>();
            ssm.farCliptext = Child("FarClipText", system).AddComponent<Text>();
            ssm.LookJoyStickToggle = Child("LookJoyStickToggle", system).AddComponent<Toggle>();
            ssm.FriendlyFireToggle = Child("FriendlyFireToggle", system).AddComponent<Toggle>();
            ssm.EventNoticeToggle = Child("EventNoticeToggle", system).AddComponent<Toggle>();
            ssm.WeaponColorChangeToggle = Child("WeaponColorChangeToggle", system).AddComponent<Toggle>();
            ssm.ZZZToggle = Child("ZZZToggle", system).AddComponent<Toggle>();
            ssm.MemorySave = Child("MemorySaveToggle", system).AddComponent<Toggle>();
            ssm.SkipAIToggle = Child("SkipAIToggle", system).AddComponent<Toggle>();
            ssm.CameraSpeedX = Child("CameraSpeedX", system).AddComponent<Text>();
            ssm.CameraSpeedY = Child("CameraSpeedY", system).AddComponent<Text>();
            ssm.StudentNumPanel = Child("StudentNumPanel", system);
            s_StudentNumText = Child("StudentNumText", ssm.StudentNumPanel).AddComponent<Text>();
            Child("Text", Button("LanguageButton", b => b.ButtonChangeLanguage(), system)).AddComponent<Text>();
            Button("BackButton", b => b.OnClickBack(), system);

            // The game settings canvas (CanvasGameSettingManager hides it in its Awake): one button
            // per playable character, each with its down mark (a locked one opens the ad unlock
            // window), the system settings button and the back button.
            GameObject game = Canvas("CanvasGameSetting");
            sm.m_CanvasGameSetting = game;
            CanvasGameSettingManager gm = game.AddComponent<CanvasGameSettingManager>();
            gm.CarInsultToggle = Child("CarInsultToggle", game).AddComponent<Toggle>();
            gm.MarkDown = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                int n = i;
                GameObject button = Button("CharaButton" + i, b => b.ButtonShowUnlockCharaChange(n), game);
                gm.MarkDown[i] = Child("MarkDown", button);
                gm.MarkDown[i].SetActive(false);
            }
            Button("SystemButton", b => b.OnClickSystem(), game);
            Button("BackButton", b => b.OnClickBack(), game);
            GameObject unlock = Root("CanvasAdsUnlock");
            unlock.AddComponent<Canvas>();
            Set(unlock.AddComponent<CanvasAdsUnlockManager>(), "UnActiveOnStart", true);
            Button("PlayMovieButton", b => b.ButtonPlayMovieAndUnLock(), unlock);
            gm.AdsMark_Child = AdsMark("AdsMark_Child", game);
            gm.AdsMark_Cat = AdsMark("AdsMark_Cat", game);
            gm.AdsMark_Car1 = AdsMark("AdsMark_Car1", game);
            gm.AdsMark_Car2 = AdsMark("AdsMark_Car2", game);
        }

        // The town as the start shows it: the main scene with its choice menus, the system message
        // panel, the trophy popup, the pickups and the item table, the made characters' placeholders.
        public static void Town()
        {
            ChoiceMenus.Build();
            SystemMessage();
            TrophyPopup();
            Pickups();
            MadeCharacters();
        }

        // The placeholders of the two made characters (ChangeCharacter 0 and 1) hold CharaMakeDummy,
        // which swaps in the body CharaMakeManager makes, and the jetpack it hands over.
        public static void MadeCharacters()
        {
            SystemManager sm = Host.FindAny("SystemManager").GetComponent<SystemManager>();
            for (int i = 0; i < 2; i++)
            {
                GameObject d = FlowScenes.Body(sm.ChangeCharacter[i]);
                GameObject jet = Child("JetPack", d.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine).gameObject);
                Child("JetPackFire", jet).AddComponent<JetPackFireN.JetPackFire>();
                Child("JetPack", jet).AddComponent<JetPackOpenClose>();
                Set(d.AddComponent<CharaMakeDummy>(), "CharaNum", i);
            }
            Root("Scheduler").AddComponent<Scheduler>();
            Root("MaterialManager").AddComponent<MaterialManager>();
        }

        // Two money pickups, two item pickups (their managers keep which are taken) and the item
        // table with yakisoba.
        public static void Pickups()
        {
            GameObject moneys = Root("Moneys");
            Set(moneys.AddComponent<MoneyActiveManager>(), "Moneys", new[] { Child("Money0", moneys), Child("Money1", moneys) });
            GameObject items = Root("Pickups");
            Set(items.AddComponent<PickupItemActiveManager>(), "Items", new[] { Child("Item0", items), Child("Item1", items) });
            ItemSub yakisoba = Host.MakeTemplate("Yakisoba").AddComponent<ItemSub>();
            yakisoba.Name = "焼きそば";
            Root("ItemManager").AddComponent<ItemManager>().itemsubs = new[] { yakisoba };
        }

        public static void SystemMessage()
        {
            GameObject message = Root("CanvasSystemMassage");
            message.AddComponent<Canvas>();
            Child("Text", message).AddComponent<Text>();
            message.AddComponent<CanvasSystemMassageManager>();
        }

        public static void TrophyPopup()
        {
            GameObject popup = Root("CanvasTrophyMessage");
            Child("Text", popup).AddComponent<Text>();
            popup.AddComponent<CanvasTrophyMessageManager>();
        }

        // The BGM, SE and voice sliders set SoundManager's volumes as they are dragged.
        public static void VolumeSliders(Slider[] sliders)
        {
            sliders[0].onValueChanged.AddListener(v => SoundManager.Instance.volume.bgm = v);
            sliders[1].onValueChanged.AddListener(v => SoundManager.Instance.volume.se = v);
            sliders[2].onValueChanged.AddListener(v => SoundManager.Instance.volume.voice = v);
        }

        static ButtonAdsPlay AdsMark(string name, GameObject parent)
        {
            GameObject go = Child(name, parent);
            go.AddComponent<Image>();
            ButtonAdsPlay mark = go.AddComponent<ButtonAdsPlay>();
            Set(mark, "PlayMark", Child("PlayMark", go));
            return mark;
        }

        // The meshes and people SystemManager.Update shows and hides by area.
        static void BuildAreas(SystemManager sm)
        {
            GameObject town = Root("Town");
            foreach (FieldInfo f in typeof(SystemManager).GetFields().Where(f => f.FieldType == typeof(GameObject) && (f.Name.StartsWith("Mesh_") || f.Name.StartsWith("Obj_") || f.Name.StartsWith("Human_"))))
                f.SetValue(sm, Child(f.Name.Substring(f.Name.IndexOf('_') + 1), town));
            sm.Human_YuenchiStaff = new[] { Child("YuenchiStaff", town) };
            sm.Obj_SchlKyukeijoMoto = new[] { Child("Kyukeijo", town) };
            sm.SchlPoolCaustic = Child("SchlPoolCaustic", town);
            sm.ConvenienceOdenYuge = Child("ConvenienceOdenYuge", town);
            sm.GaParentObj = Child("GaParent", town);
            sm.Beach = Child("Beach", town);
            sm.BeachWave1 = Child("BeachWave1", town);
            sm.BeachCaustic = Child("BeachCaustic", town);
            sm.SpotLightShow = Child("SpotLightShow", town);
            sm.Mesh_Machi = Child("Machi", town);
            sm.Mesh_School = Child("School", town);
            sm.KoumonGate = Child("KoumonGate", town);
            sm.CarObjs = Root("Cars");
            sm.CarObj = Child("Car", sm.CarObjs);
            sm.Chara_MobAll = Root("MobAll");
            sm.CharacterBoys = Root("CharacterBoys");
            sm.CharacterGirls = Root("CharacterGirls");
            sm.CharacterClerks = Root("CharacterClerks");
            sm.CharacterTeachers = Root("CharacterTeachers");
            sm.CharacterPolices = Root("CharacterPolices");
            sm.CharacterEnemy = Root("CharacterEnemy");
            s_Roots.Remove(sm.CharacterEnemy);
            foreach (FieldInfo f in typeof(SystemManager).GetFields().Where(f => f.FieldType == typeof(Transform) && f.Name.StartsWith("WarpPoint")))
            {
                GameObject p = Child(f.Name, town);
                p.transform.position = new Vector3(f.Name.Length * 10f, 0f, -f.Name.Length * 5f);
                f.SetValue(sm, p.transform);
            }
        }

        static void BuildManagers(SystemManager sm)
        {
            GameObject m = Root("GameManagers");
            m.AddComponent<SaveGameManager>();
            StudentManager st = m.AddComponent<StudentManager>();
            foreach (string f in new[] { "AISet1_1", "AISet1_2", "AISet2_1", "AISet2_2", "AISet3_1", "AISet3_2" }) Set(st, f, new CharacterAI_Set[7]);
            st.Clerks = Enumerable.Range(0, 13).Select(i => Child("Clerk" + i, sm.CharacterClerks)).ToArray();
            st.MobOthers = Enumerable.Range(0, 7).Select(i => Child("Mob" + i, sm.Chara_MobAll)).ToArray();
            Set(st, "textNumberOfStudents", s_StudentNumText);
            CarManager cars = m.AddComponent<CarManager>();
            GameObject spot = Child("PoliceSpotLight", sm.CarObjs);
            spot.SetActive(false);
            cars.SpotLight = spot;
            Set(cars, "PatrolCars", new[] { Child("Patrol0", sm.CarObjs), Child("Patrol1", sm.CarObjs), Child("Miniban", sm.CarObjs) });
            m.AddComponent<MobPeopleManager>();
            PoliceManager police = m.AddComponent<PoliceManager>();
            police.PoliceManLive = Child("PoliceMan", sm.CharacterPolices);
            police.PoliceWomanLive = Child("PoliceWoman", sm.CharacterPolices);
            m.AddComponent<TrophyManager>().trophys = Enum.GetValues(typeof(Trophy.ID)).Cast<Trophy.ID>().Select(id => new Trophy { tID = id }).ToArray();
            m.AddComponent<ChairManager>();
            m.AddComponent<DeskObjManager>();
            Set(m.GetComponent<DeskObjManager>(), "HideDanberu", Child("Danberu", m));
            Set(m.GetComponent<DeskObjManager>(), "DanberuPosBoku", Child("DanberuPosBoku", m).transform);
            m.AddComponent<YakuzaEventManager>().enabled = false;
            m.GetComponent<YakuzaEventManager>().KumityouObj = Child("Kumityou", m);

            GameObject swan = Child("Swan", m);
            swan.SetActive(false);
            Set(m.AddComponent<SwanManager>(), "SwanS", new[] { swan });
            m.AddComponent<RidingClubManager>();
            m.AddComponent<GaAI_GotoPoints>();
            m.AddComponent<HoneoManager>();
            UFOManager ufo = m.AddComponent<UFOManager>();
            Set(ufo, "UFOObj", Child("UFO", m));
            Set(ufo, "UFO_RandomPoint", new[] { Child("UFOPoint", m).transform });
            m.AddComponent<SentaiManager>();
            ChapelEventManager chapel = m.AddComponent<ChapelEventManager>();
            Set(chapel, "Hanamuko", Child("Hanamuko", m));
            Set(chapel, "Hanayome", Child("Hanayome", m));
            m.AddComponent<BeachBBQManager>();
            m.AddComponent<SuiroGaikotuManager>();
            SusiyaManager susi = m.AddComponent<SusiyaManager>();
            Set(susi, "IppeiObj", Child("Ippei", m));
            GameObject door = Child("SusiyaDoor", m);
            Set(susi, "DoorTrigger", door.AddComponent<BoxCollider>());
            Set(susi, "ClosedPlate", Child("ClosedPlate", m));
        }

        // One character as the scene holds it. playable: the parts the player needs (all five
        // ChangeCharacter entries have them; CharacterAI is then off).
        static GameObject Character(string name, int id, int sex, Vector3 position, bool playable)
        {
            GameObject c = Root(name);
            c.transform.position = position;
            c.layer = LayerMask.NameToLayer("Player");
            GameObject rootBone = Child("root", c);
            GameObject hips = Child("Hips", rootBone);
            GameObject chest = Child("Chest", hips);
            Child("Head", chest);
            Child("RightHand", chest);
            Child("LeftHand", chest);
            Child("Spine", hips);
            Child("Neck", chest);
            foreach (string side in new[] { "Left", "Right" })
            {
                Child(side + "LowerArm", Child(side + "UpperArm", Child(side + "Shoulder", chest)));
                Child(side + "Foot", Child(side + "LowerLeg", Child(side + "UpperLeg", hips)));
            }
            GameObject mesh = Child("Mesh", c);
            GameObject body = Child("Body", mesh);
            body.AddComponent<SkinnedMeshRenderer>();
            body.AddComponent<IsRendered>();

            c.AddComponent<Rigidbody>();
            c.AddComponent<CapsuleCollider>();
            c.AddComponent<SphereCollider>().isTrigger = true;
            c.AddComponent<Animator>();
            c.AddComponent<AnimatorMonitor>();
            c.AddComponent<RigidbodyCharacterController>();
            c.AddComponent<CharacterHealth>();
            c.AddComponent<CharacterRespawner>();
            c.AddComponent<Inventory>();
            c.AddComponent<InventoryHandler>();
            c.AddComponent<ItemHandler>();
            c.AddComponent<ControllerHandler>();
            c.AddComponent<CharacterIK>();
            CharacterStatus status = c.AddComponent<CharacterStatus>();
            status.ID = id;
            status.Name = name;
            status.Sex = sex;
            c.AddComponent<RagdollGenerater>();
            c.AddComponent<ChatEvent>();
            c.AddComponent<NavMeshAgent>().enabled = !playable;
            c.AddComponent<NavMeshAgentBridge>().enabled = !playable;
            c.AddComponent<CharacterAI_Time>();
            c.AddComponent<CharacterAI>().enabled = false;
            c.AddComponent<Sit>();
            c.AddComponent<Swim>();
            c.AddComponent<Dive>();
            c.AddComponent<Fly>();
            c.AddComponent<PickupItem>();
            c.AddComponent<GenericAnime>();
            c.AddComponent<BoneScriptAnimation>().enabled = false;
            // The chase and far range triggers, each on a body of its own so the character's own
            // trigger messages stay its small range.
            foreach (var (type, radius) in new[] { (CharacterAI_SubTrigger.TriggerType.Middle, 5f), (CharacterAI_SubTrigger.TriggerType.Big, 40f) })
            {
                GameObject range = Child(type + "Trigger", c);
                range.layer = c.layer;
                range.AddComponent<Rigidbody>().isKinematic = true;
                SphereCollider sphere = range.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = radius;
                range.AddComponent<CharacterAI_SubTrigger>().triggerType = type;
            }
            return c;
        }

        // An NPC added to the loaded scene (or, inside Register's extra, to the scene being built).
        public static GameObject AddCharacter(string name, int id, Vector3 position, int sex = 0)
        {
            GameObject c = Character(name, id, sex, position, false);
            s_Roots.Remove(c);
            c.tag = "Character 1";
            c.SetActive(true);
            return c;
        }

        // A button whose onClick calls its ButtonSetting handler, as the scene wires it (a tap:
        // Host.Tap(name)). Without a parent it is an active root of its own.
        public static GameObject Button(string name, Action<ButtonSetting> handler, GameObject parent = null)
        {
            GameObject go = parent == null ? new GameObject(name) : Child(name, parent);
            go.AddComponent<Image>();
            ButtonSetting setting = go.AddComponent<ButtonSetting>();
            go.AddComponent<Button>().onClick.AddListener(() => handler(setting));
            return go;
        }

        // The speech bubble prefab SystemManager.Start clones ten times.
        static GameObject ChatBubbleTemplate(Canvas canvas)
        {
            GameObject t = Host.MakeTemplate("ChatFukidasi");
            t.AddComponent<Image>();
            Child("Name", t).AddComponent<Text>();
            GameObject fukidashi = Child("Fukidashi", t);
            Child("ChatText", fukidashi).AddComponent<Text>();
            GameObject jimaku = Child("Jimaku", t);
            jimaku.AddComponent<Text>();
            t.AddComponent<Slider>();
            ChatHP_UI ui = t.AddComponent<ChatHP_UI>();
            ui.ActiveOnStart = true;
            ui.Jimaku = jimaku;
            Set(ui, "canvas", canvas);
            return t;
        }

        static GameObject Canvas(string name)
        {
            GameObject go = Root(name);
            go.AddComponent<Canvas>();
            return go;
        }

        // Roots are built inactive, so every Awake runs once the scene's fields are all set: made
        // inside Register's extra they wake with the scene; made later, the caller activates them.
        public static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            s_Roots.Add(go);
            return go;
        }

        public static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
