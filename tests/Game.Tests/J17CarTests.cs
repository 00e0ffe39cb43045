/*
 * Exercises the car systems as whole-scene play: most tests load the main scene, give the player a
 * driving or riding ability, build a vehicle from components and then feed touch buttons, input
 * axes and keys through the host, stepping frames before asserting on physics, parenting, HUD
 * objects and the camera. Car assembles one component layout, so that entering, damage, repair,
 * water and reset all act on the same car. Before each button press, the tests step frames after
 * creating or moving objects, which gives trigger callbacks a physics step to fire. The nitro test
 * builds a lone car without loading the scene.
 */
using EVP;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Integrations.EVP;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J17: getting in and driving a car, hitting people, damage and repair, the sea, car effects.
    public class J17CarTests : GameTest
    {
        // A touch button pressed for a frame, then one frame more.
        static void Press(string button)
        {
            // The step after the press runs the frame that reads the button, so the caller's
            // assertions see its effect rather than the state before it.
            Taps.Press(button);
            Host.Step();
        }

        // The player's car as the town holds it: EVP parts, CarAttack/CarHealth, a seat and a door
        // trigger (tagged "Car", two levels below the car) on the visible body.
        static GameObject Car(Vector3 position)
        {
            var car = new GameObject("SedanCar1");
            // The object stays inactive while its components are added and fields set, so their
            // Awake and OnEnable run only at activation, with MaxHealth, the smoke and the seat
            // already in place.
            car.SetActive(false);
            car.tag = "Car";
            car.layer = LayerMask.NameToLayer("Vehicle");
            car.transform.position = position;
            car.AddComponent<Rigidbody>();
            car.AddComponent<VehicleController>();
            car.AddComponent<VehicleStandardInput>();
            car.AddComponent<VehicleAudio>();
            car.AddComponent<VehicleDisabler>();
            car.AddComponent<VehicleTireEffects>();
            car.AddComponent<VehicleDamage>();
            car.AddComponent<IsMyCar>();
            // The mask has only the Player layer's bit: for layer index n it is 1 << n.
            MainScene.Set(car.AddComponent<CarAttack>(), "m_AttackLayer", (LayerMask)(1 << LayerMask.NameToLayer("Player")));
            var health = car.AddComponent<CarHealth>();
            // Full health of 300 is what the repair and reset assertions expect back; the damage
            // test reaches zero with 250 then 100.
            health.MaxHealth = 300;
            health.DamagedEffectON = true;
            GameObject smoke = MainScene.Child("Smoke", car);
            // The smoke object is switched off after being handed over, so the damage test finds
            // the particle system with GetComponentInChildren(true), which includes inactive
            // children.
            MainScene.Set(health, "DamagedSmoke", smoke.AddComponent<ParticleSystem>());
            smoke.SetActive(false);
            var seat = car.AddComponent<CarSitPoint>();
            seat.m_SitPosR = MainScene.Child("SeatR", car).transform;
            // The driving test asserts that the player's world position equals this seat's, which
            // is 0.4 to the side of and 0.5 above the car's origin.
            seat.m_SitPosR.localPosition = new Vector3(0.4f, 0.5f, 0);
            GameObject body = MainScene.Child("Body", car);
            body.AddComponent<MeshRenderer>();
            body.AddComponent<IsRendered>().isCar = true;
            GameObject hull = MainScene.Child("Hull", body);
            hull.tag = "Car";
            var box = hull.AddComponent<BoxCollider>();
            // The solid hull box is 2 wide, 1.5 high and 4 long, lifted 0.75 so its base sits at
            // the car's origin.
            box.size = new Vector3(2, 1.5f, 4);
            box.center = new Vector3(0, 0.75f, 0);
            GameObject door = MainScene.Child("Door", body);
            door.tag = "Car";
            // The door trigger is 5 by 5 around the car's origin, reaching 2.5 on each side, so
            // with the car 2 units from the start the player at the start stands inside it.
            var trigger = door.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(5, 2, 5);
            car.SetActive(true);
            return car;
        }

        /// <summary>
        /// Adds the driving ability with press-to-start and toggle-to-stop, so one Action press
        /// enters and the next leaves; the camera controller is added to the main camera so the
        /// test can check that its target becomes the car.
        /// </summary>
        static DriveEdyVehicle Driver(GameObject player)
        {
            Camera.main.gameObject.AddComponent<VehicleCameraController>();
            var drive = player.AddComponent<DriveEdyVehicle>();
            drive.StartType = Ability.AbilityStartType.ButtonDown;
            drive.StopType = Ability.AbilityStopType.ButtonToggle;
            return drive;
        }

        /// <summary>
        /// Entering parents the player to the seat, hands the scene manager this car's controller,
        /// makes the car's body non-kinematic, swaps the joystick for the gas pedal and speed
        /// canvas, and widens the field of view from 40 to 50.
        /// </summary>
        [Fact]
        public void PlayerGetsInDrivesWithTheStickAndGetsOut()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            DriveEdyVehicle drive = Driver(player);
            GameObject car = Car(MainScene.PlayerStart + new Vector3(2, 0, 0));
            var seat = car.GetComponent<CarSitPoint>().m_SitPosR;
            // Two frames let the door trigger register the player before the press.
            Host.Step(2);

            Press("Action");
            Assert.True(drive.IsActive);
            Assert.Same(seat, player.transform.parent);
            Assert.Same(car.GetComponent<VehicleController>(), sm.m_Vehicle);
            Assert.True(car.GetComponent<VehicleStandardInput>().enabled);
            Assert.False(car.GetComponent<Rigidbody>().isKinematic);
            Assert.True(sm.m_CanvasCarSpeed.activeSelf);
            Assert.True(sm.CF2_ButtonGasPedal.activeSelf);
            Assert.False(sm.CF2_MoveJoyStick.activeSelf);
            Assert.Equal(50f, Camera.main.fieldOfView);
            Assert.Same(car.transform, Camera.main.GetComponent<VehicleCameraController>().target);

            // One second at full forward has to carry the car more than 3 units along z; the axis
            // goes back to zero before leaving.
            HostInput.SetAxis("Vertical", 1f);
            Host.RunSeconds(1f);
            HostInput.SetAxis("Vertical", 0f);
            Assert.True(car.transform.position.z > MainScene.PlayerStart.z + 3f);
            // Exact equality holds because the player is a child of the seat while driving.
            Assert.Equal(seat.position, player.transform.position);

            // The second press toggles the ability off. The player is unparented with its collider
            // and physics back, the car is frozen as kinematic with input off, and the HUD and
            // field of view return.
            Press("Action");
            Assert.False(drive.IsActive);
            Assert.Null(player.transform.parent);
            Assert.True(player.GetComponent<CapsuleCollider>().enabled);
            Assert.False(player.GetComponent<Rigidbody>().isKinematic);
            Assert.True(car.GetComponent<Rigidbody>().isKinematic);
            Assert.False(car.GetComponent<VehicleStandardInput>().enabled);
            Assert.False(sm.m_CanvasCarSpeed.activeSelf);
            Assert.True(sm.CF2_MoveJoyStick.activeSelf);
            Assert.Equal(40f, Camera.main.fieldOfView);
        }

        /// <summary>
        /// The car is built 30 units away, outside the door range, while its audio and tire-effect
        /// components are destroyed. It is then moved beside the player, entered and left without
        /// them.
        /// </summary>
        [Fact]
        public void CarWithoutAudioOrTireEffectsIsDrivenAndLeft()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            DriveEdyVehicle drive = Driver(player);
            GameObject car = Car(MainScene.PlayerStart + new Vector3(30, 0, 0));
            Host.Step(2);
            // Destroy completes at the end of the frame, so frames are stepped before the car is
            // moved next to the player.
            Object.Destroy(car.GetComponent<VehicleAudio>());
            Object.Destroy(car.GetComponent<VehicleTireEffects>());
            Host.Step(2);
            car.transform.position = MainScene.PlayerStart + new Vector3(2, 0, 0);
            Host.Step(2);

            Press("Action");
            Assert.True(drive.IsActive);
            Assert.Same(car.GetComponent<VehicleController>(), sm.m_Vehicle);
            Assert.Equal(50f, Camera.main.fieldOfView);

            Press("Action");
            Assert.False(drive.IsActive);
            // Once the driver has left, the car's attack reports the car itself as the attacker.
            Assert.Same(car, car.GetComponent<CarAttack>().GetAttacker());
            Assert.Equal(40f, Camera.main.fieldOfView);
        }

        // Beside one car after leaving the door of a second, entered later: the second is not taken
        // from afar, and the first is taken once its door is entered again.
        [Fact]
        public void LeavingTheLaterCarsDoorDoesNotSeatThePlayerInItFromAfar()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            DriveEdyVehicle drive = Driver(player);
            GameObject near = Car(MainScene.PlayerStart + new Vector3(2, 0, 0));
            Host.Step(2);
            // The second car's door spans z 1.5 to 6.5 from the start and overlaps the first car's
            // door, which spans z -2.5 to 2.5.
            Car(MainScene.PlayerStart + new Vector3(2, 0, 4));
            // At z 2 the player is inside both doors.
            player.transform.position = MainScene.PlayerStart + new Vector3(0, 0, 2);
            Host.Step(2);
            // At z -1 the player has left the second car's door and is inside only the first
            // car's.
            player.transform.position = MainScene.PlayerStart + new Vector3(0, 0, -1);
            Host.Step(2);

            // This press seats the player in neither car.
            Press("Action");
            Assert.False(drive.IsActive);
            // At x -5 the player is outside both doors, since the first starts at x -0.5. Walking
            // back enters the first door afresh, and the next press seats the player in that car.
            player.transform.position = MainScene.PlayerStart + new Vector3(-5, 0, -1);
            Host.Step(2);
            player.transform.position = MainScene.PlayerStart + new Vector3(0, 0, -1);
            Host.Step(2);
            Press("Action");
            Assert.True(drive.IsActive);
            Assert.Same(near.GetComponent<VehicleController>(), sm.m_Vehicle);
        }

        [Fact]
        public void CarHitsPeopleBurnsOutIsRepairedForMoneySinksAndIsReset()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            DriveEdyVehicle drive = Driver(player);
            GameObject car = Car(MainScene.PlayerStart + new Vector3(2, 0, 0));
            var health = car.GetComponent<CarHealth>();
            Host.Step(2);
            Press("Action");
            Assert.True(drive.IsActive);

            // A walker ahead is run over at speed; the car takes the blows.
            GameObject walker = MainScene.AddCharacter("Walker", 20, car.transform.position + new Vector3(0, 0, 8));
            walker.tag = "Untagged";
            HostInput.SetAxis("Vertical", 1f);
            Host.RunSeconds(2f);
            HostInput.SetAxis("Vertical", 0f);
            Assert.True(walker.GetComponent<Health>().CurrentHealth < 100f);

            // 250 of 300 leaves 50 and starts the smoke. The next 100 brings health to zero, which
            // throws the driver out, sets the broken flag and freezes the car.
            health.Damage(250, car.transform.position, Vector3.zero, 0, player, null);
            Assert.True(health.GetComponentInChildren<ParticleSystem>(true).isPlaying);
            health.Damage(100, car.transform.position, Vector3.zero, 0, player, null);
            Assert.False(drive.IsActive);
            Assert.True(car.GetComponent<VehicleController>().BrokenFlag);
            Assert.True(car.GetComponent<Rigidbody>().isKinematic);
            Host.Step(2);
            // A broken car cannot be entered.
            Press("Action");
            Assert.False(drive.IsActive);

            var status = player.GetComponent<CharacterStatus>();
            // 2000 is short of the 3000 the repair takes below. The first repair trigger therefore
            // leaves money, health and the broken flag as they were, and shows the localized
            // not-enough-money message.
            status.Money = 2000;
            Host.RunSeconds(3f);
            var repair = new GameObject("CarRepair");
            repair.transform.position = car.transform.position;
            repair.AddComponent<BoxCollider>().isTrigger = true;
            repair.AddComponent<CarRepairTrigger>();
            Host.Step(2);
            Assert.Equal(2000, status.Money);
            Assert.Contains(Localize.Instance.FindKey("You dont have enough money"), sm.m_MessageText.text);
            Assert.Equal(0f, health.CurrentHealth);
            Assert.True(car.GetComponent<VehicleController>().BrokenFlag);

            status.Money = 5000;
            // Switching the trigger off and back on lets the car enter it anew. With 5000 the
            // repair takes 3000, leaving 2000, and restores the full 300 and an unbroken
            // controller.
            repair.SetActive(false);
            Host.RunSeconds(5f);
            repair.SetActive(true);
            Host.Step(2);
            Assert.Equal(2000, status.Money);
            Assert.Equal(300f, health.CurrentHealth);
            Assert.False(car.GetComponent<VehicleController>().BrokenFlag);
            Assert.Contains("-￥3000", sm.m_MessageText.text);

            // A water trigger placed on the car zeroes its health and sets the broken flag at
            // once.
            var sea = new GameObject("Sea");
            sea.transform.position = car.transform.position;
            sea.AddComponent<BoxCollider>().isTrigger = true;
            sea.AddComponent<CarWaterTrigger>();
            Host.Step(2);
            Assert.Equal(0f, health.CurrentHealth);
            Assert.True(car.GetComponent<VehicleController>().BrokenFlag);

            // The free reset from the settings screen brings the car back to its spot, whole.
            MainScene.Set(CarManager.Instance, "MyCars", new[] { car });
            // The button calls OnClick_CarRepair with index 0, and MyCars holds only this car.
            MainScene.Button("CarResetButton", b => b.OnClick_CarRepair(0));
            Assert.True(Host.Tap("CarResetButton"));
            // The reset moves the car to a fixed spot, restores full health, clears the broken
            // flag and re-enables the controller.
            Assert.Equal(new Vector3(288.2f, -0.015f, 4.3f), car.transform.position);
            Assert.Equal(300f, health.CurrentHealth);
            Assert.False(car.GetComponent<VehicleController>().BrokenFlag);
            Assert.True(car.GetComponent<VehicleController>().enabled);
        }

        [Fact]
        public void NitroBrakeLightAndSkidmarksFollowTheirCar()
        {
            var car = new GameObject("PlayCar");
            car.SetActive(false);
            car.AddComponent<Rigidbody>();
            var nitro = car.AddComponent<VehicleNitro>();
            nitro.maxVelocity = 12f;
            var playerCar = car.AddComponent<PlayCar.PlayerCar>();
            playerCar.power = 0f;
            playerCar.frontLeftWheel = MainScene.Child("FL", car).transform;
            playerCar.frontRightWheel = MainScene.Child("FR", car).transform;
            playerCar.rearLeftWheel = MainScene.Child("RL", car).transform;
            playerCar.rearRightWheel = MainScene.Child("RR", car).transform;
            GameObject lamp = MainScene.Child("BrakeLight", car);
            lamp.AddComponent<MeshRenderer>();
            lamp.AddComponent<BrakeLight1>().car = playerCar;
            car.SetActive(true);
            Host.Step(2);
            // With no brake input the brake light's renderer starts off.
            Assert.False(lamp.GetComponent<Renderer>().enabled);

            HostInput.SetKey(KeyCode.N, true);
            Host.RunSeconds(0.5f);
            // After half a second of holding N the speed along z is between 4 and 6. Two more
            // seconds bring it to the cap of 12, within 0.34.
            float boosted = car.GetComponent<Rigidbody>().velocity.z;
            Assert.InRange(boosted, 4f, 6f);
            Host.RunSeconds(2f);
            HostInput.SetKey(KeyCode.N, false);
            Assert.InRange(car.GetComponent<Rigidbody>().velocity.z, 12f, 12.34f);
            // In Impulse mode, with the cap raised to 50, three frames of N take the speed from 12
            // to about 22.
            nitro.mode = VehicleNitro.Mode.Impulse;
            nitro.maxVelocity = 50f;
            HostInput.SetKey(KeyCode.N, true);
            Host.Step(3);
            HostInput.SetKey(KeyCode.N, false);
            Assert.InRange(car.GetComponent<Rigidbody>().velocity.z, 22f, 22.34f);

            // A backward axis of -0.5 reads as a brake input of 0.5 and lights the lamp; returning
            // the axis to zero turns it off.
            HostInput.SetAxis("Vertical", -0.5f);
            Host.Step(2);
            Assert.Equal(0.5f, playerCar.BrakeInput);
            Assert.True(lamp.GetComponent<Renderer>().enabled);
            HostInput.SetAxis("Vertical", 0f);
            Host.Step(2);
            Assert.False(lamp.GetComponent<Renderer>().enabled);

            var mark = new GameObject("Skidmark");
            mark.SetActive(false);
            mark.AddComponent<LineRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.black };
            var destroyer = mark.AddComponent<SkidmarkDestroyer>();
            // With destroyAfter and fadeIn both 1, at 1.2 s the mark still exists with its
            // material alpha part way between 0 and 1. By 2.7 s it has been destroyed, and Unity's
            // overloaded == then reports it as null.
            destroyer.destroyAfter = 1f;
            destroyer.fadeIn = 1f;
            mark.SetActive(true);
            Host.RunSeconds(1.2f);
            Assert.True(mark != null);
            Assert.InRange(mark.GetComponent<LineRenderer>().material.color.a, 0.01f, 0.99f);
            Host.RunSeconds(1.5f);
            Assert.True(mark == null);
        }

        [Fact]
        public void KartIsRiddenByActionDrivenAndLeftWithAShortRemountBlock()
        {
            SystemManager sm = LoadMainScene();
            GameObject player = MainScene.Player;
            // A second, disabled camera is given to the ride ability as its vehicle camera. Riding
            // switches it on and the main camera's controller off.
            var vehicleCamera = new GameObject("KartCamera").AddComponent<Camera>();
            vehicleCamera.enabled = false;
            var ride = player.AddComponent<CarRide>();
            ride.StartType = Ability.AbilityStartType.ButtonDown;
            ride.StopType = Ability.AbilityStopType.ButtonToggle;
            MainScene.Set(ride, "m_CameraVehicle", vehicleCamera);
            var kart = new GameObject("Kart");
            kart.SetActive(false);
            kart.layer = LayerMask.NameToLayer("Vehicle");
            kart.transform.position = MainScene.PlayerStart + new Vector3(1, 0, 0);
            // The kart's Controller starts disabled; riding enables it and leaving disables it
            // again.
            kart.AddComponent<Controller>().enabled = false;
            GameObject seat = MainScene.Child("Seat", kart);
            seat.layer = kart.layer;
            // The seat carries the 2-unit trigger and the rideable component, and it shares the
            // kart's layer.
            var box = seat.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            var rideable = seat.AddComponent<CarRideableObject>();
            kart.SetActive(true);
            Host.Step(2);

            Press("Action");
            Assert.True(ride.IsActive);
            Assert.True(rideable.isRiding);
            Assert.True(kart.GetComponent<Controller>().enabled);
            Assert.Same(seat.transform, player.transform.parent);
            Assert.True(vehicleCamera.enabled);
            Assert.False(Camera.main.GetComponent<CameraController>().enabled);
            Assert.True(sm.CF2_ButtonGasPedal.activeSelf);
            HostInput.SetAxis("Vertical", 1f);
            Host.RunSeconds(0.5f);
            HostInput.SetAxis("Vertical", 0f);
            // Half a second of forward must move the kart more than 1 unit along z, with the
            // player held exactly at the seat.
            Assert.True(kart.transform.position.z > MainScene.PlayerStart.z + 1f);
            Assert.Equal(seat.transform.position, player.transform.position);

            // No friction here: the kart is halted as it would roll to a stop.
            kart.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Press("Action");
            Assert.False(ride.IsActive);
            Assert.False(rideable.isRiding);
            Assert.False(kart.GetComponent<Controller>().enabled);
            Assert.Null(player.transform.parent);
            Assert.False(vehicleCamera.enabled);
            Assert.True(Camera.main.GetComponent<CameraController>().enabled);
            // After leaving, collisions between the kart's layer and the Player layer are not
            // ignored.
            Assert.False(Physics.GetIgnoreLayerCollision(kart.layer, LayerMask.NameToLayer("Player")));
            var controller = player.GetComponent<RigidbodyCharacterController>();
            // Straight after leaving, the ride cannot restart; 0.2 s later it can.
            Assert.False(controller.TryStartAbility(ride));
            Host.RunSeconds(0.2f);
            Assert.True(controller.TryStartAbility(ride));
        }
    }
}
