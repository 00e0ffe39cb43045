/*
 * Loads the main scene or builds bare objects, then steps the host to check what is shown and what
 * sleeps. Area furniture follows a trigger hit by the camera, and a character's heavy components
 * follow whether its body renderer is drawn. An object flagged for Android is checked on this
 * non-Android host, and a room's contents follow the player's body collider.
 */
using Start;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J30: areas shown and hidden as the player moves; characters out of sight sleep.
    public class J30AreaVisibilityTests : GameTest
    {
        static readonly Vector3 HomeAoi = new Vector3(300f, 0f, 300f);

        [Fact]
        public void CameraEnteringAnAreaShowsItsFurnitureAndLeavingHidesIt()
        {
            SystemManager sm = LoadMainScene(() =>
            {
                GameObject camera = Host.FindAny("Main Camera");
                // A collider with a kinematic rigidbody lets the camera set off the area's trigger
                // as it moves with the player.
                camera.AddComponent<SphereCollider>().radius = 0.3f;
                camera.AddComponent<Rigidbody>().isKinematic = true;
                GameObject area = MainScene.Root("EnterAreaHomeAoi");
                area.transform.position = HomeAoi;
                area.AddComponent<BoxCollider>().size = new Vector3(30f, 20f, 30f);
                area.GetComponent<BoxCollider>().isTrigger = true;
                // The AreaName matches the scene's Mesh_HomeAoiKagu group, which stays hidden
                // until the camera enters.
                area.AddComponent<EnterArea>().AreaName = "HomeAoiKagu";
            });
            Host.Step(2);
            Assert.False(sm.Mesh_HomeAoiKagu.activeSelf);

            MainScene.Player.transform.position = HomeAoi;
            // Two seconds let the camera follow the moved player into the 30 by 30 area.
            Host.RunSeconds(2f);
            Assert.True(sm.Mesh_HomeAoiKagu.activeSelf);
            Assert.False(sm.Mesh_HomeBokuKagu.activeSelf);

            MainScene.Player.transform.position = MainScene.PlayerStart;
            Host.RunSeconds(2f);
            Assert.False(sm.Mesh_HomeAoiKagu.activeSelf);
        }

        [Fact]
        public void CharacterOutOfSightSleepsAndWalksOnFasterUntilSeenAgain()
        {
            LoadMainScene();
            GameObject npc = MainScene.AddCharacter("Npc", 20, new Vector3(120f, 0f, 50f));
            var body = npc.GetComponentInChildren<SkinnedMeshRenderer>();
            // Only characters with AnimatorStop set go to sleep when unseen; the player below sets
            // it too and still keeps its animator.
            body.GetComponent<IsRendered>().AnimatorStop = true;
            var agent = npc.GetComponent<UnityEngine.AI.NavMeshAgent>();
            agent.speed = 2f;
            agent.SetDestination(new Vector3(120f, 0f, 150f));
            Host.Step(2);
            Assert.True(body.GetComponent<IsRendered>()._isRendered);

            // Turning the renderer off makes the character unseen on the next frame.
            body.enabled = false;
            Host.Step();
            var rigidbody = npc.GetComponent<Rigidbody>();
            Assert.False(npc.GetComponent<Animator>().enabled);
            Assert.False(npc.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().enabled);
            Assert.False(npc.GetComponent<Opsive.ThirdPersonController.NavMeshAgentBridge>().enabled);
            Assert.False(npc.GetComponent<CapsuleCollider>().enabled);
            // While asleep it walks at 8 instead of 2 with physics frozen, so it covers 8 units in
            // z in one second.
            Assert.Equal(8f, agent.speed);
            Assert.Equal(RigidbodyConstraints.FreezeAll, rigidbody.constraints);
            float z = npc.transform.position.z;
            Host.RunSeconds(1f);
            Assert.Equal(z + 8f, npc.transform.position.z, 0);

            body.enabled = true;
            Host.Step();
            Assert.True(npc.GetComponent<Animator>().enabled);
            Assert.True(npc.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().enabled);
            Assert.True(npc.GetComponent<CapsuleCollider>().enabled);
            Assert.Equal(2f, agent.speed);
            // Seen again, it gets back speed 2 and rotation-only constraints.
            Assert.Equal(RigidbodyConstraints.FreezeRotation, rigidbody.constraints);

            // Out of sight again until it has arrived: seen with no path left, it walks at 2 again.
            body.enabled = false;
            // From about z = 58 the goal at z = 150 is about 92 units away, under 12 seconds at
            // speed 8, so 15 seconds is enough to arrive.
            Host.RunSeconds(15f);
            Assert.False(agent.hasPath);
            body.enabled = true;
            Host.Step();
            Assert.Equal(2f, agent.speed);

            var player = MainScene.Player.GetComponentInChildren<IsRendered>();
            player.AnimatorStop = true;
            player.GetComponent<SkinnedMeshRenderer>().enabled = false;
            Host.Step();
            Assert.False(player._isRendered);
            // The player keeps its animator running even when unseen with AnimatorStop set.
            Assert.True(MainScene.Player.GetComponent<Animator>().enabled);
        }

        [Fact]
        public void ObjectHiddenOnAndroidStaysOnOtherPlatforms()
        {
            var sign = new GameObject("AndroidOnlyHidden");
            sign.SetActive(false);
            MainScene.Set(sign.AddComponent<HidebyOS>(), "Android", true);
            sign.SetActive(true);
            Host.Step();
            // The host is not Android, so the flag must leave the object active.
            Assert.NotEqual(RuntimePlatform.Android, Application.platform);
            Assert.True(sign.activeSelf);
        }

        [Fact]
        public void RoomShowsItsObjectsOnlyWhileThePlayersBodyIsInside()
        {
            var room = new GameObject("EnterVisibleRoom");
            room.AddComponent<BoxCollider>().size = new Vector3(10, 4, 10);
            room.GetComponent<BoxCollider>().isTrigger = true;
            EnterVisibleTriggerS trigger = room.AddComponent<EnterVisibleTriggerS>();
            trigger.Objs = new[] { new GameObject("Desk"), new GameObject("Shelf") };
            var sensor = new GameObject("PlayerSensor");
            sensor.tag = "Player";
            sensor.transform.position = new Vector3(30, 0, 0);
            sensor.AddComponent<SphereCollider>().isTrigger = true;
            // The rigidbody lets the sensor's trigger meet the room trigger.
            sensor.AddComponent<Rigidbody>();
            var player = new GameObject("Player");
            player.tag = "Player";
            player.transform.position = new Vector3(-30, 0, 0);
            player.AddComponent<CapsuleCollider>();
            player.AddComponent<Rigidbody>();
            Host.Step(2);
            Assert.False(trigger.Objs[0].activeSelf);

            sensor.transform.position = Vector3.zero;
            Host.Step();
            // The sensor alone inside does not show the room, only the player's non-trigger
            // capsule does; when the sensor leaves first the room stays shown until the body
            // leaves too.
            Assert.False(trigger.Objs[1].activeSelf);
            player.transform.position = Vector3.zero;
            Host.Step();
            Assert.True(trigger.Objs[0].activeSelf && trigger.Objs[1].activeSelf);
            sensor.transform.position = new Vector3(30, 0, 0);
            Host.Step();
            Assert.True(trigger.Objs[0].activeSelf);
            player.transform.position = new Vector3(-30, 0, 0);
            Host.Step();
            Assert.False(trigger.Objs[0].activeSelf || trigger.Objs[1].activeSelf);
        }
    }
}
