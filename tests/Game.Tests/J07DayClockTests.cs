/*
 * Moves the day clock forward by tapping NextTimeButton, by setting SystemManager.GameTime
 * directly, or by stepping frames. It checks the time text, the clips playing on SoundManager's
 * AudioSources, the event notices, the lights, the fog, the week and the weekly reset. GameTime
 * counts seconds into the day, so 54000 is 15:00 and a value just under 86400 runs into the next
 * day. Trigger and Walk let a test enter the fog zones and the park gate by moving the player onto
 * a trigger box. Distance compares colours channel by channel.
 */
using System.Linq;
using Start;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J7: the day clock and the world it drives (SystemManager Update, the skip-time button).
    public class J07DayClockTests : GameTest
    {
        static SystemManager Load()
        {
            return LoadMainScene();
        }

        static void Skip(int taps)
        {
            // Each tap is asserted to have found the button, and callers step frames afterwards so
            // the clock can act.
            for (int i = 0; i < taps; i++) Assert.True(Host.Tap("NextTimeButton"));
        }

        static bool Playing(string clip)
        {
            // True when any AudioSource on SoundManager is playing a clip with that name; sources
            // with no clip are skipped.
            return SoundManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
        }

        [Fact]
        public void DayRunsWithChimesLessonNoticeNightLightsFogAndANewWeek()
        {
            SystemManager sm = Load();
            // The text holds the day, the time and the money after the yen sign, and the first
            // load sits at 07:21.
            Assert.Equal("Day 1 - 07:21 ￥ 0", sm.m_CanvasTimeText.text);
            Assert.True(Playing("audiostock_67673s"));

            // Two taps reach 08:40, the first lesson: the chime plays and MessageProcessing shows.
            // Eleven frames later the notice names the lesson and its times, and 5.1 seconds after
            // that both are gone.
            Skip(2);
            Host.Step();
            Assert.Equal("Day 1 - 08:40 ￥ 0", sm.m_CanvasTimeText.text);
            Assert.True(Playing("chime_longs"));
            Assert.True(Host.FindAny("MessageProcessing").activeSelf);
            Host.Step(11);
            Assert.True(sm.m_CanvasEventNotice.activeSelf);
            Assert.Equal("国語の授業\n8:40-9:30", sm.m_EventNoticeText.text);
            Host.RunSeconds(5.1f);
            Assert.False(sm.m_CanvasEventNotice.activeSelf);
            Assert.False(Host.FindAny("MessageProcessing").activeSelf);

            // 18:00: evening light and sky, the ferris wheel and the night lights one by one.
            Skip(10);
            // Three frames let 18:00's changes apply: skybox 4, the evening clip, the ferris-wheel
            // light and every night light.
            Host.Step(3);
            Assert.Equal(4, sm.skyboxID);
            Assert.True(Playing("audiostock_138474s"));
            Assert.True(sm.YuenchiKanranLight.activeSelf);
            Assert.All(sm.Lights_Night, l => Assert.True(l.activeSelf));
            Color before = sm.m_light.color;
            // After 30 more frames the light colour is closer to the evening grey than it was
            // before, so it fades rather than jumps.
            Host.Step(30);
            Color evening = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1f);
            Assert.True(Distance(sm.m_light.color, evening) < Distance(before, evening));

            // 20:00: midnight lights, then black fog.
            Skip(2);
            // Four frames after 20:00, midnight is on, with the midnight lights lit and black fog.
            Host.Step(4);
            Assert.True(sm.isMidnightOn);
            Assert.All(sm.Lights_Midnight, l => Assert.True(l.activeSelf));
            Assert.True(RenderSettings.fog);
            Assert.Equal(Color.black, RenderSettings.fogColor);

            // Past midnight: day 2, a new weekday, and the weekly reset clears the kill count.
            SaveGameManager.Instance.KillCnt = 3;
            Skip(4);
            Host.Step(10);
            // The clock reads Day 2 at 00:00, and the weekday has moved on to 2.
            Assert.StartsWith("Day 2 - 00:00", sm.m_CanvasTimeText.text);
            Assert.Equal(2, sm.week);
            Assert.Equal(0, SaveGameManager.Instance.KillCnt);
            Assert.Equal("0", CanvasInfoManager.Instance.Text_Dead.text);

            // 04:00: every night light and the fog go off.
            Skip(4);
            Host.Step(2);
            Assert.False(sm.YuenchiKanranLight.activeSelf);
            Assert.All(sm.Lights_Night.Concat(sm.Lights_Midnight), l => Assert.False(l.activeSelf));
            Assert.False(RenderSettings.fog);
            Assert.False(sm.isMidnightOn);
        }

        [Fact]
        public void ChimeRingsOnceAndSchoolEndsAtTheLastOne()
        {
            SystemManager sm = Load();
            GameObject[] obstacles = { Host.FindAny("NavMeshObstacleAfterSchool1"), Host.FindAny("NavMeshObstacleAfterSchool2") };
            // 53995 is five seconds before 15:00 (54000). After 1.1 seconds of play the last chime
            // rings and the after-school obstacles are on.
            sm.GameTime = 53995f;
            Host.RunSeconds(1.1f);
            Assert.StartsWith("Day 1 - 15:00", sm.m_CanvasTimeText.text);
            Assert.True(Playing("chime_longs"));
            Assert.All(obstacles, o => Assert.True(o.activeSelf));
            // The minute is still shown on later refreshes, but the bell does not ring again.
            Host.RunSeconds(2.5f);
            Assert.StartsWith("Day 1 - 15:00", sm.m_CanvasTimeText.text);
            Assert.False(Playing("chime_longs"));
            // Evening removes the after-school obstacles.
            sm.GameTime = 64801f;
            Host.Step(31);
            Assert.All(obstacles, o => Assert.False(o.activeSelf));
        }

        [Fact]
        public void LessonNoticeNamesTheLessonStartingNowUntilItsTrophyIsWon()
        {
            SystemManager sm = Load();
            sm.ChangeSelectCharacter(0);
            // 31000 is 08:36:40, so one tap reaches the 08:40 lesson; with character 0 selected,
            // the notice names a different lesson from the first test's.
            sm.GameTime = 31000f;
            Skip(1);
            Host.Step(12);
            Assert.Equal("家庭科の授業\n8:40-9:30", sm.m_EventNoticeText.text);
            Host.RunSeconds(5f);
            // The sushi shop's opening (09:00) is announced first.
            Skip(1);
            Host.Step(12);
            Assert.Equal("寿司屋開店！\n9:00-21:00", sm.m_EventNoticeText.text);
            // Notices queue up: after five seconds the shop's notice gives way to the 9:40 lesson,
            // and five seconds later the canvas closes.
            Host.RunSeconds(5f);
            Assert.Equal("ＰＣの授業\n9:40-10:30", sm.m_EventNoticeText.text);
            Host.RunSeconds(5f);
            Assert.False(sm.m_CanvasEventNotice.activeSelf);

            // A lesson whose trophy is won is not announced.
            TrophyManager.Instance.trophys.First(t => t.tID == Trophy.ID.Jugyou_Kokugo).Clear = true;
            Skip(1);
            Host.Step(12);
            Assert.False(sm.m_CanvasEventNotice.activeSelf);
        }

        [Fact]
        public void WeekWrapsOnSundayWhetherTheNightRunsOutOrIsSkipped()
        {
            SystemManager sm = Load();
            // Week 6 wraps to 0. day counts from 0 while the text shows day + 1: after the first
            // wrap day is 1, and after the second it is 2 while the text reads Day 3.
            sm.week = 6;
            sm.GameTime = 86399.9f;
            Host.Step();
            Assert.Equal(0, sm.week);
            Assert.Equal(1, sm.day);

            sm.week = 6;
            // 83000 is 23:03:20, and one tap skips past midnight, wrapping the week in the same
            // way.
            sm.GameTime = 83000f;
            Skip(1);
            Host.Step();
            Assert.Equal(0, sm.week);
            Assert.Equal(2, sm.day);
            Assert.StartsWith("Day 3 - 00:00", sm.m_CanvasTimeText.text);
        }

        [Fact]
        public void MidnightFogFollowsTheSettingAndTheFogAndParkTriggers()
        {
            SystemManager sm = Load();
            GameObject player = MainScene.Player;
            // The boxes are 4 units wide and sit at z = 300, 310 and 320, so standing in one never
            // touches another.
            GameObject fogOn = Trigger("FogOn", new Vector3(0f, 0f, 300f)).gameObject;
            fogOn.AddComponent<FogTrigger>();
            // Only the FogOn trigger has FogON set to true; the FogOff one keeps the component's
            // default.
            MainScene.Set(fogOn.GetComponent<FogTrigger>(), "FogON", true);
            Trigger("FogOff", new Vector3(0f, 0f, 310f)).gameObject.AddComponent<FogTrigger>();
            Trigger("ParkGate", new Vector3(0f, 0f, 320f)).gameObject.AddComponent<BGM_Trigger_Yuenchi>();

            // By day a fog zone fogs and the way out clears it.
            Walk(player, new Vector3(0f, 0f, 300f));
            Assert.True(RenderSettings.fog);
            Walk(player, new Vector3(0f, 0f, 310f));
            Assert.False(RenderSettings.fog);

            // With midnight fog switched off in the settings, 20:00 brings no fog.
            SaveGameManager.Instance.MidnightFog = false;
            sm.GameTime = 72001f;
            Host.Step(34);
            Assert.False(sm.isMidnightOn);
            Assert.False(RenderSettings.fog);

            // Switched on, the midnight fog outlasts the way-out zone and a warp.
            SaveGameManager.Instance.MidnightFog = true;
            // With the setting back on, 34 more frames turn midnight on. Entering the fog and
            // way-out zones, and warping home, all leave the fog on.
            Host.Step(34);
            Assert.True(sm.isMidnightOn);
            Walk(player, new Vector3(0f, 0f, 300f));
            Walk(player, new Vector3(0f, 0f, 310f));
            Assert.True(RenderSettings.fog);
            sm.Warp(sm.WarpPointHome);
            Assert.True(RenderSettings.fog);

            // The park gate plays the park music, which the clock leaves alone until the way out.
            Walk(player, new Vector3(0f, 0f, 320f));
            Assert.True(Playing("audiostock_113067s"));
            // After 31 frames the music id still names the park. Walking to 340, outside every
            // box, brings back the after-school music.
            Host.Step(31);
            Assert.Equal(SystemManager.BGM_MainID.Yuenchi, sm.Sound_BGM_MainID);
            Walk(player, new Vector3(0f, 0f, 340f));
            Assert.Equal(SystemManager.BGM_MainID.main_AfterShool, sm.Sound_BGM_MainID);
        }

        /// <summary>
        /// Makes a 4×4×4 trigger BoxCollider at the given point; callers add whatever behaviour
        /// should react when the player enters it.
        /// </summary>
        static BoxCollider Trigger(string name, Vector3 at)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(4f, 4f, 4f);
            box.isTrigger = true;
            return box;
        }

        static void Walk(GameObject player, Vector3 to)
        {
            // Moves the player through the controller's SetPosition, then steps two frames so the
            // triggers can fire.
            player.GetComponent<Opsive.ThirdPersonController.RigidbodyCharacterController>().SetPosition(to);
            Host.Step(2);
        }

        static float Distance(Color a, Color b)
        {
            // The sum of the absolute red, green and blue differences; alpha is left out.
            return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
        }
    }
}
