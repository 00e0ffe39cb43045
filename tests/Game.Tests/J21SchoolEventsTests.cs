/*
 * Builds small school-event setups inside LoadMainScene callbacks (anglerfish on a table, a dance
 * floor, a shrine offering box, a ball goal game, a segway course, a jelly object and the scrub
 * collection quest), then moves the player, presses touch buttons or calls manager methods
 * directly and checks the results on the managers, the SystemManager canvases and the player. The
 * helpers share one pattern: Box and Point place trigger boxes and marker transforms, MovePlayer
 * teleports the player and steps twice so trigger enter and exit run, and Press and Talk push a
 * touch button and step. Tests that need the SystemManager take it from the value LoadMainScene
 * returns.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J21: school events and quests in the main scene.
    public class J21SchoolEventsTests : GameTest
    {
        /// <summary>
        /// A trigger box, placed at the scene root when no parent is given; size is the edge
        /// length, two units by default.
        /// </summary>
        static GameObject Box(string name, Vector3 position, GameObject parent = null, float size = 2f)
        {
            GameObject go = parent == null ? MainScene.Root(name) : MainScene.Child(name, parent);
            go.transform.position = position;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * size;
            return go;
        }

        /// <summary>
        /// A named marker child placed at a world position.
        /// </summary>
        static Transform Point(string name, Vector3 position, GameObject parent)
        {
            GameObject go = MainScene.Child(name, parent);
            go.transform.position = position;
            return go.transform;
        }

        // A touch button pressed for a frame, then one frame more.
        static void Press(string button)
        {
            Taps.Press(button);
            Host.Step();
        }

        /// <summary>
        /// Two steps after the teleport give the physics time to report the trigger entry or exit.
        /// </summary>
        static void MovePlayer(Vector3 position)
        {
            MainScene.Player.transform.position = position;
            Host.Step(2);
        }

        // The home-economics table with two anglerfish on it, in the school building.
        static GameObject[] Ankous()
        {
            MainScene.TrophyPopup();
            GameObject table = MainScene.Root("KateikaTable");
            table.transform.position = new Vector3(80f, 0f, 100f);
            // The table's collider is switched off.
            table.AddComponent<BoxCollider>().enabled = false;
            GameObject[] fish = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                fish[i] = MainScene.Child("Ankou" + i, table);
                // The fish sit one unit apart along the table's local x.
                fish[i].transform.localPosition = new Vector3(i, 0f, 0f);
                // The clips' animation events: the jump-ready clip ends in the jump, the jump clip in the bite.
                Animator animator = fish[i].AddComponent<Animator>();
                HostAnimator.AddEvent(animator, "JumpReady", "State", (int)AnkouAI.Anime.JumpReady, "Jumping");
                HostAnimator.AddEvent(animator, "Jump", "State", (int)AnkouAI.Anime.Jump, "EatHeadCheckT");
                fish[i].AddComponent<Rigidbody>();
                // A small solid box for hits, a 3-unit trigger sphere around the fish, and a
                // capsule that starts disabled.
                fish[i].AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
                fish[i].AddComponent<SphereCollider>().radius = 3f;
                fish[i].GetComponent<SphereCollider>().isTrigger = true;
                fish[i].AddComponent<CapsuleCollider>().enabled = false;
                fish[i].AddComponent<Health>();
                fish[i].AddComponent<AnkouAI>();
            }
            // The manager is added after the fish exist so MainScene.Set can hand it the finished
            // array.
            KateikaManager kateika = table.AddComponent<KateikaManager>();
            MainScene.Set(kateika, "Ankous", fish);
            MainScene.Set(kateika, "KnifeFork", new[] { MainScene.Child("KnifeFork", table) });
            return fish;
        }

        static void Kill(GameObject fish)
        {
            // 1000 damage with the player as attacker, then one step so the death is handled.
            fish.GetComponent<Health>().Damage(1000f, fish.transform.position, Vector3.zero, MainScene.Player);
            Host.Step();
        }

        [Fact]
        public void AnglerfishChaseThePlayerAndKillingThemAllClearsTheEvent()
        {
            GameObject[] fish = null;
            LoadMainScene(() => fish = Ankous());
            Vector3 start = fish[0].transform.position;
            // The player stands 2.5 units from the table, inside the fish's 3-unit trigger
            // spheres.
            MovePlayer(new Vector3(80f, 0f, 97.5f));
            Host.RunSeconds(1f);
            // After a second the first fish must be more than 0.3 units closer to the player than
            // where it started.
            Assert.True(Vector3.Distance(fish[0].transform.position, MainScene.Player.transform.position) < Vector3.Distance(start, MainScene.Player.transform.position) - 0.3f);
            Host.RunSeconds(3.5f);
            // Ready for a clip's length, each fish jumps onto the player's head.
            Transform head = MainScene.Player.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
            // Each fish ends up parented to the player's head bone, with its State set to EatHead.
            Assert.All(fish, f => Assert.Same(head, f.transform.parent));
            Assert.Equal((int)AnkouAI.Anime.EatHead, fish[0].GetComponent<Animator>().GetInteger("State"));

            Kill(fish[0]);
            Kill(fish[1]);
            // Clearing needs both fish killed by the player.
            Assert.True(KateikaManager.Instance.AnkouClearFlag);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Ankou));
            Host.RunSeconds(1f);
            Assert.False(fish[1].GetComponent<Animator>().enabled);
            // Precision 1 compares the z angle to 180 at one decimal place.
            Assert.Equal(180f, fish[1].transform.localEulerAngles.z, 1);
        }

        [Fact]
        public void AnglerfishKilledByTheLessonResetOrOnlyInPartDoNotClear()
        {
            GameObject[] fish = null;
            LoadMainScene(() => fish = Ankous());
            // The second fish's starting local position, to check that the reset puts it back.
            Vector3 home = fish[1].transform.localPosition;
            // Killing only one fish leaves the event uncleared.
            Kill(fish[1]);
            Assert.False(KateikaManager.Instance.AnkouClearFlag);

            // The cooking step kills the other fish, but deaths from it neither clear the event
            // nor give the trophy.
            KateikaManager.Instance.AnkouCookSet();
            Host.RunSeconds(1f);
            Assert.Equal(0f, fish[0].GetComponent<Health>().CurrentHealth);
            Assert.False(KateikaManager.Instance.AnkouClearFlag);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Ankou));

            // The reset puts the position back at once; health and the animator are checked after
            // one step.
            KateikaManager.Instance.AnkouLifeReset();
            Assert.Equal(home, fish[1].transform.localPosition);
            Host.Step();
            // Both fish are back to full health of 100 and can be killed again, which now clears
            // the event.
            Assert.All(fish, f => Assert.Equal(100f, f.GetComponent<Health>().CurrentHealth));
            Assert.True(fish[1].GetComponent<Animator>().enabled);
            Kill(fish[0]);
            Kill(fish[1]);
            Assert.True(KateikaManager.Instance.AnkouClearFlag);
        }

        [Fact]
        public void DancersOnTheFloorDanceToItsMusicUntilTheDanceEnds()
        {
            var floor = new Vector3(100f, 0f, 70f);
            // A 4 x 4 x 4 trigger box, so anything within two units of its centre is on the floor.
            LoadMainScene(() => Box("DanceFloor", floor, null, 4f).AddComponent<DanceTrigger>());
            GameObject a = MainScene.AddCharacter("DancerA", 30, new Vector3(60f, 0f, 60f));
            GameObject b = MainScene.AddCharacter("DancerB", 31, new Vector3(62f, 0f, 60f));
            // One step lets the dancers set up before the player arrives.
            Host.Step();
            MovePlayer(floor);
            // The player alone on the floor starts nothing.
            Assert.False(MainScene.System.m_CanvasEventNotice.activeSelf);
            a.transform.position = floor;
            Host.Step(2);
            // A dancer on the floor switches its AI off and plays the dance state, with the song's
            // notice and looping music.
            Assert.Equal("003_NOT01_Final_Short", a.GetComponent<GenericAnime>().GetBaseState());
            Assert.False(a.GetComponent<CharacterAI>().enabled);
            Assert.Equal("- Unite In The Sky -\n(C) UTJ/UCL", MainScene.System.m_EventNoticeText.text);
            AudioSource bgm = SoundManager.Instance.GetComponents<AudioSource>().First(s => s.loop);
            Assert.Equal("Unite In The Sky (short)", bgm.clip.name);
            Assert.True(bgm.isPlaying);
            // One unit to the right is still inside the floor's two-unit half width.
            b.transform.position = floor + Vector3.right;
            Host.Step(2);
            Assert.True(b.GetComponent<GenericAnime>().IsActive);

            // The dance is ended through the first dancer's AI.
            a.GetComponent<CharacterAI>().DanceEnd_AIActive();
            Host.Step();
            // The trigger is destroyed, which Unity's null comparison reports.
            Assert.True(DanceTrigger.Instance == null);
            Assert.False(bgm.isPlaying && bgm.clip.name == "Unite In The Sky (short)");
            Assert.True(a.GetComponent<CharacterAI>().enabled);
            Assert.False(a.GetComponent<GenericAnime>().IsActive);
        }

        [Fact]
        public void ShrineOfferingNeedsHundredYenAndActionPaysIt()
        {
            var shrine = new Vector3(100f, 0f, 60f);
            SystemManager sm = LoadMainScene(() => Box("Saisen", shrine).AddComponent<SaisenTrigger>());
            // The shared action prompt under the ability indicator texts.
            GameObject prompt = sm.m_AbilityIndicatorTexts.transform.Find("AbilityIndicatorShare").gameObject;
            // 99 is one short of the 100 the offering needs.
            sm.m_CharacterStatus.Money = 99;
            MovePlayer(shrine);
            Assert.False(sm.Action_SaisenON);
            // Pressing Action without enough money changes nothing.
            Press("Action");
            Assert.Equal(99, sm.m_CharacterStatus.Money);
            // Leaving the box so that walking back in fires the trigger again.
            MovePlayer(MainScene.PlayerStart);

            sm.m_CharacterStatus.Money = 150;
            MovePlayer(shrine);
            Assert.True(sm.Action_SaisenON);
            Assert.True(prompt.activeSelf);
            Press("Action");
            // 150 - 100 = 50 after paying.
            Assert.Equal(50, sm.m_CharacterStatus.Money);
            Assert.False(prompt.activeSelf);
            Assert.False(sm.Action_SaisenON);
            Assert.True(MainScene.Player.GetComponent<GenericAnime>().IsActive);
        }

        [Fact]
        public void BallGoalGameScoresOneGoalPerKickOffAndResetsWhenLeft()
        {
            OodamaManager oodama = null;
            GameObject startTrigger = null, start0 = null, start1 = null;
            SystemManager sm = LoadMainScene(() =>
            {
                GameObject go = MainScene.Root("Oodama");
                startTrigger = MainScene.Child("StartTrigger", go);
                // The start trigger begins switched off and is only shown while the player is
                // near.
                startTrigger.SetActive(false);
                start0 = Point("StartPoint0", new Vector3(120f, 0f, 300f), go).gameObject;
                start1 = Point("StartPoint1", new Vector3(122f, 0f, 300f), go).gameObject;
                oodama = go.AddComponent<OodamaManager>();
                MainScene.Set(oodama, "StartTrigger", startTrigger);
                MainScene.Set(oodama, "StartPoint", new[] { start0, start1 });
                MainScene.Set(oodama, "BombPoint", new Transform[0]);
                MainScene.Set(oodama, "Jirai", new GameObject[0]);
            });
            GameObject student = MainScene.AddCharacter("Student", 20, new Vector3(60f, 0f, 40f));
            // Students2_2 slot 0 is null, slot 1 the test's student.
            StudentManager.Instance.Students2_2 = new[] { null, student };
            Host.Step();
            Assert.False(startTrigger.activeSelf);
            MovePlayer(new Vector3(100f, 0f, 250f));
            Assert.True(startTrigger.activeSelf);

            // Starting the game hides the trigger, shows the score canvas and puts the player and
            // the student on the two start points.
            oodama.GameStart();
            Host.Step(2);
            Assert.False(startTrigger.activeSelf);
            Assert.True(sm.m_CanvasScore.activeSelf);
            Assert.Equal(start0.transform.position, MainScene.Player.transform.position);
            Assert.Equal(start1.transform.position, student.transform.position);

            MovePlayer(new Vector3(150f, 0f, 250f));
            student.transform.position = new Vector3(160f, 0f, 250f);
            // A goal for side 1 makes the score "0 - 1" and sends both back to their start points.
            oodama.Goal(1);
            Assert.Equal("0 - 1", sm.m_CanvasScoreText.text);
            Assert.Equal(start0.transform.position, MainScene.Player.transform.position);
            Assert.Equal(start1.transform.position, student.transform.position);
            // A second goal before the next kick-off is ignored.
            oodama.Goal(0);
            Assert.Equal("0 - 1", sm.m_CanvasScoreText.text);

            // Leaving the area and coming back resets the game, so a goal for side 0 now gives "1
            // - 0".
            MovePlayer(MainScene.PlayerStart);
            MovePlayer(new Vector3(100f, 0f, 250f));
            oodama.Goal(0);
            Assert.Equal("1 - 0", sm.m_CanvasScoreText.text);
        }

        [Fact]
        public void SegwayCourseStartsAtTriggerCountsCheckpointsFiresBombsAndGoals()
        {
            SyogaibutuManager course = null;
            GameObject startTrigger = null, start0 = null, segway = null;
            GameObject[] baria = null, check = null;
            LoadMainScene(() =>
            {
                GameObject go = MainScene.Root("Syogaibutu");
                startTrigger = Box("StartTrigger", new Vector3(100f, 0f, 220f), go);
                startTrigger.AddComponent<SegwayStartTrigger>();
                start0 = Point("StartPoint0", new Vector3(100f, 0f, 230f), go).gameObject;
                baria = new[] { MainScene.Child("Baria0", go), MainScene.Child("Baria1", go) };
                check = new[] { Box("Check0", new Vector3(100f, 0f, 260f), go), Box("Check1", new Vector3(100f, 0f, 290f), go) };
                foreach (GameObject c in check) c.AddComponent<SyogaibutuCheckPoint>();
                // The bomb template carries a Grenade, which the course copies onto its bomb
                // points.
                GameObject bomb = Host.MakeTemplate("Bomb");
                bomb.AddComponent<Rigidbody>();
                bomb.AddComponent<Grenade>();
                course = go.AddComponent<SyogaibutuManager>();
                MainScene.Set(course, "StartTrigger", startTrigger);
                MainScene.Set(course, "StartPoint", new[] { start0 });
                MainScene.Set(course, "Baria", baria);
                MainScene.Set(course, "Jirai", new[] { MainScene.Child("Jirai0", go) });
                MainScene.Set(course, "CheckPoint", check);
                MainScene.Set(course, "Bomb", bomb);
                // Nine bomb points, all at the same position.
                MainScene.Set(course, "BombPoint", Enumerable.Range(0, 9).Select(i => Point("BombPoint" + i, new Vector3(200f, 0f, 330f), go)).ToArray());

                segway = Box("Segway", new Vector3(100f, 0f, 231f));
                segway.tag = "Segway";
                SegwayController controller = segway.AddComponent<SegwayController>();
                controller.enabled = false;
                // The player character gets the ride ability: Action starts it and pressing Action
                // again stops it.
                SegwayRide ride = Host.FindAny("SystemManager").GetComponent<SystemManager>().m_Character.AddComponent<SegwayRide>();
                ride.StartType = Ability.AbilityStartType.ButtonDown;
                ride.StopType = Ability.AbilityStopType.ButtonToggle;
            });
            // -1 before the player has come near the course.
            Assert.Equal(-1, course.Checked);
            MovePlayer(new Vector3(100f, 0f, 210f));
            // Near the course: Checked becomes 0, barriers go up and the first checkpoint stays
            // hidden.
            Assert.Equal(0, course.Checked);
            Assert.True(baria.All(b => b.activeSelf));
            Assert.False(check[0].activeSelf);

            // Standing on the start trigger starts the run: the trigger hides, the first barrier
            // drops and the player goes to the start point.
            MovePlayer(new Vector3(100f, 0f, 220f));
            Assert.False(startTrigger.activeSelf);
            Assert.False(baria[0].activeSelf);
            Assert.Equal(start0.transform.position, MainScene.Player.transform.position);

            Press("Action");
            Assert.True(MainScene.Player.GetComponent<SegwayRide>().IsActive);
            Assert.True(check[0].activeSelf);
            // The segway is moved onto the first checkpoint rather than ridden there.
            segway.transform.position = check[0].transform.position;
            Host.Step(2);
            Assert.Equal(1, course.Checked);
            Assert.False(check[0].activeSelf);
            Assert.True(check[1].activeSelf);
            // Passing the checkpoint hides it, shows the next one and fires bombs; seven grenades
            // are then in the scene.
            Assert.Equal(7, Object.FindObjectsOfType<Grenade>().Length);

            segway.transform.position = check[1].transform.position;
            // Reaching the last checkpoint counts as the goal.
            Host.Step(2);
            Assert.True(course.Goaled);
            Press("Action");
            Assert.False(MainScene.Player.GetComponent<SegwayRide>().IsActive);

            // Leaving the course resets the count, the goal flag and the barriers.
            MovePlayer(MainScene.PlayerStart);
            Assert.Equal(-1, course.Checked);
            Assert.False(course.Goaled);
            Assert.True(baria.All(b => !b.activeSelf));
        }

        // The scrub quest's objects: the dialogue box, the choice canvas, the talk canvas, the
        // collection counter, particles and ScrubManager with ten spawn and ten clear points.
        static ScrubManager ScrubQuest()
        {
            MainScene.TrophyPopup();
            SystemManager sm = Host.FindAny("SystemManager").GetComponent<SystemManager>();
            GameObject serihu = MainScene.Root("CanvasSerihuLong");
            // The long dialogue box with its name and chat texts.
            CanvasSerihuLongManager longChat = serihu.AddComponent<CanvasSerihuLongManager>();
            longChat.Sname = MainScene.Child("Name", serihu).AddComponent<Text>();
            longChat.Schat = MainScene.Child("Chat", serihu).AddComponent<Text>();
            MainScene.Root("SentakuManager").AddComponent<SentakuManager>();
            // The camera gets the look-at components; the freeze starts disabled.
            sm.m_Camera.gameObject.AddComponent<UnityStandardAssets.Cameras.LookatTarget>();
            sm.m_Camera.gameObject.AddComponent<CameraLookAtTargetFreeze>().enabled = false;
            SentakusiCommandManager command = sm.m_CanvasCommand.AddComponent<SentakusiCommandManager>();
            command.TitleObj = MainScene.Child("Title", sm.m_CanvasCommand);
            command.Title = command.TitleObj.AddComponent<Text>();
            GameObject ok = MainScene.Child("Sentaku1", sm.m_CanvasCommand);
            MainScene.Child("Text", ok).AddComponent<Text>();
            ok.AddComponent<Image>();
            ButtonSentakuSi choice = ok.AddComponent<ButtonSentakuSi>();
            // The first choice button reports choice 1 when clicked.
            ok.AddComponent<Button>().onClick.AddListener(() => choice.OnSentakuPress(1));
            command.Sentakusi = new[] { ok.GetComponent<Button>() };
            TalkManager talk = sm.m_CanvasTalk.AddComponent<TalkManager>();
            MainScene.Set(talk, "OtherButton", MainScene.Child("OtherButton", sm.m_CanvasTalk));
            MainScene.Set(talk, "OtherText", MainScene.Child("OtherText", sm.m_CanvasTalk).AddComponent<Text>());
            GameObject back = MainScene.Child("TalkBack", sm.m_CanvasTalk);
            back.AddComponent<Image>();
            ButtonSentakuSi backChoice = back.AddComponent<ButtonSentakuSi>();
            // The back button reports choice 0 and then closes the talk.
            back.AddComponent<Button>().onClick.AddListener(() =>
            {
                backChoice.OnSentakuPress(0);
                sm.HideTalk();
            });

            GameObject counter = MainScene.Root("CanvasCollection");
            CollectionManager collection = counter.AddComponent<CollectionManager>();
            collection.CollectionObj = MainScene.Child("Collection", counter);
            // The collection counter starts hidden.
            collection.CollectionObj.SetActive(false);
            collection.titletxt = MainScene.Child("Title", collection.CollectionObj).AddComponent<Text>();
            collection.Numtxt = MainScene.Child("Num", collection.CollectionObj).AddComponent<Text>();
            collection.Maxtxt = MainScene.Child("Max", collection.CollectionObj).AddComponent<Text>();
            ParticleManager particles = MainScene.Root("ParticleManager").AddComponent<ParticleManager>();
            // Particle templates for the manager.
            particles.Fun = Host.MakeTemplate("Fun");
            particles.ZZZ = Host.MakeTemplate("ZZZ");
            particles.ZZZ.AddComponent<ParticleRemoverOnActiveFalse>();

            // The scrub template, registered as the "Character/ScrubChan" prefab that the quest
            // spawns.
            GameObject scrub = Host.MakeTemplate("ScrubChan");
            scrub.AddComponent<Rigidbody>();
            scrub.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
            scrub.AddComponent<CharaMove>();
            scrub.AddComponent<GetTriggerCollection>();
            Host.RegisterPrefab("Character/ScrubChan", scrub);
            GameObject go = MainScene.Root("ScrubManager");
            ScrubManager scrubs = go.AddComponent<ScrubManager>();
            // Ten spawn points along x from 20 to 110 in steps of 10, at z = 20.
            MainScene.Set(scrubs, "SpawnPoints", Enumerable.Range(0, 10).Select(i => Point("Spawn" + i, new Vector3(20f + i * 10f, 0f, 20f), go)).ToArray());
            // Ten clear points along x from 102 to 111, at z = 52.
            MainScene.Set(scrubs, "ScrubClearPoint", Enumerable.Range(0, 10).Select(i => Point("Clear" + i, new Vector3(102f + i, 0f, 52f), go)).ToArray());
            // A walk-on trigger box at (20, 0, 30), near the first spawn points.
            Box("ScrubWalkON", new Vector3(20f, 0f, 30f), go).AddComponent<ScrubWalkON>();
            return scrubs;
        }

        static void Talk()
        {
            // Six steps before the Talk press.
            Host.Step(6);
            Press("Talk");
        }

        [Fact]
        public void JellyWobbleOnAHardHitEndsAtTheObjectsOwnHeight()
        {
            GameObject jelly = null;
            LoadMainScene(() =>
            {
                jelly = MainScene.Root("Jelly");
                jelly.transform.position = MainScene.PlayerStart + new Vector3(0f, 0f, 5f);
                // The jelly starts at twice its normal height, 2 units tall.
                jelly.transform.localScale = new Vector3(1f, 2f, 1f);
                jelly.AddComponent<Rigidbody>();
                jelly.AddComponent<BoxCollider>();
                jelly.AddComponent<CharaMove>().JellyAnime = true;
                GameObject ball = MainScene.Root("Ball");
                // A ball 1.5 units in front, moving toward the jelly at 6 units per second, hits
                // it within the 30 steps below.
                ball.transform.position = jelly.transform.position + new Vector3(0f, 0f, 1.5f);
                ball.AddComponent<BoxCollider>();
                ball.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -6f);
            });
            // Starts at the full height, so any squash shows up as a smaller minimum.
            float low = 2f;
            for (int i = 0; i < 30; i++)
            {
                Host.Step();
                low = Mathf.Min(low, jelly.transform.localScale.y);
            }
            // Squashed to 0.66 of its height, then back to it.
            Assert.Equal(1.32f, low, 3);
            // After the wobble the height is back to exactly 2.
            Assert.Equal(2f, jelly.transform.localScale.y);
        }

        [Fact]
        public void BijuuMikeGivesTheScrubQuestAndPaysWhenAllTenAreCollected()
        {
            ScrubManager scrubs = null;
            SystemManager sm = LoadMainScene(() => scrubs = ScrubQuest());
            // Mike stands one unit from the player start, close enough to talk to.
            GameObject mike = MainScene.AddCharacter("BijuuMike", 40, MainScene.PlayerStart + new Vector3(0f, 0f, 1f));
            mike.AddComponent<ChatLongSetting>();
            // Money starts at zero so the reward can be checked exactly.
            sm.m_CharacterStatus.Money = 0;
            // The first talk opens the long dialogue and gives the trophy for finding Mike.
            Talk();
            Assert.True(CanvasSerihuLongManager.Instance.gameObject.activeSelf);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.FindBijuuMike));
            // The second talk brings up the quest's choice.
            Talk();
            Assert.Equal("I'm missing my scrub-chan", sm.m_CanvasCommand.GetComponent<SentakusiCommandManager>().Title.text);
            // Accepting the quest starts the collection run, shows 0/10 and spawns ten scrubs.
            Assert.True(Host.Tap("Sentaku1"));
            Host.RunSeconds(1f);
            Assert.True(TrophyManager.Instance.ScrubCollectRunning);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new[] { "0", "/10" }, new[] { CollectionManager.Instance.Numtxt.text, CollectionManager.Instance.Maxtxt.text });
            GameObject[] spawned = Object.FindObjectsOfType<GetTriggerCollection>().Select(g => g.gameObject).ToArray();
            Assert.Equal(10, spawned.Length);

            // Stepping onto the walk-on box sets the fourth scrub by x position walking forward.
            MovePlayer(new Vector3(20f, 0f, 30f));
            Assert.True(spawned.OrderBy(g => g.transform.position.x).ElementAt(3).GetComponent<CharaMove>().WalkForward);
            // Touching nine scrubs collects them, one at a time.
            foreach (GameObject scrub in spawned.Take(9))
                MovePlayer(scrub.transform.position);
            Assert.Equal("9", CollectionManager.Instance.Numtxt.text);
            MovePlayer(MainScene.PlayerStart);
            // Talking with nine of ten collected pays nothing and opens the talk canvas, which the
            // back button closes.
            Talk();
            Assert.Equal(0, sm.m_CharacterStatus.Money);
            Assert.True(sm.m_CanvasTalk.activeSelf);
            Assert.True(Host.Tap("TalkBack"));

            // The player touches the tenth scrub and steps one unit off it.
            MovePlayer(spawned[9].transform.position);
            MovePlayer(spawned[9].transform.position + Vector3.right);
            MovePlayer(MainScene.PlayerStart);
            Assert.Equal("10", CollectionManager.Instance.Numtxt.text);
            Talk();
            // The reward is 10000, given with the trophy, and the run stops.
            Assert.Equal(10000, sm.m_CharacterStatus.Money);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.ScrubCollect));
            Assert.False(TrophyManager.Instance.ScrubCollectRunning);
            Host.RunSeconds(1.5f);
            Assert.False(CollectionManager.Instance.CollectionObj.activeSelf);
            // Ten scrubs have DistantDestroy set and no longer carry a GetTriggerCollection.
            Assert.Equal(10, Object.FindObjectsOfType<CharaMove>().Count(m => m.DistantDestroy && m.GetComponent<GetTriggerCollection>() == null));
            Talk();
            // Talking again pays nothing more.
            Assert.Equal(10000, sm.m_CharacterStatus.Money);
        }
    }
}
