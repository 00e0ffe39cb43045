/*
 * Tests the warp buttons and the radar map in the main scene. MenuAndMap builds the warp button,
 * the map camera, its canvas and the mark templates, and runs as setup during each scene load. The
 * first test warps to the school gate, then sets up an attacker and two lovers and checks the
 * radar's marks, pause and fog, and that closing it restores them. The second warps home from a
 * boat while swimming in the behind view and checks that each of those states is undone.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J23: the place buttons of the game menu warp the player; the radar map marks enemies and lovers.
    public class J23WarpRadarTests : GameTest
    {
        /// <summary>
        /// The marks are cloned from the templates under "Marks", which the radar test counts;
        /// MarkGreen stays one fixed object on the canvas.
        /// </summary>
        static void MenuAndMap()
        {
            MainScene.Button("WarpSchoolGate", b => b.OnClickWarpSchlGate(), Host.FindAny("CanvasGameSetting"));
            GameObject map = MainScene.Root("MapCamera");
            map.AddComponent<Camera>();
            MapCamera mapCamera = map.AddComponent<MapCamera>();
            GameObject canvas = MainScene.Root("MapCanvas");
            canvas.AddComponent<Canvas>();
            MainScene.Button("CloseRadar", b => b.ButtonCloseRadar(), canvas);
            MainScene.Set(mapCamera, "MapCanvas", canvas);
            MainScene.Set(mapCamera, "MarkEnemy", Host.MakeTemplate("MarkEnemy"));
            MainScene.Set(mapCamera, "MarkHeart", Host.MakeTemplate("MarkHeart"));
            MainScene.Set(mapCamera, "MarkGreen", MainScene.Child("MarkGreen", canvas));
            MainScene.Set(mapCamera, "MarkParent", MainScene.Child("Marks", canvas).transform);
        }

        [Fact]
        public void WarpButtonMovesThePlayerAndTheRadarMarksEnemiesAndLovers()
        {
            SystemManager sm = LoadMainScene(MenuAndMap);
            GameObject player = MainScene.Player;
            // The school gate warp point gets a known position and a 90-degree yaw so the arrival
            // can be checked.
            sm.WarpPointSchlGate.SetPositionAndRotation(new Vector3(30f, 0f, 20f), Quaternion.Euler(0f, 90f, 0f));
            // The setting menu is opened first; the warp closes it and puts time back to normal
            // speed.
            Taps.Press("Setting");
            Assert.True(Host.Tap("WarpSchoolGate"));
            Assert.Equal(new Vector3(30f, 0f, 20f), player.transform.position);
            Assert.Equal(90f, player.transform.eulerAngles.y, 3);
            Assert.True(Vector3.Distance(Camera.main.transform.position, player.transform.position) < 5f);
            Assert.False(sm.m_CanvasGameSetting.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // One attacker, one lover and one who was a lover but no longer is.
            int me = sm.m_CharacterStatus.ID;
            GameObject enemy = MainScene.AddCharacter("Yankee", 40, new Vector3(40f, 0f, 20f));
            enemy.GetComponent<CharacterAI>().isMoveMode = CharacterAI.MoveMode.Attack;
            // Registering one attacking enemy shows "1" in the enemy count and turns on battle
            // mode.
            sm.BattleCntAdd(enemy);
            Assert.Equal("1", CanvasInfoManager.Instance.Text_Enemy.text);
            Assert.True(sm.BattleMode);
            GameObject lover = MainScene.AddCharacter("Lover", 2, new Vector3(20f, 0f, 30f));
            GameObject former = MainScene.AddCharacter("Former", 3, new Vector3(20f, 0f, 40f));
            // Both like the player, by 80 and 75; after the pop calculation runs for 32 steps both
            // count as lovers.
            lover.GetComponent<CharacterStatus>().Likability[me] = 80;
            former.GetComponent<CharacterStatus>().Likability[me] = 75;
            StudentManager.Instance.Students1_1 = new[] { lover, former };
            sm.PopCalcBegin();
            Host.Step(32);
            Assert.Equal(2, sm.LoverObj[sm.m_CharaNum].List.Count);
            // The former lover's liking drops after the lover list was built, and the radar then
            // shows one heart, not two.
            former.GetComponent<CharacterStatus>().Likability[me] = 20;

            // Fog is on beforehand so that the radar turning it off, and closing turning it back
            // on, can both be seen.
            RenderSettings.fog = true;
            Taps.Press("Radar");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(MapCamera.Instance.gameObject.activeSelf);
            Assert.True(Host.FindAny("MapCanvas").activeSelf);
            Assert.False(RenderSettings.fog);
            Transform marks = Host.FindAny("Marks").transform;
            Assert.Equal(2, marks.childCount);
            // Enemy and heart marks sit 50 units above their characters; the player's green mark
            // sits 90 above.
            Assert.Equal(enemy.transform.position + new Vector3(0f, 50f, 0f), marks.Cast<Transform>().Single(t => t.name.StartsWith("MarkEnemy")).position);
            Assert.Equal(lover.transform.position + new Vector3(0f, 50f, 0f), marks.Cast<Transform>().Single(t => t.name.StartsWith("MarkHeart")).position);
            Assert.Equal(player.transform.position + new Vector3(0f, 90f, 0f), Host.FindAny("MarkGreen").transform.position);

            Assert.True(Host.Tap("CloseRadar"));
            Assert.False(MapCamera.Instance.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(RenderSettings.fog);
            Assert.True(sm.m_CanvasUserController.activeSelf);
        }

        [Fact]
        public void WarpEndsSwimmingAndTheBehindViewAndLeavesTheRideItWasOn()
        {
            SystemManager sm = LoadMainScene(MenuAndMap);
            GameObject player = MainScene.Player;
            // Riding a boat, kinematic, swimming, in the behind view, with a tunnel enemy and the
            // buy button shown: the warp home must undo every one of these.
            GameObject boat = new GameObject("Boat");
            player.transform.SetParent(boat.transform);
            player.GetComponent<Rigidbody>().isKinematic = true;
            player.GetComponent<Swim>().StartAbility();
            sm.CameraChangeBehind();
            GameObject tunnelEnemy = new GameObject("TunnelEnemy");
            StudentManager.Instance.EnemysTunnel = new[] { tunnelEnemy };
            sm.CF2_ChangeButtonVisible_Buy(true);
            Host.Step();
            Assert.Same(sm.m_CameraBehind.GetComponent<Camera>(), Camera.main);

            sm.Warp(sm.WarpPointHome);
            Assert.False(player.GetComponent<Swim>().IsActive);
            Assert.Null(player.transform.parent);
            Assert.False(player.GetComponent<Rigidbody>().isKinematic);
            Assert.False(sm.m_CameraBehind.activeSelf);
            Assert.Same(sm.m_Camera, Camera.main);
            Assert.False(tunnelEnemy.activeSelf);
            Assert.False(sm.CF2_ButtonBuy.activeSelf);
            Assert.Equal(sm.WarpPointHome.position, player.transform.position);
        }
    }
}
