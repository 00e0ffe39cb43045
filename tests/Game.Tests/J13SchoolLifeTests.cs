/*
 * Checks daily routines driven by timetables built in code: each CharacterAI_Set holds blocks of
 * hours, each block a CharacterAI_Time with its steps, and StudentManager hands the lesson set to
 * the class 1-1 student that Load adds with ID 3. Tests move GameTime into a block's hours, run
 * the scene and check the current step title, position, seat and movement. Further tests cover a
 * teacher's own plan, the student count button, sliding and swinging doors, and waking after a
 * knock-out. The home and gate fields are filled by Commuter, which Load calls through its
 * callback, so they hold points only after a Load that used Commuter.
 */
using System;
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J13: school life: students follow their timetables (commute, lessons) and take their seats.
    public class J13SchoolLifeTests : GameTest
    {
        /// <summary>
        /// Seconds are always 0; the tests treat GameTime as seconds of the day, so T(8, 30) is
        /// 30600.
        /// </summary>
        static CharacterAI_Time.Times T(int h, int m) { return new CharacterAI_Time.Times(h, m, 0); }

        // One timetable step as the inspector holds it (arrays empty, not null); a route makes it a walk.
        static CharacterAI_Time.NextMove Move(string title, CharacterAI.MoveMode mode, params Transform[] route)
        {
            // Patrol is on only when a route is given, so Move("Club", Goto, a, b) patrols from a
            // to b, while a step with no points has Patrol false.
            return new CharacterAI_Time.NextMove
            {
                title = title, MoveMode = mode, Purpose = CharacterAI.PurposeMode.Student, PatrolPoint = route,
                Patrol = route.Length > 0, PatrolLoop = false, patrolMode = CharacterAI.PatrolMode.Point,
                Chatstrs = new string[0], BeginTimes = T(0, 0), EndTimes = T(0, 0), week = new CharacterAI_Time.Week(),
            };
        }

        // A schedule set as the scene holds it: one child per block of steps, with the block's hours.
        static CharacterAI_Set Set(string name, params (CharacterAI_Time.Times begin, CharacterAI_Time.Times end, CharacterAI_Time.NextMove[] moves)[] blocks)
        {
            GameObject root = MainScene.Root(name);
            CharacterAI_Set set = root.AddComponent<CharacterAI_Set>();
            // Block i becomes child name_i, so three blocks under "AISet1_1_Mon" make
            // AISet1_1_Mon_0 to _2; a call with no blocks gives an empty AItime array, a timetable
            // with nothing in it.
            set.AItime = blocks.Select((b, i) =>
            {
                CharacterAI_Time time = MainScene.Child(name + "_" + i, root).AddComponent<CharacterAI_Time>();
                time.SetNextMove(b.moves);
                return new CharacterAI_Set.CharacterAI_TimeExt { AItime = time, BeginTimeE = b.begin, EndTimeE = b.end };
            }).ToArray();
            return set;
        }

        static Transform Point(string name, Vector3 offset)
        {
            GameObject p = MainScene.Root(name);
            // Points are placed relative to MainScene.PlayerStart, like the characters.
            p.transform.position = MainScene.PlayerStart + offset;
            return p.transform;
        }

        // The main scene with the classroom chairs and one class 1-1 student (ID 3, hence chair 3)
        // whose class timetable (and commute, if any) sets() builds; StudentManager starts it.
        static SystemManager Load(Func<(CharacterAI_Set commute, CharacterAI_Set lessons)> sets, out GameObject student)
        {
            GameObject sato = null;
            SystemManager sm = LoadMainScene(() =>
            {
                // tsvDatas gets an empty list only when null, so data already loaded is kept.
                if (TSVReader.tsvDatas == null) TSVReader.tsvDatas = new System.Collections.Generic.List<string[]>();
                ChairManager chairs = MainScene.Root("ChairManager").AddComponent<ChairManager>();
                // Five chairs 2 units apart: chair i is at (2i, 0, 20) from the start, so chair 3
                // is at (6, 0, 20).
                chairs.ClassroomChair = Enumerable.Range(0, 5).Select(i =>
                {
                    GameObject c = Point("Chair1_1_" + i, new Vector3(2f * i, 0f, 20f)).gameObject;
                    c.AddComponent<BoxCollider>();
                    return c.AddComponent<SitObject>();
                }).ToArray();
                // sets() runs after the chairs exist and before the student and StudentManager's
                // lists are filled, so its points and sets are in the scene by then.
                var (commute, lessons) = sets();
                StudentManager st = Host.FindAny("GameManagers").GetComponent<StudentManager>();
                sato = MainScene.AddCharacter("Sato", 3, MainScene.PlayerStart);
                // The commute component is added only when a commute set is given; the other tests
                // pass null and have lessons only.
                if (commute != null) sato.AddComponent<GotoSchoolAIset>().GotoSchoolAI = commute;
                sato.GetComponent<CharacterAI>().enabled = true;
                st.Students1_1 = new[] { sato };
                // All seven AISet1_1 slots hold the same lessons set, so whichever slot is used,
                // the student gets these lessons.
                MainScene.Set(st, "AISet1_1", Enumerable.Repeat(lessons, 7).ToArray());
            });
            student = sato;
            return sm;
        }

        /// <summary>
        /// Distance on the ground plane, ignoring height: a at (3, 5, 4) and b at the origin gives
        /// 5.
        /// </summary>
        static float Flat(GameObject a, Transform b)
        {
            Vector3 d = a.transform.position - b.position;
            return new Vector2(d.x, d.z).magnitude;
        }

        Transform home, gate;

        // Commute from home to the school gate from 7:00; lesson in the classroom (own seat) from 8:30.
        (CharacterAI_Set, CharacterAI_Set) Commuter()
        {
            home = Point("HomeSato", new Vector3(-10f, 0f, 0f));
            gate = Point("SchoolGate", new Vector3(0f, 0f, 10f));
            CharacterAI_Time.NextMove lesson = Move("Goto_Classroom", CharacterAI.MoveMode.GotoSeatAuto);
            lesson.nextActionMode = CharacterAI.ActionMode.Sit;
            return (Set("GotoSchool_Sato", (T(7, 0), T(8, 30), new[] { Move("GotoSchool", CharacterAI.MoveMode.Goto, home, gate) })),
                    Set("AISet1_1_Mon", (T(8, 30), T(9, 30), new[] { lesson })));
        }

        [Fact]
        public void AStudentWalksToSchoolByItsTimetableAndSitsInItsClassroomSeatForTheLesson()
        {
            SystemManager sm = Load(Commuter, out GameObject sato);
            CharacterAI ai = sato.GetComponent<CharacterAI>();
            // Right after loading, the student is on the commute step and stands at home, the
            // route's first point.
            Assert.Equal("GotoSchool", ai.AItitle);
            Assert.True(Flat(sato, home) < 0.5f);

            Host.RunSeconds(5f);
            // After 5 s it has left home but is not yet at the gate; after 20 s in all it has
            // arrived, with no move left and not seated.
            Assert.True(Flat(sato, home) > 1f && Flat(sato, gate) > 2f);
            Host.RunSeconds(15f);
            Assert.True(Flat(sato, gate) < 1.3f);
            Assert.Equal(CharacterAI.MoveMode.None, ai.isMoveMode);
            Assert.False(ai.m_Sit.IsActive);

            // 30590 is 10 s before 8:30 (30600); within 5 s the lesson step takes over and the
            // student sits on chair 3, matching its ID.
            sm.GameTime = 30590f;
            Host.RunSeconds(5f);
            Assert.Equal("Goto_Classroom", ai.AItitle);
            SitObject chair3 = ChairManager.Instance.ClassroomChair[3];
            Assert.True(ai.m_Sit.IsActive);
            Assert.Same(chair3, ai.m_Sit.m_SitObject);
            Assert.True(Flat(sato, chair3.transform) < 0.5f);
        }

        [Fact]
        public void AnUnfinishedStepHoldsUntilTimeIsSkippedThenTheOpenStepStartsAtItsRoute()
        {
            Transform start = null, far = null, clubA = null, clubB = null;
            SystemManager sm = Load(() =>
            {
                start = Point("Start", new Vector3(-10f, 0f, 0f));
                far = Point("Far", new Vector3(-10f, 0f, 300f));
                clubA = Point("ClubA", new Vector3(30f, 0f, 0f));
                clubB = Point("ClubB", new Vector3(30f, 0f, 20f));
                return (null, Set("AISet1_1_Mon",
                    (T(6, 0), T(7, 0), new[] { Move("Early", CharacterAI.MoveMode.Goto, clubB, clubA) }),
                    (T(7, 0), T(9, 0), new[] { Move("Walk", CharacterAI.MoveMode.Goto, start, far) }),
                    (T(7, 30), T(9, 0), new[] { Move("Club", CharacterAI.MoveMode.Goto, clubA, clubB) })));
            }, out GameObject sato);
            CharacterAI ai = sato.GetComponent<CharacterAI>();
            // Loading lands in Walk's block, so the student starts at Start.
            Assert.Equal("Walk", ai.AItitle);
            Assert.True(Flat(sato, start) < 0.5f);
            Host.RunSeconds(2f);
            // 28000 is 7:46:40, inside Club's hours, yet the unfinished Walk keeps its place.
            sm.GameTime = 28000f;
            Host.RunSeconds(10f);
            Assert.Equal("Walk", ai.AItitle);

            // The next-time button moves GameTime to 31200 (8:40); the open Club step then starts
            // near ClubA, its route's first point, and patrols.
            Assert.True(Host.Tap("NextTimeButton"));
            Assert.Equal(31200f, sm.GameTime, 0);
            Host.RunSeconds(6f);
            Assert.Equal("Club", ai.AItitle);
            Assert.True(Flat(sato, clubA) < 5f);
            Assert.True(ai.Patrol);
        }

        // Turning to a point's heading ends on that heading, whatever the angle; a club-chair step
        // for one who has no club chair gives way to the next step.
        [Fact]
        public void AStudentTurnsToFaceTheBoardThenWithNoClubChairGoesOnToItsNextStep()
        {
            Transform board = null, clubA = null, clubB = null;
            SystemManager sm = Load(() =>
            {
                board = Point("Board", new Vector3(0f, 0f, 5f));
                // The yaw is checked below after rounding to whole degrees.
                board.rotation = Quaternion.Euler(0f, 37f, 0f);
                clubA = Point("ClubA", new Vector3(30f, 0f, 0f));
                clubB = Point("ClubB", new Vector3(30f, 0f, 20f));
                CharacterAI_Time.NextMove turn = Move("FaceBoard", CharacterAI.MoveMode.Action);
                turn.actionMode = CharacterAI.ActionMode.RotateToTargetRotation;
                turn.Agent_Target = board;
                return (null, Set("AISet1_1_Mon",
                    (T(7, 0), T(9, 0), new[] { turn }),
                    (T(7, 30), T(9, 0), new[] { Move("ClubSeat", CharacterAI.MoveMode.SitClubSeat) }),
                    (T(7, 30), T(9, 0), new[] { Move("Club", CharacterAI.MoveMode.Goto, clubA, clubB) })));
            }, out GameObject sato);
            CharacterAI ai = sato.GetComponent<CharacterAI>();
            Assert.Equal("FaceBoard", ai.AItitle);
            Host.RunSeconds(4f);
            // After 4 s the turn is done: action mode back to None and yaw at 37 degrees.
            Assert.Equal(CharacterAI.ActionMode.None, ai.isActionMode);
            Assert.Equal(37f, sato.transform.eulerAngles.y, 0);

            // 7:30: the club step finds no club chair and hands over to the walk.
            sm.GameTime = 27010f;
            // 27010 is ten seconds past 7:30 (27000), so both 7:30 blocks are open.
            Host.RunSeconds(1f);
            Assert.Equal("Club", ai.AItitle);
            Assert.True(ai.Patrol);
        }

        // A teacher carries its own timetable; its day may open with the lesson at the teacher's desk.
        [Fact]
        public void ATeacherWhoseDayOpensAtTheTeachersDeskTakesItsPlaceThere()
        {
            // The student's lesson set has no blocks; only the teacher's plan matters here.
            Load(() => (null, Set("AISet1_1_Mon")), out _);
            Transform desk = Point("KyodanC", new Vector3(5f, 0f, 20f));
            CharacterAI_Time.NextMove teach = Move("Begin_Teach", CharacterAI.MoveMode.Idle);
            teach.StartPoint = desk;
            CharacterAI_Set plan = Set("SenseiPlan", (T(7, 0), T(9, 0), new[] { teach }));
            GameObject prefab = MainScene.AddCharacter("Sensei_Ito", 100, MainScene.PlayerStart + new Vector3(0f, 0f, -5f));
            // An inactive template gives an inactive copy, so Awake and Start of the copy's
            // components wait until SetActive(true), by which time its CharacterAI_Set already
            // holds the plan.
            prefab.SetActive(false);
            prefab.AddComponent<CharacterAI_Set>().AItime = plan.AItime;
            GameObject ito = UnityEngine.Object.Instantiate(prefab);
            UnityEngine.Object.Destroy(prefab);
            ito.SetActive(true);
            ito.GetComponent<CharacterAI>().enabled = true;
            Host.RunSeconds(6f);
            Assert.Equal("Begin_Teach", ito.GetComponent<CharacterAI>().AItitle);
            // After 6 s the teacher is on Begin_Teach and standing at the desk, its StartPoint.
            Assert.True(Flat(ito, desk) < 0.5f);
        }

        [Fact]
        public void TappingTheStudentCountDownToTheFewestLevelLeavesThreePupilsOfClass2_2()
        {
            Load(() => (null, Set("AISet1_1_Mon")), out _);
            // New GameObjects start active, so the three left active after four taps, indices 1, 5
            // and 15 of 16, were kept by the manager.
            GameObject[] pupils = Enumerable.Range(0, 16).Select(i => new GameObject("Pupil2_2_" + i)).ToArray();
            StudentManager.Instance.Students2_2 = pupils;
            MainScene.Button("StudentsMinus", b => b.OnClick_StudentsMinus());
            for (int i = 0; i < 4; i++) Assert.True(Host.Tap("StudentsMinus"));
            Assert.Equal(StudentManager.HowMany.VeryLittle, StudentManager.Instance.NumberOfStudents);
            Assert.Equal(new[] { 1, 5, 15 }, Enumerable.Range(0, 16).Where(i => pupils[i].activeSelf));
        }

        static DoorOpen Door(string name, Vector3 offset)
        {
            // A sliding door: a trigger box whose leaf, child DoorL, moves along local X; the
            // tests read DoorL's local position or angle to tell open from shut.
            GameObject d = new GameObject(name);
            d.transform.position = MainScene.PlayerStart + offset;
            d.AddComponent<BoxCollider>().isTrigger = true;
            DoorOpen door = d.AddComponent<DoorOpen>();
            door.DoorL = MainScene.Child("DoorL", d);
            door.moveXYZ = DoorOpen.XYZ.X;
            return door;
        }

        [Fact]
        public void ClassroomDoorsSlideOpenWhileAnyoneIsInTheDoorwayAndEachClosesAfterItsLastWalker()
        {
            SystemManager sm = Load(() => (null, Set("AISet1_1_Mon")), out _);
            GameObject player = sm.m_Character;
            GameObject ken = MainScene.AddCharacter("Ken", 30, MainScene.PlayerStart + new Vector3(0f, 0f, -20f));
            GameObject mika = MainScene.AddCharacter("Mika", 20, MainScene.PlayerStart + new Vector3(0f, 0f, -30f));
            DoorOpen[] doors = { Door("DoorA", new Vector3(0f, 0f, 30f)), Door("DoorB", new Vector3(10f, 0f, 30f)), Door("DoorC", new Vector3(20f, 0f, 30f)) };
            // One step with everyone away from the doors before they are moved in.
            Host.Step();
            player.transform.position = doors[0].transform.position;
            ken.transform.position = doors[1].transform.position;
            mika.transform.position = doors[2].transform.position;
            Host.RunSeconds(1f);
            // A leaf sits at local x 1 while someone is in its doorway and slides back to 0 when
            // it is empty.
            Assert.Equal(new[] { 1f, 1f, 1f }, doors.Select(d => d.DoorL.transform.localPosition.x));

            player.transform.position = doors[1].transform.position;
            Host.RunSeconds(1f);
            // Moving the player from A to B shuts A; B now holds two walkers.
            Assert.Equal(0f, doors[0].DoorL.transform.localPosition.x, 3);
            ken.transform.position += new Vector3(0f, 0f, 10f);
            mika.transform.position += new Vector3(0f, 0f, 10f);
            Host.RunSeconds(1f);
            // Ken leaves B but the player is still in it, so only B stays open and C shuts with
            // Mika gone; the player's exit then closes B too.
            Assert.Equal(new[] { 0f, 1f, 0f }, doors.Select(d => d.DoorL.transform.localPosition.x));
            player.transform.position += new Vector3(0f, 0f, 10f);
            Host.RunSeconds(1f);
            Assert.All(doors, d => Assert.Equal(0f, d.DoorL.transform.localPosition.x, 3));
        }

        // A swing door whose walker vanished inside it (no exit message) closes by itself.
        [Fact]
        public void ASwingDoorLeftOpenByAWalkerWhoVanishedInItClosesAfterItsWait()
        {
            Load(() => (null, Set("AISet1_1_Mon")), out _);
            GameObject ken = MainScene.AddCharacter("Ken", 30, MainScene.PlayerStart + new Vector3(0f, 0f, -20f));
            DoorOpen door = Door("DoorA", new Vector3(0f, 0f, 30f));
            // Rotating about Y, the open leaf reads 95 degrees.
            door.openType = DoorOpen.OpenType.Rotate;
            door.moveXYZ = DoorOpen.XYZ.Y;
            Host.Step();
            ken.transform.position = door.transform.position;
            Host.RunSeconds(1f);
            Assert.Equal(95f, door.DoorL.transform.localEulerAngles.y, 3);
            ken.SetActive(false);
            // Deactivated inside the box, Ken never leaves it, so the door returning to 0 after 15
            // s comes from its own wait.
            Host.RunSeconds(15f);
            Assert.Equal(0f, door.DoorL.transform.localEulerAngles.y, 3);
        }

        [Fact]
        public void AKnockedOutStudentWakesAtHomeOnlyOnTheNextMorningAndCommutesAgain()
        {
            SystemManager sm = Load(Commuter, out GameObject sato);
            CharacterAI ai = sato.GetComponent<CharacterAI>();
            sato.GetComponent<CharacterStatus>().ClassRoom = 11;
            ai.WakeupON = true;
            Host.RunSeconds(3f);
            Health health = sato.GetComponent<Health>();
            health.Damage(500f, sato.transform.position, Vector3.zero, sm.m_Character);
            // 86360 is 40 s before midnight (86400): the day is still 0 after 2 s and 1 after 5 s,
            // and the student stays down through the change of day.
            sm.GameTime = 86360f;
            Host.RunSeconds(2f);
            Assert.Equal(0, sm.day);
            Assert.False(health.IsAlive());
            Host.RunSeconds(3f);
            Assert.Equal(1, sm.day);
            Assert.False(health.IsAlive());

            // 25500 is 7:05, inside the 7:00 commute block: the student is revived at home and
            // within 5 s is walking toward the gate.
            sm.GameTime = 25500f;
            Host.RunSeconds(0.2f);
            Assert.True(health.IsAlive());
            Assert.True(Flat(sato, home) < 1f);
            Host.RunSeconds(5f);
            Assert.Equal("GotoSchool", ai.AItitle);
            Assert.True(Flat(sato, home) > 1f && Flat(sato, gate) < 12f);
        }
    }
}
