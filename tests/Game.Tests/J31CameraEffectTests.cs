/*
 * Sets up ParticleManager with small effect templates, cameras, billboards and Final IK gunners,
 * then steps the host to check placement, pooling and timed cleanup. Particles() boots the game
 * assembly and resets the frame count before making the manager, so every effect test starts from
 * the same state. Effects are found as "(Clone)" children of their owners. The camera tests check
 * positions and angles after fixed numbers of frames or seconds, and the aiming test captures
 * console output to see that no exception is logged.
 */
using System;
using System.IO;
using System.Linq;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Integration.FinalIK;
using RootMotion.FinalIK;
using Start;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J31: effects made by ParticleManager.MakeParticle, the follow camera and billboards.
    public class J31CameraEffectTests : GameTest
    {
        /// <summary>
        /// A template with a ParticleSystem; when remover is set it also carries
        /// ParticleRemoverOnActiveFalse.
        /// </summary>
        static GameObject Effect(string name, bool remover)
        {
            GameObject t = Host.MakeTemplate(name);
            t.AddComponent<ParticleSystem>();
            if (remover) t.AddComponent<ParticleRemoverOnActiveFalse>();
            return t;
        }

        static ParticleManager Particles()
        {
            Host.Boot(typeof(SettingManager).Assembly);
            SystemManager.FrameCnt = 0;
            ParticleManager particles = new GameObject("ParticleManager").AddComponent<ParticleManager>();
            // Only ZZZ carries the remover; Fun and Blush do not.
            particles.ZZZ = Effect("ZZZ", true);
            particles.Fun = Effect("Fun", false);
            particles.Blush = Effect("Blush", false);
            return particles;
        }

        [Fact]
        public void SleeperGetsZzzThatStaysOnIt()
        {
            Particles();
            var sleeper = new GameObject("Sleeper");
            sleeper.transform.position = new Vector3(3, 0, 0);
            sleeper.AddComponent<Rigidbody>();
            // With ParticleZZZ set, the first step attaches a ZZZ clone at the sleeper's position.
            sleeper.AddComponent<CharaMove>().ParticleZZZ = true;
            Host.Step();

            Transform zzz = sleeper.transform.Find("ZZZ(Clone)");
            Assert.True(zzz.gameObject.activeSelf);
            Assert.Equal(sleeper.transform.position, zzz.position);
            // Eleven seconds outlasts the 10-second detach seen in the pool test, yet this ZZZ
            // stays attached, active and without its remover.
            Host.RunSeconds(11f);
            Assert.Same(sleeper.transform, zzz.parent);
            Assert.True(zzz.gameObject.activeSelf);
            Assert.Null(zzz.GetComponent<ParticleRemoverOnActiveFalse>());
        }

        [Fact]
        public void PoolsReuseTheOldestEffectAndPlaceItOnTheNewOwner()
        {
            ParticleManager particles = Particles();
            var owners = new GameObject[11];
            // Eleven Fun effects come from a pool of ten: the eleventh takes the oldest one from
            // owner 0 and moves it to owner 10's position, leaving ten systems in all.
            for (int i = 0; i < 11; i++)
            {
                owners[i] = new GameObject("Owner" + i);
                owners[i].transform.position = new Vector3(i, 0, 0);
                particles.MakeParticle(owners[i], ParticleManager.Ptype.Fun);
            }
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.transform.parent == owners[0].transform));
            Assert.Equal(new Vector3(10, 0, 0), owners[10].transform.GetChild(0).position);
            Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Length);

            // A ZZZ made by MakeParticle is still attached at 9.5 seconds and is detached and
            // inactive by 10.5.
            particles.MakeParticle(owners[1], ParticleManager.Ptype.ZZZ);
            Transform zzz = owners[1].transform.Find("ZZZ(Clone)");
            Host.RunSeconds(9.5f);
            Assert.Same(owners[1].transform, zzz.parent);
            Host.RunSeconds(1f);
            Assert.Null(zzz.parent);
            Assert.False(zzz.gameObject.activeSelf);

            var girl = new GameObject("MobGirl_03");
            CharacterStatus status = girl.AddComponent<CharacterStatus>();
            status.Headtrm = new GameObject("Head").transform;
            status.Headtrm.SetParent(girl.transform, false);
            Transform face = new GameObject("face").transform;
            face.SetParent(status.Headtrm, false);
            // The blush ends up under the "face" child of Headtrm with a fixed offset and 0.9
            // scale.
            particles.MakeParticle(girl, ParticleManager.Ptype.Blush);
            Transform blush = face.GetChild(0);
            Assert.Equal(new Vector3(0f, 0.036f, -0.0185f), blush.localPosition);
            Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), blush.localScale);
        }

        [Fact]
        public void FollowCameraSettlesBehindTheTargetAndBillboardsTurnToIt()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            CameraScript follow = camera.AddComponent<CameraScript>();
            var target = new GameObject("Player");
            // The target faces +x, so behind it is -x, and the camera settles at (-10, 3, 0)
            // facing +x.
            target.transform.rotation = Quaternion.Euler(0, 90, 0);
            follow.target = target.transform;
            var sign = new GameObject("Sign");
            sign.transform.position = new Vector3(0, 1, 5);
            sign.AddComponent<MeshRenderer>();
            BillBoard billboard = sign.AddComponent<BillBoard>();
            Host.RunSeconds(5f);

            Assert.Equal(-10f, camera.transform.position.x, 1);
            Assert.Equal(3f, camera.transform.position.y, 1);
            Assert.Equal(0f, camera.transform.position.z, 1);
            Assert.Equal(90f, camera.transform.eulerAngles.y, 0);
            // From the sign at (0, 1, 5) to the camera the flat direction is (-10, 0, -5); the
            // sign turns only about y.
            Vector3 toCamera = new Vector3(-10, 0, -5).normalized;
            Assert.Equal(0f, sign.transform.forward.y, 3);
            Assert.Equal(toCamera.x, sign.transform.forward.x, 2);
            Assert.Equal(toCamera.z, sign.transform.forward.z, 2);

            // A hidden renderer disables the billboard by the next frame, and showing it again
            // enables it.
            sign.GetComponent<MeshRenderer>().enabled = false;
            Host.Step();
            Assert.False(billboard.enabled);
            sign.GetComponent<MeshRenderer>().enabled = true;
            Host.Step();
            Assert.True(billboard.enabled);
        }

        [Fact]
        public void SpinningBillboardFacesTheCameraAndTurnsOnTop()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);
            var sign = new GameObject("SpinSign");
            sign.AddComponent<BillBoardRotate>();
            Host.Step(30);

            // With the camera at -z, yaw 180 faces it; 30 frames of 0.7 × 130 / 30 add 91, for
            // 271.
            Assert.Equal(180f + 30 * 0.7f * 130f / 30f, sign.transform.eulerAngles.y, 0);
        }

        // A character holding a pistol in its right hand, its aim and hands bridged to Final IK.
        static GameObject Gunner(string name, bool fullBody)
        {
            // Built inactive so the IK bridge starts with the hands, the pistol and its item type
            // already in place.
            var c = new GameObject(name);
            c.SetActive(false);
            c.AddComponent<Animator>();
            c.AddComponent<RigidbodyCharacterController>();
            c.AddComponent<Inventory>();
            c.AddComponent<AimIK>();
            if (fullBody) c.AddComponent<FullBodyBipedIK>();
            c.AddComponent<FinalIKControllerBridge>();
            MainScene.Child("LeftHand", c);
            GameObject pistol = MainScene.Child("Pistol", MainScene.Child("RightHand", c));
            pistol.SetActive(false);
            pistol.AddComponent<Item>().ItemType = ScriptableObject.CreateInstance<PrimaryItemType>();
            c.SetActive(true);
            return c;
        }

        [Fact]
        public void AimingPinsTheOtherHandOnlyWhileAimingWithOrWithoutFullBodyIK()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraController>();
            GameObject[] gunners = { Gunner("Gunner", true), Gunner("AimOnly", false) };
            Host.Step();
            Transform left = gunners[0].transform.Find("LeftHand");
            Transform right = gunners[0].transform.Find("RightHand");
            // The left hand gets a known rotation that must be unchanged both before aiming and
            // after aiming ends.
            left.localRotation = Quaternion.Euler(0, 0, 30);
            foreach (GameObject g in gunners)
                g.GetComponent<Inventory>().EquipItem((PrimaryItemType)g.GetComponentInChildren<Item>(true).ItemType);
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                Host.Step(3);
                Assert.True(Quaternion.Euler(0, 0, 30) == left.localRotation);
                // Three frames of aiming on both gunners, one with full-body IK and one with AimIK
                // only.
                foreach (GameObject g in gunners) g.GetComponent<RigidbodyCharacterController>().Aim = true;
                Host.Step(3);
                foreach (GameObject g in gunners) g.GetComponent<RigidbodyCharacterController>().Aim = false;
                // Turning the right hand after aiming ends must not carry the left hand with it.
                right.localRotation = Quaternion.Euler(0, 90, 0);
                Host.Step(3);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.True(Quaternion.Euler(0, 0, 30) == left.localRotation);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void EffectsClearThemselvesAwayWhenDone()
        {
            ParticleManager particles = Particles();
            // The charm effect's template carries EffectAnime, which moves the clone.
            particles.EffectCharm = Host.MakeTemplate("EffectCharm");
            particles.EffectCharm.AddComponent<EffectAnime>();
            var lover = new GameObject("Lover");
            lover.AddComponent<CharacterStatus>();
            particles.MakeParticle(lover, ParticleManager.Ptype.Charm);
            var spark = new GameObject("Spark");
            ParticleSystem ps = spark.AddComponent<ParticleSystem>();
            var main = ps.main;
            // A non-looping 1-second system with 1-second particles is done by 2 seconds, so
            // ParticleKiller must remove it between the 1.5 and 2.5 second checks.
            main.loop = false;
            main.duration = 1f;
            main.startLifetime = 1f;
            ps.Play();
            spark.AddComponent<ParticleKiller>();
            var decal = new GameObject("Decal");
            // Both decals get dtime 3; the second has its timer disabled after the first frame and
            // must survive.
            MainScene.Set(decal.AddComponent<DestroyTimer>(), "dtime", 3f);
            var kept = new GameObject("KeptDecal");
            MainScene.Set(kept.AddComponent<DestroyTimer>(), "dtime", 3f);
            Host.Step();
            kept.GetComponent<DestroyTimer>().enabled = false;

            Host.RunSeconds(1.5f);
            Assert.True(spark);
            Transform charm = lover.transform.Find("EffectCharm(Clone)");
            // The charm rises from -1 at 2 units a second: -1 + 2 × 1.5 = 2 at 1.5 seconds, to the
            // nearest unit.
            Assert.Equal(-1f + 2f * 1.5f, charm.localPosition.y, 0);
            Host.RunSeconds(1f);
            Assert.False(spark);
            Host.RunSeconds(1f);
            Assert.False(decal);
            Assert.True(kept);
            Assert.True(charm);
            // The charm lasts past 3.5 seconds and is gone by 6.5.
            Host.RunSeconds(3f);
            Assert.False(charm);
        }

        [Fact]
        public void BehindCameraOrbitsItsPivotOnlyWhileDraggedAndKeepsTheHorizonLevel()
        {
            var pivot = new GameObject("Pivot");
            pivot.transform.position = new Vector3(10, 2, 0);
            var camera = new GameObject("CameraBehind");
            camera.transform.SetParent(pivot.transform, false);
            camera.transform.localPosition = new Vector3(0, 0, -5);
            CameraRotate orbit = camera.AddComponent<CameraRotate>();
            // With Zrotate off, the horizon must stay level.
            orbit.Zrotate = false;
            Host.Step();

            HostInput.SetAxis("Mouse X", 1f);
            // 18 frames of Mouse X 1 turn the camera 30 degrees round the pivot; at radius 5 that
            // gives x = -5 sin 30 = -2.5 and z = -5 cos 30 = -4.33.
            Host.Step(18);
            HostInput.SetAxis("Mouse X", 0f);
            Assert.Equal(30f, camera.transform.localEulerAngles.y, 1);
            Assert.Equal(-2.5f, camera.transform.localPosition.x, 2);
            Assert.Equal(-4.33f, camera.transform.localPosition.z, 2);
            HostInput.SetAxis("Mouse Y", -1f);
            HostInput.SetAxis("Mouse X", 1f);
            // Dragging in both axes leaves the roll at 0 and the distance at 5.
            Host.Step(6);
            HostInput.SetAxis("Mouse Y", 0f);
            HostInput.SetAxis("Mouse X", 0f);
            Assert.Equal(0f, camera.transform.localEulerAngles.z, 2);
            Assert.Equal(5f, camera.transform.localPosition.magnitude, 2);
            Vector3 held = camera.transform.position;
            // With no input, moving the pivot carries the camera by exactly the same offset.
            pivot.transform.position += Vector3.right;
            Host.Step(3);
            Assert.Equal(held + Vector3.right, camera.transform.position);
        }
    }
}
