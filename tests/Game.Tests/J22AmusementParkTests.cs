/*
 * Tests for the amusement park rides: a balloon that takes riders aboard and flies them between
 * points, a switch whose menu steps a ride's speed, cup stages that hold riders, a rotating stage
 * that seats riders, and swans that show near the pond. Each test builds its objects in code,
 * moves riders in and out of colliders, steps the host, and checks parents, positions, enabled
 * flags and speeds. Body and Rider are the shared builders, giving a box collider and a tagged
 * capsule with a rigidbody.
 */
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J22: the amusement park rides, started by the riders' colliders.
    public class J22AmusementParkTests : GameTest
    {
        /// <summary>
        /// Builds a box-collider object at a position; trigger decides whether riders pass through
        /// it or collide with it, and a zero size is used for move points that only mark a place.
        /// </summary>
        static GameObject Body(string name, Vector3 at, Vector3 size, bool trigger)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        /// <summary>
        /// The object gets the tag as both its name and its tag, so ride code that checks for
        /// "Player" or "Character 1" sees it; the Rigidbody lets Unity send trigger and collision
        /// events between the capsule and static ride colliders.
        /// </summary>
        static GameObject Rider(string tag, Vector3 at)
        {
            var go = new GameObject(tag);
            go.tag = tag;
            go.transform.position = at;
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<Rigidbody>();
            return go;
        }

        [Fact]
        public void BalloonCarriesItsRiderAlongItsPointsThenStops()
        {
            Host.Boot(typeof(SettingManager).Assembly);
            ParticleManager particles = new GameObject("ParticleManager").AddComponent<ParticleManager>();
            particles.Fire = Host.MakeTemplate("Fire");
            // The template needs a ParticleSystem so the fire effect spawned under FireTrm can be
            // checked as playing.
            particles.Fire.AddComponent<ParticleSystem>();
            GameObject balloon = Body("Kikyu", Vector3.zero, new Vector3(4, 4, 4), true);
            Transform fireTrm = new GameObject("FireTrm").transform;
            fireTrm.SetParent(balloon.transform, false);
            YuenchiKikyuMove move = balloon.AddComponent<YuenchiKikyuMove>();
            // Starts disabled; the test expects a boarding rider to switch it on within 1.5
            // seconds.
            move.enabled = false;
            // The path runs from the start at the origin up 6 to P0, then 6 along x to P1, 12
            // units in all.
            MainScene.Set(move, "MovePoints", new[] { Body("P0", new Vector3(0, 6, 0), Vector3.zero, true).transform, Body("P1", new Vector3(6, 6, 0), Vector3.zero, true).transform });
            MainScene.Set(move, "speed", 3f);
            MainScene.Set(move, "FireTrm", fireTrm);
            // Ten units away, outside the 4-unit box, so the first steps settle with nobody
            // aboard.
            GameObject player = Rider("Player", new Vector3(10, 0, 0));
            Host.Step(2);

            // Inside the box, half a unit off centre, which boards the player and makes the
            // balloon its parent.
            player.transform.position = new Vector3(0.5f, 0, 0);
            Host.Step(2);
            Assert.Same(balloon.transform, player.transform.parent);
            Host.RunSeconds(1.5f);
            Assert.True(move.enabled);
            Assert.True(fireTrm.GetChild(0).GetComponent<ParticleSystem>().isPlaying);

            // With 6.5 seconds gone the balloon has reached P1 and switched itself off; the
            // player, still its child, keeps its 0.5 offset, giving 6 + 0.5 on x, and the fire
            // effect has been removed.
            Host.RunSeconds(5f);
            Assert.False(move.enabled);
            Assert.Equal(new Vector3(6, 6, 0), balloon.transform.position);
            Assert.Equal(new Vector3(6.5f, 6, 0), player.transform.position);
            Assert.Equal(0, fireTrm.childCount);
            // Outside the box the player leaves and is unparented.
            player.transform.position = new Vector3(20, 6, 0);
            Host.Step(2);
            Assert.Null(player.transform.parent);

            // More riders than the balloon has places come aboard and leave in turn.
            for (int i = 0; i <= 10; i++)
            {
                // Eleven riders (i from 0 to 10), each spawned at the balloon, board and leave
                // before the next one comes.
                GameObject rider = Rider("Character 1", balloon.transform.position);
                Host.Step(2);
                Assert.Same(balloon.transform, rider.transform.parent);
                rider.transform.position = new Vector3(20, 6, 0);
                Host.Step(2);
                Assert.Null(rider.transform.parent);
            }
        }

        [Fact]
        public void SpeedSwitchMenuStepsTheRideWithinItsLimits()
        {
            // The main scene is loaded with the choice menus built, so entering the switch can
            // open the command canvas.
            SystemManager sm = LoadMainScene(ChoiceMenus.Build);
            var ride = new GameObject("CupRide");
            AnimeRotate rotate = ride.AddComponent<AnimeRotate>();
            rotate.speed = 1f;
            Animator animator = ride.AddComponent<Animator>();
            var at = new Vector3(150, 0, 50);
            // Placed away from the player start, so each Choose walks in for a fresh trigger entry
            // and back out.
            var speed = Body("SpeedSwitch", at, Vector3.one, true).AddComponent<YuenchiSwitchSpeedTrigger>();
            speed.Max = 15f;
            MainScene.Set(speed, "m_AnimeRotate", rotate);
            MainScene.Set(speed, "Aclips", new[] { animator });
            Host.Step();

            // One menu round: entering shows the command canvas, the tap closes it, and returning
            // to the start lets the next entry trigger again.
            void Choose(string button)
            {
                MainScene.Player.transform.position = at;
                Host.Step();
                Assert.True(sm.m_CanvasCommand.activeSelf);
                Assert.True(Host.Tap(button));
                Host.Step();
                Assert.False(sm.m_CanvasCommand.activeSelf);
                MainScene.Player.transform.position = MainScene.PlayerStart;
                Host.Step();
            }
            // From a starting speed of 1, one Choice1 sets both the rotation and the animator
            // speed to 5.
            Choose("Choice1");
            Assert.Equal(5f, rotate.speed);
            Assert.Equal(5f, animator.speed);
            // Three more Choice1 presses end at Max, 15, and go no higher.
            for (int i = 0; i < 3; i++) Choose("Choice1");
            Assert.Equal(15f, rotate.speed);
            // Four Choice2 presses from 15 end at the lower limit of 0, after which the ride's
            // rotation no longer changes.
            for (int i = 0; i < 4; i++) Choose("Choice2");
            Assert.Equal(0f, animator.speed);
            Quaternion stopped = ride.transform.rotation;
            Host.Step(3);
            Assert.Equal(stopped, ride.transform.rotation);
        }

        [Fact]
        public void CupKeepsRidersOnTheHighestStageUntilTheyLeaveOrAreReset()
        {
            // These arrays are static and shared, so they are replaced before the test so that
            // state left by other tests cannot carry over.
            CupDodaiColls.Hits = new int[10, 10];
            CupDodaiColls.hitChara = new GameObject[10];
            var cup = new GameObject("Cup");
            var upperCup = new GameObject("UpperCup");
            // Solid 4x1x4 stages: stage 0 spans y -0.5 to 0.5 and stage 1 spans 1.5 to 2.5.
            GameObject[] stages = { Body("Stage0", Vector3.zero, new Vector3(4, 1, 4), false), Body("Stage1", new Vector3(0, 2, 0), new Vector3(4, 1, 4), false) };
            stages[0].transform.SetParent(cup.transform);
            // Riders are expected to be parented to Cup or UpperCup, the stages' parents, not to
            // the stages.
            stages[1].transform.SetParent(upperCup.transform);
            for (int i = 0; i < 2; i++) stages[i].AddComponent<CupDodaiColls>().Stage = i;
            // The launcher spans x 2.5 to 3.5 and y -0.2 to 0.8.
            Body("Launcher", new Vector3(3, 0.3f, 0), Vector3.one, false).AddComponent<CupDodaiColReset>();

            GameObject rider = Rider("Character 1", new Vector3(0, 5, 0));
            Host.Step();
            // The default capsule is 2 high: at y 2 it spans 1 to 3 and touches only stage 1; at y
            // 1.2 it spans 0.2 to 2.2 and touches both, yet the higher stage still wins.
            foreach (float y in new[] { 2f, 1.2f })
            {
                rider.transform.position = new Vector3(0, y, 0);
                Host.Step();
                Assert.Same(upperCup.transform, rider.transform.parent);
            }
            // At y 5 the capsule touches no stage, so the rider is let go.
            rider.transform.position = new Vector3(0, 5, 0);
            Host.Step();
            Assert.Null(rider.transform.parent);

            // At y 0.3 the capsule reaches 1.3, below stage 1, so only stage 0 holds it.
            rider.transform.position = new Vector3(0, 0.3f, 0);
            Host.Step();
            Assert.Same(cup.transform, rider.transform.parent);
            // At x 2.4 the capsule, radius 0.5, touches both stage 0 and the launcher; the rider
            // is still let go and its slot in hitChara is cleared.
            rider.transform.position = new Vector3(2.4f, 0.3f, 0);
            Host.Step(2);
            Assert.Null(rider.transform.parent);
            Assert.Null(CupDodaiColls.hitChara[0]);
        }

        [Fact]
        public void RotatingStageSeatsRidersAndTurnsOnlyWhileOccupied()
        {
            GameObject stage = Body("RollingStage", Vector3.zero, new Vector3(6, 2, 6), true);
            RollingEnterTrigger rolling = stage.AddComponent<RollingEnterTrigger>();
            var riders = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                riders[i] = Rider("Character 1", new Vector3(20 + 5 * i, 0, 0));
                // The seating code works through these character components, so each rider carries
                // them.
                riders[i].AddComponent<Animator>();
                riders[i].AddComponent<AnimatorMonitor>();
                riders[i].AddComponent<RigidbodyCharacterController>();
                riders[i].AddComponent<GenericAnime>();
                riders[i].AddComponent<CharacterStatus>();
            }
            Host.Step(3);
            // Nobody is on the stage yet, so it stays switched off.
            Assert.False(rolling.enabled);

            riders[0].transform.position = new Vector3(1, 0, 1);
            Host.Step();
            riders[1].transform.position = new Vector3(-1, 0, 1);
            Host.Step();
            Assert.Same(stage.transform, riders[1].transform.parent);
            // The first rider took the centre, so the second gets the seat half a unit along x.
            Assert.Equal(new Vector3(0.5f, 0, 0), riders[1].transform.localPosition);
            var anime = riders[0].GetComponent<GenericAnime>();
            // A seated rider plays the "RollingStage" base state.
            Assert.Equal("RollingStage", anime.IsActive ? anime.GetBaseState() : null);
            Host.Step(3);
            Assert.NotEqual(0f, stage.transform.eulerAngles.y);

            riders[0].transform.position = new Vector3(20, 0, 0);
            Host.Step();
            Assert.Null(riders[0].transform.parent);
            Assert.False(anime.IsActive);
            // One rider is still on, so the stage stays switched on.
            Assert.True(rolling.enabled);
            // Back on, she takes the free centre, not her friend's place.
            riders[0].transform.position = new Vector3(1, 0, 1);
            Host.Step();
            Assert.Same(stage.transform, riders[0].transform.parent);
            Assert.Equal(Vector3.zero, riders[0].transform.localPosition);
            riders[0].transform.position = new Vector3(20, 0, 0);
            Host.Step();
            Assert.Null(riders[0].transform.parent);
            riders[1].transform.position = new Vector3(25, 0, 0);
            Host.Step();
            // With both riders off the stage switches off and its angle stays where it stopped.
            Assert.False(rolling.enabled);
            float stopped = stage.transform.eulerAngles.y;
            Host.Step(3);
            Assert.Equal(stopped, stage.transform.eulerAngles.y);
        }

        [Fact]
        public void SwansComeOutWhileThePlayerIsAtThePondAndRiddenOnesStay()
        {
            var swans = new GameObject[3];
            // Runs during the scene load: three hidden swans under GameManagers, each with no sit
            // points and one Sitting flag, handed to the SwanManager.
            SystemManager sm = LoadMainScene(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    swans[i] = MainScene.Child("Swan" + i, Host.FindAny("GameManagers"));
                    SitObject seat = swans[i].AddComponent<SitObject>();
                    seat.SitPoints = new Transform[0];
                    MainScene.Set(seat, "Sitting", new bool[1]);
                    swans[i].SetActive(false);
                }
                MainScene.Set(Host.FindAny("GameManagers").GetComponent<SwanManager>(), "SwanS", swans);
            });
            Host.RunSeconds(1.5f);
            Assert.False(swans[0].activeSelf);

            // The asserts that follow expect this position to bring every swan out.
            MainScene.Player.transform.position = new Vector3(-200f, 8f, -100f);
            Host.RunSeconds(1.5f);
            Assert.True(swans[0].activeSelf && swans[1].activeSelf && swans[2].activeSelf);
            // Marks swan 1 as ridden, so it stays out when the player leaves.
            MainScene.Set(swans[1].GetComponent<SitObject>(), "Sitting", new[] { true });
            MainScene.Player.transform.position = MainScene.PlayerStart;
            Host.RunSeconds(1.5f);
            Assert.False(swans[0].activeSelf || swans[2].activeSelf);
            Assert.True(swans[1].activeSelf);
        }
    }
}
