/*
 * Covers online play end to end: the title's Launcher panel (name check, connect, room list, joins
 * and their failures), the in-room player count and chat, avatar parts that find and attach to
 * each other by owner name, and the changing room that swaps the player's body.
 * LoadTitleWithLauncher builds the panel by hand and injects its objects into the Launcher by
 * field name through MainScene.Set. It also fills the fields that Room, RoomInfo and the asserts
 * read. Network answers are awaited with Host.Step after each call, and Dispose disconnects before
 * the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Integrations.EVP;
using Photon.Pun;
using Photon.Pun.Demo.PunBasics;
using Photon.Realtime;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J26: online play through the Photon stand-in (answers on later frames; its state is static,
    // so every test ends disconnected).
    public class J26OnlineTests : GameTest, IDisposable
    {
        /// <summary>
        /// Set only by LoadTitleWithLauncher; Room and RoomInfo read m_Launcher, so they work only
        /// in tests that call it first.
        /// </summary>
        GameObject m_Control, m_Rooms;
        Text m_Feedback, m_Time;
        Launcher m_Launcher;

        /// <summary>
        /// Because the class lists IDisposable again, this new Dispose is the one called through
        /// the interface; it disconnects, gives the disconnect two frames, then runs the base
        /// teardown.
        /// </summary>
        public new void Dispose()
        {
            PhotonNetwork.Disconnect();
            Host.Step(2);
            base.Dispose();
        }

        // The title scene with the online panel: name field, connect button, room list.
        void LoadTitleWithLauncher()
        {
            Start.TitleScene.Register();
            // The main scene is registered with an empty builder so that joining a room has a
            // scene to load.
            Host.RegisterScene(MainScene.Name, () => { });
            Host.Boot(typeof(Launcher).Assembly);
            Host.LoadScene("Title");
            Host.Step();
            var root = new GameObject("CanvasPun");
            // The root stays inactive while its children and the Launcher's fields are set; Unity
            // runs the Launcher's Awake only when the root becomes active, by which point every
            // reference exists.
            root.SetActive(false);
            m_Control = MainScene.Child("ControlPanel", root);
            MainScene.Child("PlayerNameInput", m_Control).AddComponent<PlayerNameInputField>();
            GameObject connect = MainScene.Child("ConnectButton", m_Control);
            connect.AddComponent<Image>();
            m_Rooms = MainScene.Child("JoinRoomPanel", root);
            m_Rooms.SetActive(false);
            m_Feedback = MainScene.Child("Feedback", root).AddComponent<Text>();
            m_Time = MainScene.Child("ConnectTime", root).AddComponent<Text>();
            // Template cloned for each listed room; Room and RoomInfo later read its Button and
            // its RoomInfo text, and the first test reads RoomName.
            GameObject button = Host.MakeTemplate("RoomButton");
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            MainScene.Child("RoomName", button).AddComponent<Text>();
            MainScene.Child("RoomInfo", button).AddComponent<Text>();
            m_Launcher = root.AddComponent<Launcher>();
            MainScene.Set(m_Launcher, "controlPanel", m_Control);
            MainScene.Set(m_Launcher, "joinroomPanel", m_Rooms);
            MainScene.Set(m_Launcher, "RoomListContent", MainScene.Child("RoomList", m_Rooms).transform);
            MainScene.Set(m_Launcher, "RoomListPrefab", button);
            MainScene.Set(m_Launcher, "feedbackText", m_Feedback);
            MainScene.Set(m_Launcher, "connectTimeText", m_Time);
            MainScene.Set(m_Launcher, "loaderAnime", MainScene.Child("Loader", root).AddComponent<LoaderAnime>());
            MainScene.Set(m_Launcher, "PunCanvasGroup", root.AddComponent<CanvasGroup>());
            // The menu's canvas group goes on the title scene's existing Canvas object.
            MainScene.Set(m_Launcher, "MenuCanvasGroup", GameObject.Find("Canvas").AddComponent<CanvasGroup>());
            connect.AddComponent<Button>().onClick.AddListener(m_Launcher.Connect);
            root.SetActive(true);
            Host.Step();
            // displayPun shows the online panel before any tap.
            m_Launcher.displayPun();
        }

        Button Room(int number)
        {
            // Rooms are looked up in RoomListInfo by their listed name, which is the fixed prefix
            // followed by the number.
            return m_Launcher.RoomListInfo["樱花分校" + number].GetComponent<Button>();
        }

        string RoomInfo(int number)
        {
            // The RoomInfo text reads as player count over maximum, such as 0 / 50.
            return Room(number).transform.Find("RoomInfo").GetComponent<Text>().text;
        }

        [Fact]
        public void ConnectWithANameReachesTheLobbyAndARoomStartsTheOnlineGame()
        {
            LoadTitleWithLauncher();
            // With the name field empty, Connect only writes a feedback message and no connection
            // is made.
            Assert.True(Host.Tap("ConnectButton"));
            Assert.Contains("请输入用户昵称", m_Feedback.text);
            Host.Step(2);
            Assert.False(PhotonNetwork.IsConnected);

            GameObject.Find("PlayerNameInput").GetComponent<InputField>().text = "Miku";
            Assert.True(Host.Tap("ConnectButton"));
            // A valid name hides the name panel at once and starts the countdown text at 30s;
            // three frames later the lobby is reached, the room panel shows, the countdown clears
            // and all 10 rooms are listed empty.
            Assert.False(m_Control.activeSelf);
            Assert.Equal("30s", m_Time.text);
            Host.Step(3);
            Assert.True(PhotonNetwork.InLobby);
            Assert.True(m_Rooms.activeSelf);
            Assert.Equal("", m_Time.text);
            Assert.Equal(10, m_Launcher.RoomListInfo.Count);
            Assert.Equal("樱花分校3", Room(3).transform.Find("RoomName").GetComponent<Text>().text);
            Assert.Equal("0 / 50", RoomInfo(3));

            Room(3).onClick.Invoke();
            // isOnLine is set by the click itself, before the join completes; the join then saves
            // the nickname, uses a maximum of 50 players and loads the main scene.
            Assert.True(DestroyManager.Instance.isOnLine);
            Host.Step(3);
            Assert.Equal("樱花分校3", PhotonNetwork.CurrentRoom.Name);
            Assert.Equal(50, PhotonNetwork.CurrentRoom.MaxPlayers);
            Assert.Equal("Miku", PhotonNetwork.NickName);
            Assert.Equal("Miku", PlayerPrefs.GetString("PlayerName"));
            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RoomListDisablesFullRoomsAndALostConnectionReturnsToTheNamePanel()
        {
            LoadTitleWithLauncher();
            GameObject.Find("PlayerNameInput").GetComponent<InputField>().text = "Miku";
            Host.Tap("ConnectButton");
            Host.Step(3);
            // Player tables are filled by hand: 50 of 50 makes a room full and 7 of 50 leaves it
            // open; the room named other does not match the listed names.
            var full = new Room("樱花分校2", new RoomOptions { MaxPlayers = 50 });
            var some = new Room("樱花分校4", new RoomOptions { MaxPlayers = 50 });
            for (int i = 1; i <= 50; i++) full.Players[i] = new Player();
            for (int i = 1; i <= 7; i++) some.Players[i] = new Player();
            m_Launcher.OnRoomListUpdate(new List<RoomInfo> { full, some, new Room("other", null) });
            Assert.Equal("50 / 50", RoomInfo(2));
            Assert.False(Room(2).interactable);
            Assert.Equal("7 / 50", RoomInfo(4));
            Assert.True(Room(4).interactable);
            // After one player leaves, an update listing only the full room re-enables its button.
            full.Players.Remove(1);
            m_Launcher.OnRoomListUpdate(new List<RoomInfo> { full });
            Assert.True(Room(2).interactable);

            // A lost connection puts the name panel back with a failure message and clears
            // isOnLine; a room click while disconnected joins nothing and does not set isOnLine
            // again.
            PhotonNetwork.Disconnect();
            Host.Step(2);
            Assert.True(m_Control.activeSelf);
            Assert.False(m_Rooms.activeSelf);
            Assert.Contains("连接失败", m_Feedback.text);
            Assert.False(DestroyManager.Instance.isOnLine);
            Room(3).onClick.Invoke();
            Host.Step(2);
            Assert.False(PhotonNetwork.InRoom);
            Assert.False(DestroyManager.Instance.isOnLine);
        }

        // A failed room join shows the name panel while still connected; Connect again reaches the rooms.
        [Fact]
        public void AfterAFailedRoomJoinConnectReachesTheRoomsAgain()
        {
            LoadTitleWithLauncher();
            GameObject.Find("PlayerNameInput").GetComponent<InputField>().text = "Miku";
            Host.Tap("ConnectButton");
            Host.Step(3);
            // The failure callback is called directly with the code and message shown, while the
            // connection stays up.
            m_Launcher.OnJoinRoomFailed(32765, "Game full");
            Assert.True(m_Control.activeSelf);
            Assert.True(Host.Tap("ConnectButton"));
            Host.Step(3);
            Assert.True(m_Rooms.activeSelf);
            // Reconnecting reaches the room panel with the countdown cleared, so the second
            // Connect is not stuck on the name panel.
            Assert.Equal("", m_Time.text);
        }

        /// <summary>
        /// Creates a child under parent and sets whether it starts active; most of the chat panels
        /// below start hidden.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, bool active = true)
        {
            GameObject go = MainScene.Child(name, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// A UI button with an Image, wired straight to the given chat method.
        /// </summary>
        static Button UiButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            b.onClick.AddListener(onClick);
            return b;
        }

        [Fact]
        public void InARoomTheGameCountsPlayersChatsKeepsPlayTimeAndGoesToTitleWhenDropped()
        {
            // The builder gives the boy a ControlFreak2Input before the scene starts.
            SystemManager sm = LoadMainScene(() => Host.FindAny("SystemManager").GetComponent<SystemManager>().ChangeCharacter[0].AddComponent<Opsive.ThirdPersonController.Input.ControlFreak2Input>());
            DestroyManager.Instance.isOnLine = true;
            PlayerPrefs.SetString("PlayerName", "Miku");
            PhotonNetwork.NickName = "Miku";
            // Connect and join happen before the online canvas exists, so PhotonManager and UIChat
            // start already in a room.
            PhotonNetwork.ConnectUsingSettings();
            Host.Step(2);
            PhotonNetwork.JoinOrCreateRoom("樱花分校1", new RoomOptions { MaxPlayers = 50 }, null);
            Host.Step(2);

            var root = new GameObject("CanvasOnline");
            // The root is inactive again, so UIChat and PhotonManager start only once all their
            // fields are assigned.
            root.SetActive(false);
            PhotonManager photon = root.AddComponent<PhotonManager>();
            photon._CurrentPlayerText = Ui("PlayerCount", root).AddComponent<Text>();
            Ui("TitleButton", root).AddComponent<ButtonSetting>();
            GameObject chatRoot = Ui("UIChat", root);
            UIChat chat = chatRoot.AddComponent<UIChat>();
            chat.chat = Ui("ChatPanel", chatRoot, false);
            chat.send = Ui("SendPanel", chatRoot, false);
            chat.detail = Ui("Detail", chat.chat).AddComponent<Text>();
            chat.scrollRect = chat.chat.AddComponent<ScrollRect>();
            chat.myInput = Ui("ChatInput", chat.send).AddComponent<InputField>();
            chat.sendButton = UiButton("SendButton", chat.send, chat.SendButton);
            chat.worldButton = UiButton("WorldButton", Ui("WorldBar", chatRoot, false), chat.WorldButton);
            chat.worldButton.gameObject.SetActive(false);
            chat.inputError = Ui("InputError", chatRoot, false);
            chat.minError = Ui("MinError", chat.inputError, false);
            chat.maxError = Ui("MaxError", chat.inputError, false);
            chat.TipsError = Ui("TipsError", chat.inputError, false);
            chat.ChatTipsInfo = Ui("ChatTips", chatRoot, false);
            chat.Speaker1Obj = Ui("Speaker1", chatRoot, false);
            chat.Speaker2Obj = Ui("Speaker2", chatRoot, false);
            chat.Speaker3Obj = Ui("Speaker3", chatRoot, false);
            root.SetActive(true);
            Host.Step(3);
            // After three frames, the count text shows the one player against the room's 50, and
            // the chat has subscribed.
            Assert.Equal("房间人数：1/50", photon._CurrentPlayerText.text);
            Assert.True(chat.isSubscribe);

            Assert.True(Host.Tap("WorldButton"));
            Assert.True(chat.chat.activeSelf);
            // An empty send shows the minimum-length error; the error panel hides itself after
            // about a second.
            Assert.True(Host.Tap("SendButton"));
            Assert.True(chat.minError.activeSelf);
            Host.RunSeconds(1.1f);
            Assert.False(chat.inputError.activeSelf);
            // 21 characters is over the limit and shows the maximum-length error.
            chat.myInput.text = new string('a', 21);
            Assert.True(Host.Tap("SendButton"));
            Assert.True(chat.maxError.activeSelf);
            chat.myInput.text = "Hello";
            // A valid send clears the input and shows the local line in yellow: the name, then a
            // new line, then the text.
            Assert.True(Host.Tap("SendButton"));
            Host.Step(2);
            Assert.Equal("", chat.myInput.text);
            Assert.Equal("<color=yellow>Miku</color> : \nHello", chat.detail.text);
            // Lines from others are appended in lime; in the second batch, the line sent under the
            // local nickname is left out, so the text ends with the other sender's line.
            chat.OnGetMessages("世界频道", new[] { "Rin" }, new object[] { "Hi" });
            Assert.EndsWith("Hello\n<color=lime>Rin</color> : \nHi", chat.detail.text);
            chat.OnGetMessages("世界频道", new[] { "Miku", "Ren" }, new object[] { "Hello", "Yo" });
            Assert.EndsWith("Hi\n<color=lime>Ren</color> : \nYo", chat.detail.text);

            // Pausing after two seconds stores CanSend as True and a SendTime of at least 2;
            // resuming resets them to False and 0.
            Host.RunSeconds(2f);
            Host.Pause(true);
            Assert.Equal("True", PlayerPrefs.GetString("CanSend"));
            Assert.True(PlayerPrefs.GetFloat("SendTime") >= 2f);
            Host.Pause(false);
            Assert.Equal("False", PlayerPrefs.GetString("CanSend"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("SendTime"));

            // A dropped connection clears both online flags, and within 1.5 seconds the game is
            // back at the title, still disconnected.
            PhotonNetwork.Disconnect();
            Host.Step(2);
            Assert.False(DestroyManager.Instance.isOnLine);
            Assert.False(chat.isOnLine);
            Host.RunSeconds(1.5f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.False(PhotonNetwork.IsConnected);
        }

        static GameObject Template(string path, string name)
        {
            // Adds a PhotonView and registers the template under the Resources path that
            // PhotonNetwork.Instantiate loads.
            GameObject t = Host.MakeTemplate(name);
            t.AddComponent<PhotonView>();
            Host.RegisterPrefab(path, t);
            return t;
        }

        [Fact]
        public void OnlineAvatarPartsFindEachOtherByOwnerAndSitOnTheHead()
        {
            Host.Boot(typeof(Launcher).Assembly);
            DestroyManager dm = new GameObject("DestroyManager").AddComponent<DestroyManager>();
            dm.isOnLine = true;
            PhotonNetwork.NickName = "Miku";
            PhotonNetwork.ConnectUsingSettings();
            Host.Step(2);
            PhotonNetwork.JoinOrCreateRoom("樱花分校1", new RoomOptions { MaxPlayers = 50 }, null);
            Host.Step(2);
            // Two girl hairs, a girl face and a girl body are registered; the face carries its own
            // position, rotation, scale and a name Text, and the body has a Head child to hold the
            // face.
            Template("Hair/Girl_HairPonyB", "Girl_HairPonyB").AddComponent<HairPositionController>().m_Type = HairPositionController.SexType.girl;
            Template("Hair/Girl_Hair_Fumitsu", "Girl_Hair_Fumitsu").AddComponent<HairPositionController>().m_Type = HairPositionController.SexType.girl;
            GameObject faceT = Template("Face/face", "face");
            FacePositionController fc = faceT.AddComponent<FacePositionController>();
            fc.m_Type = FacePositionController.SexType.girl;
            fc.facePosition = new Vector3(0f, 0.05f, 0.02f);
            fc.faceRotation = Quaternion.identity;
            fc.faceScale = Vector3.one;
            fc.playerName = MainScene.Child("Name", faceT).AddComponent<Text>();
            GameObject bodyT = Template("CharaPlayerGirl/Girl_Body", "Girl_Body");
            bodyT.AddComponent<Animator>();
            MainScene.Child("Head", bodyT);
            bodyT.AddComponent<PlayerPositionController>().m_Type = PlayerPositionController.SexType.girl;
            string idx = dm.PlayerIndex.ToString();

            // The hair and face are instantiated with No as their data, and the body with 1 and
            // the player index; these values shape the names checked below.
            GameObject hair = PhotonNetwork.Instantiate("Hair/Girl_HairPonyB", Vector3.zero, Quaternion.identity, 0, new object[] { "No" });
            GameObject face = PhotonNetwork.Instantiate("Face/face", Vector3.zero, Quaternion.identity, 0, new object[] { "No" });
            GameObject body = PhotonNetwork.Instantiate("CharaPlayerGirl/Girl_Body", Vector3.one, Quaternion.identity, 0, new object[] { 1, dm.PlayerIndex });
            Host.Step();
            // Parts are named nickname_sex_part_No_index and the body nickname|clone name|index,
            // with the index taken from dm.PlayerIndex.
            Assert.Equal("Miku_girl_hair_No_" + idx, hair.name);
            Assert.Equal("Miku_girl_face_No_" + idx, face.name);
            Assert.Equal("Miku|Girl_Body(Clone)|" + idx, body.name);
            Assert.Equal("Miku", face.GetComponentInChildren<Text>().text);
            // Parts attach by owner: the hair goes under the face at a fixed local offset, the
            // face goes under the body's Head at its facePosition, and the body's name becomes
            // CurrentPlayerName with sex girl.
            Assert.Same(face.transform, hair.transform.parent);
            Assert.Equal(new Vector3(-0.003f, 0.0538f, -0.0041f), hair.transform.localPosition);
            Assert.Same(body.transform.Find("Head"), face.transform.parent);
            Assert.Equal(new Vector3(0f, 0.05f, 0.02f), face.transform.localPosition);
            Assert.Equal(body.name, dm.CurrentPlayerName);
            Assert.Equal("girl", dm.CurrentPlayerSix);

            GameObject chosen = PhotonNetwork.Instantiate("Hair/Girl_Hair_Fumitsu", Vector3.zero, Quaternion.identity, 0, new object[] { "Yes" });
            Host.Step();
            // A hair created with Yes drops the No segment from its name, also attaches under the
            // face, and deactivates the No hair already there.
            Assert.Equal("Miku_girl_hair_" + idx, chosen.name);
            Assert.Same(face.transform, chosen.transform.parent);
            Assert.False(hair.activeSelf);

            var launchObj = new GameObject("LoadGameLaunchNew");
            launchObj.AddComponent<LoadGameLaunchNew>();
            CharaMakeManager make = new GameObject("CharaMakeManager").AddComponent<CharaMakeManager>();
            // Online, LoadGameLaunchNew disables itself and CharaMakeManager starts at CharaNum 0;
            // offline, a new LoadGameLaunchNew deactivates its whole object.
            Host.Step(2);
            Assert.Equal(0, make.CharaNum);
            Assert.False(launchObj.GetComponent<LoadGameLaunchNew>().enabled);
            dm.isOnLine = false;
            var offline = new GameObject("LoadGameLaunchNew2").AddComponent<LoadGameLaunchNew>();
            Host.Step();
            Assert.False(offline.gameObject.activeSelf);
        }

        [Fact]
        public void OnlineTheMadeCharactersEnterTheRoomWithTheirFaceAndHairAndChangeClothes()
        {
            LoadTitleWithLauncher();
            GameObject room = null;
            // The builder runs when the room join loads the main scene.
            MainScene.Register(() =>
            {
                // The made characters' placeholders, the CharaMakeManager kept from the make scene, and
                // the Resources prefabs of their bodies, hairs and faces (each part renamed per sex).
                MainScene.MadeCharacters();
                CharaMakeManager make = CharaMakeScene.Manager(MainScene.Root("CharaMakeManager"));
                // Index 0 is the boy and 1 the girl; i is also cast to each SexType, and the parts
                // are renamed to match the Resources paths registered for them.
                for (int i = 0; i < 2; i++)
                {
                    string sex = i == 0 ? "boy" : "girl";
                    make.Charas[i].Hairs[0].name = sex + "_hair";
                    make.Charas[i].Faces[0].name = sex + "_face";
                    Template("Hair/" + sex + "_hair", sex + "_hair").AddComponent<HairPositionController>().m_Type = (HairPositionController.SexType)i;
                    FacePositionController face = Template("Face/" + sex + "_face", sex + "_face").AddComponent<FacePositionController>();
                    face.m_Type = (FacePositionController.SexType)i;
                    face.faceScale = Vector3.one;
                    GameObject body = make.Charas[i].TPC[0];
                    body.AddComponent<PhotonView>();
                    body.AddComponent<PlayerPositionController>().m_Type = (PlayerPositionController.SexType)i;
                    // Bodies are registered under CharaPlayerBoy or CharaPlayerGirl plus their own
                    // name so that the online spawn can load them.
                    Host.RegisterPrefab((i == 0 ? "CharaPlayerBoy/" : "CharaPlayerGirl/") + body.name, body);
                }
                Trigger(FlowScenes.Body(Template("CharaPlayerGirl/Girl_Seifuku", "Girl_Seifuku"))).AddComponent<PlayerPositionController>().m_Type = PlayerPositionController.SexType.girl;
                room = MainScene.Root("ChangingRoom");
                // The changing room is a trigger box five units ahead of the player start.
                room.transform.position = MainScene.PlayerStart + new Vector3(0f, 0f, 5f);
                room.AddComponent<BoxCollider>().isTrigger = true;
                MainScene.Set(room.AddComponent<ChangeClothTrigger>(), "ObjFileName", new[] { "CharaPlayerBoy/Boy_Gakuran", "CharaPlayerGirl/Girl_Seifuku" });
            });
            GameObject.Find("PlayerNameInput").GetComponent<InputField>().text = "Kaede";
            Assert.True(Host.Tap("ConnectButton"));
            Host.Step(3);
            Room(1).onClick.Invoke();
            Host.Step(3);

            string idx = DestroyManager.Instance.PlayerIndex.ToString();
            GameObject girl = MainScene.Player;
            // Joined online, the made girl is the player, with the nickname|clone|index name; her
            // face sits under the Animator's head bone with the chosen hair under it, and the boy
            // is renamed the same way.
            Assert.Equal("Kaede|Girl_TPC(Clone)|" + idx, girl.name);
            Assert.Equal(girl.name, DestroyManager.Instance.CurrentPlayerName);
            Transform face = girl.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).Find("Kaede_girl_face_No_" + idx);
            Assert.NotNull(face.Find("Kaede_girl_hair_" + idx));
            Assert.Equal("Kaede|Boy_TPC(Clone)|" + idx, MainScene.System.ChangeCharacter[0].name);

            Host.RunSeconds(2.5f);
            // Within 2.5 seconds, the CharaMakeManager kept from the make scene is gone.
            Assert.True(CharaMakeManager.Instance == null);
            // Moving into the room swaps in Girl_Seifuku with the same name pattern and moves the
            // same face object onto its head bone.
            girl.transform.position = room.transform.position;
            Host.Step(2);
            GameObject dressed = MainScene.Player;
            Assert.Equal("Kaede|Girl_Seifuku(Clone)|" + idx, dressed.name);
            Assert.Equal(dressed.name, DestroyManager.Instance.CurrentPlayerName);
            Assert.Same(dressed.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head), face.parent);
        }

        // A body with the parts a cloth change hands over (FlowScenes.Body), its sphere a trigger.
        static GameObject Trigger(GameObject body)
        {
            // Relies on FlowScenes.Body having given the body a SphereCollider; returns the same
            // body for chaining.
            body.GetComponent<SphereCollider>().isTrigger = true;
            return body;
        }

        [Fact]
        public void ChangingRoomDressesThePlayerOnceAndLeavingOpensTheNextRoom()
        {
            GameObject room = null, next = null, hide = null;
            SystemManager sm = LoadMainScene(() =>
            {
                SystemManager s = Host.FindAny("SystemManager").GetComponent<SystemManager>();
                for (int i = 0; i < 2; i++)
                {
                    // Each character gets a JetPack under its spine bone, holding a JetPackFire
                    // and an inner JetPack with JetPackOpenClose.
                    GameObject jet = MainScene.Child("JetPack", Trigger(FlowScenes.Body(s.ChangeCharacter[i])).GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine).gameObject);
                    MainScene.Child("JetPackFire", jet).AddComponent<JetPackFireN.JetPackFire>();
                    MainScene.Child("JetPack", jet).AddComponent<JetPackOpenClose>();
                }
                // A face(Clone) under the current player's head is what the change must carry over
                // to the new body.
                MainScene.Child("face(Clone)", s.m_Character.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).gameObject);
                MainScene.Root("Scheduler").AddComponent<Scheduler>();
                MainScene.Root("MaterialManager").AddComponent<MaterialManager>();
                // Offline, the seifuku prefab is loaded from this path, and its clone keeps the
                // plain (Clone) name.
                Host.RegisterPrefab("CharaPlayerGirl/Girl_Seifuku", Trigger(FlowScenes.Body(Host.MakeTemplate("Girl_Seifuku"))));
                room = MainScene.Root("ChangingRoom");
                room.transform.position = MainScene.PlayerStart + new Vector3(0f, 0f, 5f);
                room.AddComponent<BoxCollider>().isTrigger = true;
                next = MainScene.Root("NextRoom");
                // NextRoom starts inactive and OtherRoom active, so leaving the room shows both
                // flip.
                next.SetActive(false);
                hide = MainScene.Root("OtherRoom");
                ChangeClothTrigger cloth = room.AddComponent<ChangeClothTrigger>();
                MainScene.Set(cloth, "ObjFileName", new[] { "CharaPlayerBoy/Boy_Gakuran", "CharaPlayerGirl/Girl_Seifuku" });
                MainScene.Set(cloth, "NextTrigger", new[] { next });
                MainScene.Set(cloth, "HideTrigger", new[] { hide });
            });
            GameObject old = MainScene.Player;
            old.transform.position = room.transform.position;
            Host.Step(2);
            GameObject dressed = MainScene.Player;
            // The new body replaces ChangeCharacter[1] and takes the Player tag, while the old one
            // is tagged Character 1 and the face moves to the new head.
            Assert.NotSame(old, dressed);
            Assert.Equal("Girl_Seifuku(Clone)", dressed.name);
            Assert.Equal("Player", dressed.tag);
            Assert.Same(dressed, sm.ChangeCharacter[1]);
            Assert.Equal("Character 1", old.tag);
            Assert.NotNull(dressed.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).Find("face(Clone)"));
            // Two more frames inside the room leave the same player and exactly one Girl_Seifuku
            // status, so the change happens only once.
            Host.Step(2);
            Assert.Same(dressed, MainScene.Player);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CharacterStatus>(), c => c.name.StartsWith("Girl_Seifuku"));

            // Stepping back out to the start turns the changing room off, NextRoom on and
            // OtherRoom off.
            dressed.transform.position = MainScene.PlayerStart;
            Host.Step(2);
            Assert.False(room.activeSelf);
            Assert.True(next.activeSelf);
            Assert.False(hide.activeSelf);
        }
    }
}
