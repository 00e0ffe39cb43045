/*
 * Builds characters and props, in or out of the main scene, and steps the host with simulated
 * buttons and axes to check the movement abilities. The jetpack test links the pack, its fire and
 * the Fly ability to each other before the first step. The Segway and swim tests add abilities to
 * a Character built inactive and switch it on only once it is configured. Ability state is read
 * through IsActive and the animator's current state name, and the free-fly camera test reads its
 * rotation fields directly.
 */
using Start;
using JetPackFireN;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J28: jetpack flight, Segway riding, leaving the water, the free-fly camera.
    public class J28JetpackSegwaySwimTests : GameTest
    {
        // A character outside the main scene: controller, animator, body and the touch input.
        static GameObject Character(string tag)
        {
            // Kept inactive while its components are added, so they all start together when the
            // caller activates it after attaching its own abilities.
            var go = new GameObject("Chara");
            go.SetActive(false);
            go.tag = tag;
            go.AddComponent<Animator>();
            go.AddComponent<AnimatorMonitor>();
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<RigidbodyCharacterController>();
            go.AddComponent<ControlFreak2Input>();
            go.AddComponent<ControllerHandler>();
            return go;
        }

        // A touch button pressed for a frame, then one frame more.
        static void Press(string button)
        {
            Taps.Press(button);
            Host.Step();
        }

        [Fact]
        public void JetpackButtonOpensPackLightsFireFliesAndClosesAgain()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            // With the camera facing +z and snapped in place, "Vertical" input pushes the player
            // along +z, which the distance checks below rely on.
            Camera.main.transform.rotation = Quaternion.identity;
            Camera.main.GetComponent<CameraController>().ImmediatePosition();
            GameObject packObj = MainScene.Child("JetPack", player);
            // The closed pack sits at zero scale, and opening is measured by it reaching one.
            packObj.transform.localScale = Vector3.zero;
            packObj.AddComponent<SkinnedMeshRenderer>();
            var pack = packObj.AddComponent<JetPackOpenClose>();
            GameObject fireObj = MainScene.Child("JetFire", packObj);
            var fire = fireObj.AddComponent<JetPackFire>();
            fire.m_JetPack = pack;
            pack.m_JetPackFire = fire;
            var fly = player.GetComponent<Fly>();
            // Fly starts on the press of the "JetPack" input and stops on a second press.
            fly.StartType = Ability.AbilityStartType.ButtonDown;
            fly.StopType = Ability.AbilityStopType.ButtonToggle;
            fly.InputName = "JetPack";
            fly.SetJetPack(fire, pack);
            // Two frames to settle; the fire must still be off before the first press.
            Host.Step(2);
            Assert.False(fireObj.activeSelf);

            Press("JetPack");
            Assert.True(fly.IsActive);
            // Starting to fly lifts the player off the ground on the same frame.
            Assert.False(player.GetComponent<RigidbodyCharacterController>().Grounded);
            Host.RunSeconds(0.5f);
            Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fly"));
            Assert.Equal(Vector3.one, packObj.transform.localScale);
            Assert.True(fireObj.activeSelf);
            Assert.Equal(JetPackFire.state_Weak, fire.state);

            // Holding Jump with full forward input for one second must raise and advance the
            // player by 4 to 6 units each and switch to the strong fire.
            Vector3 start = player.transform.position;
            HostInput.SetButton("Jump", true);
            HostInput.SetAxis("Vertical", 1f);
            Host.RunSeconds(1f);
            HostInput.SetAxis("Vertical", 0f);
            Assert.Equal(JetPackFire.state_Strong, fire.state);
            // The strong fire puts the flame back at rest: the weak loop's endless punch is over.
            Assert.Equal(Vector3.zero, fireObj.transform.localPosition);
            Assert.InRange(player.transform.position.y - start.y, 4f, 6f);
            Assert.InRange(player.transform.position.z - start.z, 4f, 6f);
            HostInput.SetButton("Jump", false);
            Host.Step();
            // Letting go of Jump drops back to the weak fire on the next frame.
            Assert.Equal(JetPackFire.state_Weak, fire.state);
            float height = player.transform.position.y;
            Host.RunSeconds(0.5f);
            // With the weak fire the height holds to three decimals for half a second, so the
            // player hovers instead of falling.
            Assert.Equal(height, player.transform.position.y, 3);

            Press("JetPack");
            Assert.False(fly.IsActive);
            Assert.True(player.GetComponent<RigidbodyCharacterController>().Grounded);
            // Closing plays out over time: after 1.5 seconds the fire is off, the pack is back at
            // zero scale and its component is disabled.
            Host.RunSeconds(1.5f);
            Assert.False(fireObj.activeSelf);
            Assert.Equal(JetPackFire.state_OFF, fire.state);
            Assert.Equal(Vector3.zero, packObj.transform.localScale);
            Assert.False(pack.enabled);
        }

        [Fact]
        public void SegwayIsMountedByActionDrivenByStickAndLeftByAction()
        {
            // Configured while inactive; its 2-unit trigger box centred at z = 1 reaches the
            // character, which starts at the origin, so Action can mount it.
            var segwayObj = new GameObject("Segway");
            segwayObj.SetActive(false);
            segwayObj.tag = "Segway";
            segwayObj.transform.position = new Vector3(0, 0, 1);
            var box = segwayObj.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            var segway = segwayObj.AddComponent<SegwayController>();
            segway.RidePoint = MainScene.Child("RidePoint", segwayObj).transform;
            segway.RidePoint.localPosition = new Vector3(0, 0.3f, 0);
            // Disabled until mounted; mounting must enable it and dismounting must disable it
            // again.
            segway.enabled = false;
            segwayObj.SetActive(true);
            GameObject player = Character("Player");
            var ride = player.AddComponent<SegwayRide>();
            ride.StartType = Ability.AbilityStartType.ButtonDown;
            ride.StopType = Ability.AbilityStopType.ButtonToggle;
            player.SetActive(true);
            Host.Step(2);

            Press("Action");
            Assert.True(ride.IsActive);
            Assert.Same(player, segway.RidingCharacter);
            Assert.True(segway.enabled);
            // Mounting parents the player to the ride point so it travels with the Segway.
            Assert.Same(segway.RidePoint, player.transform.parent);
            HostInput.SetAxis("Vertical", 1f);
            Host.RunSeconds(1f);
            HostInput.SetAxis("Vertical", 0f);
            Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Segway"));
            // One second of forward stick must move the Segway more than half a unit past its
            // start at z = 1.
            Assert.True(segwayObj.transform.position.z > 1.5f);
            Assert.Equal(segway.RidePoint.position, player.transform.position);

            // A second Action press dismounts: the Segway is freed and disabled, and the player is
            // unparented with its collider on and its body non-kinematic again.
            Press("Action");
            Assert.False(ride.IsActive);
            Assert.Null(segway.RidingCharacter);
            Assert.False(segway.enabled);
            Assert.Null(player.transform.parent);
            Assert.True(player.GetComponent<CapsuleCollider>().enabled);
            Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void SegwayWontStartWhileTakenOrFlying()
        {
            var segwayObj = new GameObject("Segway");
            segwayObj.tag = "Segway";
            segwayObj.AddComponent<BoxCollider>().isTrigger = true;
            var segway = segwayObj.AddComponent<SegwayController>();
            segway.enabled = false;
            GameObject player = Character("Player");
            var ride = player.AddComponent<SegwayRide>();
            var fly = player.AddComponent<Fly>();
            player.SetActive(true);
            Host.Step(2);
            var controller = player.GetComponent<RigidbodyCharacterController>();

            // Any occupant, not only this player, keeps the ride ability from starting.
            segway.RidingCharacter = segwayObj;
            Assert.False(controller.TryStartAbility(ride));
            segway.RidingCharacter = null;
            // Flying also blocks riding, and once Fly is stopped the same call succeeds.
            Assert.True(controller.TryStartAbility(fly));
            Assert.False(controller.TryStartAbility(ride));
            controller.TryStopAbility(fly);
            Assert.True(controller.TryStartAbility(ride));
        }

        [Fact]
        public void FriendSwimsInTheSeaAndStopsSwimmingAtTheShoreTrigger()
        {
            // The water box spans z from -10 to 10, so the start at z = -3 is inside it.
            GameObject friend = Character("Character 1");
            friend.transform.position = new Vector3(0, 0, -3);
            var swim = friend.AddComponent<Swim>();
            friend.SetActive(true);
            var sea = new GameObject("Sea");
            sea.layer = LayerMask.NameToLayer("Water");
            var water = sea.AddComponent<BoxCollider>();
            water.isTrigger = true;
            water.size = new Vector3(20, 2, 20);
            var shore = new GameObject("Shore");
            shore.transform.position = new Vector3(0, 0, 3);
            shore.AddComponent<BoxCollider>().isTrigger = true;
            shore.AddComponent<SwimUnActive>();
            // Ten frames let the water trigger start swimming and the animator reach the "Swim"
            // state.
            Host.Step(10);
            Assert.True(swim.IsActive);
            Assert.True(friend.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Swim"));

            // The shore point is still inside the water box, so it is the shore trigger, not
            // leaving the water, that ends swimming.
            friend.transform.position = new Vector3(0, 0, 3);
            Host.Step(2);
            Assert.False(swim.IsActive);
        }

        [Fact]
        public void PlayerInTheSeaGetsTheSwimControlsAndTheWalkingOnesBackOnLeaving()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            var sea = new GameObject("Sea");
            sea.layer = LayerMask.NameToLayer("Water");
            // The sea sits 10 units ahead of the start and is 4 deep in z, spanning 8 to 12 units
            // out, so the player starts outside it.
            sea.transform.position = MainScene.PlayerStart + new Vector3(0, 0, 10);
            var water = sea.AddComponent<BoxCollider>();
            water.isTrigger = true;
            water.size = new Vector3(20, 2, 4);
            Host.Step(2);
            Assert.True(sm.CF2_ButtonJump.activeSelf);

            // Entering the water swaps the controls: the jump, fire and jetpack buttons hide and
            // dive shows.
            player.transform.position = sea.transform.position;
            Host.Step(2);
            Assert.True(player.GetComponent<Swim>().IsActive);
            Assert.False(sm.CF2_ButtonJump.activeSelf);
            Assert.False(sm.CF2_ButtonFire.activeSelf);
            Assert.False(sm.CF2_ButtonJetPack.activeSelf);
            Assert.True(sm.CF2_ButtonDive.activeSelf);

            // Back at the start the swim ends, jump and fire return and dive hides.
            player.transform.position = MainScene.PlayerStart;
            Host.Step(2);
            Assert.False(player.GetComponent<Swim>().IsActive);
            Assert.True(sm.CF2_ButtonJump.activeSelf);
            Assert.True(sm.CF2_ButtonFire.activeSelf);
            Assert.False(sm.CF2_ButtonDive.activeSelf);
        }

        [Fact]
        public void FreeFlyCameraTurnsByMouseClampsPitchAndPushesAlongView()
        {
            var cam = new GameObject("FlyCamera");
            var body = cam.AddComponent<Rigidbody>();
            var deko = cam.AddComponent<FlyDeko>();
            // Ten frames at Mouse X 6 give rotationX 900, which is 15 per input unit per frame;
            // Mouse Y 1 at that rate would reach 150, so rotationY stops at 90 and the view points
            // straight up.
            HostInput.SetAxis("Mouse X", 6f);
            HostInput.SetAxis("Mouse Y", 1f);
            Host.Step(10);
            HostInput.SetAxis("Mouse X", 0f);
            HostInput.SetAxis("Mouse Y", 0f);
            Assert.Equal(90f, deko.rotationY);
            Assert.Equal(900f, deko.rotationX);
            Assert.Equal(1f, cam.transform.forward.y, 3);

            // With pitch reset to level, a forward push must move the body along the view
            // direction.
            deko.rotationY = 0;
            HostInput.SetAxis("Vertical", 1f);
            Host.Step(1);
            HostInput.SetAxis("Vertical", 0f);
            Host.Step(1);
            Assert.True(body.velocity.magnitude > 0f);
            Assert.True(Vector3.Dot(body.velocity.normalized, cam.transform.forward) > 0.99f);
        }
    }
}
