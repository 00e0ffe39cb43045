/*
 * Runs the main scene frame by frame through Host.Step, setting SystemManager.GameTime to chosen
 * hours in seconds and checking what the event notice canvas, the event singletons and the spawned
 * characters show afterwards. Each test loads the scene, builds the objects its event reads (spawn
 * spots, templates registered with Host.RegisterPrefab, private fields set through MainScene.Set),
 * then advances time and lands hits with Health.Damage. NoticesOver is the shared probe: it
 * records each distinct notice text in the order it appeared. Notice builds the expected text, so
 * the expectations follow the localized event names rather than fixed strings.
 */
using System.Collections.Generic;
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J19: SystemManager's event check starts each timed event at its hour and clears it after.
    public class J19TimedEventTests : GameTest
    {
        // The main scene with its enemy group on, plus the UFO's Health and the trophy popup.
        static void LoadScene()
        {
            LoadMainScene(() =>
            {
                // The UFO is given a Health here so that the trophy test can damage it later.
                Host.FindAny("UFO").AddComponent<Health>();
                MainScene.TrophyPopup();
            });
            // The enemy group is switched on after loading, outside the setup callback.
            MainScene.System.CharacterEnemy.SetActive(true);
        }

        // Runs the game for some seconds and returns each event notice shown meanwhile.
        static List<string> NoticesOver(float seconds)
        {
            var shown = new List<string>();
            // The loop assumes 30 steps per simulated second, so 40 seconds is 1200 steps and 2
            // seconds is 60.
            for (int i = 0; i < seconds * 30; i++)
            {
                Host.Step();
                string text = MainScene.System.m_EventNoticeText.text;
                // A text is recorded only while the notice canvas is active and only when it
                // differs from the last recorded one. A notice held for many frames therefore
                // counts once, while the same text returning after a different one is recorded
                // again. If the canvas never shows, the list stays empty.
                if (MainScene.System.m_CanvasEventNotice.activeSelf && (shown.Count == 0 || shown[shown.Count - 1] != text)) shown.Add(text);
            }
            return shown;
        }

        /// <summary>
        /// Expected notice text: the localized event name, a newline, then the hour range exactly
        /// as the notice prints it.
        /// </summary>
        static string Notice(string key, string hours)
        {
            return Localize.Instance.FindEvent(key) + "\n" + hours;
        }

        [Fact]
        public void EventsAreAnnouncedAtTheirHoursAndTheUfoComesAndGoes()
        {
            LoadScene();
            SystemManager sm = MainScene.System;
            UFOManager ufo = UFOManager.Instance;
            GameObject ufoObj = Host.FindAny("UFO");
            Transform landing = ufo.UFO_RandomPoint[0];
            // The first landing point is moved to a known spot so the UFO's arrival position can
            // be compared at the end of the night check.
            landing.position = new Vector3(50f, 80f, 50f);

            // 19 * 3600 = 68400 seconds, i.e. 19:00.
            sm.GameTime = 19f * 3600f;
            // A 40-second window leaves room for all four evening notices to be shown one after
            // another.
            List<string> evening = NoticesOver(40f);
            // One check per frame slot, in slot order: statues (5), sushi shop (7), chapel (9), beach (10).
            Assert.Equal(new[]
            {
                Notice("学校でガイコツと像が目を覚ました！", "19:00-0:00"), Localize.Instance.FindEvent("寿司屋開店！") + "\n9:00-21:00",
                Notice("ウエディングチャペルで挙式!", "18:00-21:00"), Notice("海岸でＢＢＱ！騒音と煙に近隣大迷惑!", "17:30-21:00"),
            }, evening);
            // At 19:00 the UFO's 20:00-3:00 window has not yet opened.
            Assert.False(ufo.Showed);

            // 20.5 * 3600 = 73800, i.e. 20:30, inside the UFO window; the evening events are still
            // within their hours and are not announced again.
            sm.GameTime = 20.5f * 3600f;
            List<string> night = NoticesOver(8f);
            Assert.Equal(new[] { Notice("謎の飛行物体出現！", "20:00-3:00") }, night);
            Assert.True(ufo.Showed);
            Assert.True(ufoObj.activeSelf);
            // The UFO appears exactly on the landing point set above.
            Assert.Equal(landing.position, ufoObj.transform.position);

            // 10:00 lies outside the UFO window, so it is withdrawn and hidden.
            sm.GameTime = 10f * 3600f;
            Assert.Empty(NoticesOver(2f));
            Assert.False(ufo.Showed);
            Assert.False(ufoObj.activeSelf);
        }
    
        static string Bgm()
        {
            // Name of the clip on the first AudioSource that both loops and is playing; First
            // throws if there is none.
            return SoundManager.Instance.GetComponents<AudioSource>().First(s => s.loop && s.isPlaying).clip.name;
        }

        [Fact]
        public void DownedUfoGivesItsTrophyOnceAndIsNoLongerAnnounced()
        {
            LoadScene();
            SystemManager sm = MainScene.System;
            UFOManager ufo = UFOManager.Instance;
            GameObject ufoObj = Host.FindAny("UFO");
            // 21 * 3600 = 75600, i.e. 21:00, inside the UFO window.
            sm.GameTime = 21f * 3600f;
            Assert.Contains(Notice("謎の飛行物体出現！", "20:00-3:00"), NoticesOver(14f));
            Assert.True(ufo.Showed);
            // Battle music is switched on so that the later checks can show the clear returning
            // the main track.
            sm.Play_BGM_BattleUFO();

            // 500 damage to the UFO, with the player as the attacker.
            ufoObj.GetComponent<Health>().Damage(500f, ufoObj.transform.position, Vector3.zero, 0f, MainScene.Player, ufoObj);
            // 31 steps is just over one simulated second at 30 steps per second.
            Host.Step(31);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_UFO));
            Assert.True(ufo.GameClear);
            Assert.Equal(SystemManager.BGM_MainID.main_AfterShool, sm.Sound_BGM_MainID);
            Assert.Equal("audiostock_138474s", Bgm());

            // Gone by day; the next night it comes back unannounced, its trophy already held.
            sm.GameTime = 12f * 3600f;
            // Only the stepping matters here; the notices are discarded.
            NoticesOver(2f);
            Assert.False(ufoObj.activeSelf);
            sm.GameTime = 23f * 3600f;
            // Matches any notice that contains the localized UFO name, whatever hour text follows
            // it.
            Assert.DoesNotContain(NoticesOver(8f), n => n.Contains(Localize.Instance.FindEvent("謎の飛行物体出現！")));
            Assert.True(ufoObj.activeSelf);
        }

        [Fact]
        public void UfoHitHardInFlightStartsShootingAtThePlayer()
        {
            LoadMainScene(() =>
            {
                GameObject u = Host.FindAny("UFO");
                // Full health of 1000 means the later 600-point hit leaves 400.
                u.AddComponent<Health>().MaxHealth = 1000f;
                u.AddComponent<Rigidbody>();
                SimpleTurret turret = u.AddComponent<SimpleTurret>();
                // The bullet is a template; the check at the end looks for an instantiated copy
                // named with "(Clone)".
                turret.Bullet = Host.MakeTemplate("UFOBullet");
                turret.Bullet.AddComponent<Rigidbody>();
                UFO_AI ai = u.AddComponent<UFO_AI>();
                // A second turret sits on the UFO's Turret2 child and is wired into the AI.
                ai.m_SimpleTurret2 = MainScene.Child("Turret2", u).AddComponent<SimpleTurret>();
                // Placed in flight, hovering at its point ahead of and above the player.
                Transform point = Host.FindAny("UFOPoint").transform;
                point.position = MainScene.PlayerStart + new Vector3(0f, 20f, -20f);
                MainScene.Set(ai, "GotoPos", point);
                // MoveMode is a non-public nested enum, so it is found by reflection and its Fly
                // value is parsed from its name.
                MainScene.Set(ai, "isMoveMode", System.Enum.Parse(typeof(UFO_AI).GetNestedType("MoveMode", System.Reflection.BindingFlags.NonPublic), "Fly"));
            });
            MainScene.System.CharacterEnemy.SetActive(true);
            MainScene.System.GameTime = 21f * 3600f;
            GameObject ufoObj = Host.FindAny("UFO");
            // Steps at most 60 frames (two seconds) waiting for the 21:00 check to activate the
            // UFO.
            for (int i = 0; i < 60 && !ufoObj.activeSelf; i++) Host.Step();
            Assert.True(ufoObj.activeSelf);

            // One hit from full health to below 500 starts the attack.
            ufoObj.GetComponent<Health>().Damage(600f, ufoObj.transform.position, Vector3.zero, 0f, MainScene.Player, ufoObj);
            // Ten seconds gives the turrets time to fire.
            Host.RunSeconds(10f);
            Assert.NotNull(Host.FindAny("UFOBullet(Clone)"));
        }

        [Fact]
        public void BeachPartyDancesWhileThePlayerIsThereAndBeatingItGivesTheTrophy()
        {
            LoadScene();
            // A RagdollManager object is placed in the scene before any partier is spawned.
            new GameObject("RagdollManager").AddComponent<RagdollManager>();
            // Each path is registered below with the partier of the same index, so Partier0
            // answers the first path, and so on.
            string[] paths = { "Enemy/mob_tanktop(Beach)", "Enemy/MobBoyLight_1(Beach)", "Enemy/2_sifuku_yellow_onepi (Beach)" };
            for (int i = 0; i < 3; i++)
            {
                // Built far from the beach. The last argument is i / 2 in integer division, giving
                // 0, 0, 1 for the three partiers.
                GameObject partier = MainScene.AddCharacter("Partier" + i, 110 + i, new Vector3(0f, 0f, -300f), i / 2);
                partier.GetComponent<CharacterAI>().enabled = true;
                // One step with the AI on; the template is then switched off and registered, and
                // the event spawns copies named "PartierN(Clone)".
                Host.Step();
                partier.SetActive(false);
                Host.RegisterPrefab(paths[i], partier);
            }
            Transform[] spots = Enumerable.Range(0, 3).Select(i => new GameObject("BBQSpot" + i).transform).ToArray();
            // Spots at x = 10, 12 and 14, z = -250.
            for (int i = 0; i < 3; i++) spots[i].position = new Vector3(10f + 2f * i, 0f, -250f);
            MainScene.Set(BeachBBQManager.Instance, "HumanTrm", spots);
            SystemManager sm = MainScene.System;
            // 18:00 lies inside the beach party's 17:30-21:00 hours.
            sm.GameTime = 18f * 3600f;
            NoticesOver(2f);
            // With the player away from the beach, no partier is present under the "Character 1"
            // tag.
            Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Character 1"), g => g.name.StartsWith("Partier"));

            // The player stands at (12, 0, -245), five units from the middle spot.
            MainScene.Player.transform.position = new Vector3(12f, 0f, -245f);
            NoticesOver(3f);
            GameObject[] crowd = Enumerable.Range(0, 3).Select(i => GameObject.Find("Partier" + i + "(Clone)")).ToArray();
            for (int i = 0; i < 3; i++)
            {
                // Each copy stands on the spot of its own index.
                Assert.Equal(spots[i].position, crowd[i].transform.position);
                Assert.Equal("Character 1", crowd[i].tag);
                Assert.True(crowd[i].GetComponent<GenericAnime>().IsActive);
            }
            // Only the first two partiers are downed; the trophy must wait for the third.
            foreach (GameObject c in crowd.Take(2))
                c.GetComponent<Health>().Damage(500f, c.transform.position, Vector3.zero, 0f, MainScene.Player, c);
            Host.Step(31);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_PartyPeople));
            crowd[2].GetComponent<Health>().Damage(500f, crowd[2].transform.position, Vector3.zero, 0f, MainScene.Player, crowd[2]);
            Host.Step(31);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_PartyPeople));

            // At 21:00 the party clears away.
            sm.GameTime = 21.5f * 3600f;
            NoticesOver(2f);
            // Assert.True(c == null) relies on Unity's overloaded equality, which reports
            // destroyed objects as null; Assert.Null would not.
            Assert.All(crowd, c => Assert.True(c == null));
        }

        [Fact]
        public void WeddingCoupleStandsAtTheChapelAndBeatingThemGivesTheTrophy()
        {
            // The bride's and groom's copies are expected to stand exactly where the scene's
            // Hanayome and Hanamuko objects are moved to.
            Vector3 yome = new Vector3(285f, 6f, -100f), muko = new Vector3(287f, 6f, -100f);
            LoadMainScene(() =>
            {
                Host.FindAny("Hanayome").transform.position = yome;
                Host.FindAny("Hanamuko").transform.position = muko;
                MainScene.TrophyPopup();
            });
            new GameObject("RagdollManager").AddComponent<RagdollManager>();
            string[] paths = { "Enemy/MobGirl_Weding2", "Enemy/taxido_white", "Character/Yakuza2_FBX_LOD3MNeckTieWhiteBody (Chapel)", "Character/2_sifuku_yellow_onepi (Chapel)" };
            for (int i = 0; i < paths.Length; i++)
            {
                // The last argument is 1 - i % 2, giving 1, 0, 1, 0; templates are built far off,
                // switched off and registered under their paths.
                GameObject template = MainScene.AddCharacter("Wedding" + i, 130 + i, new Vector3(0f, 0f, -500f), 1 - i % 2);
                template.SetActive(false);
                Host.RegisterPrefab(paths[i], template);
            }
            // 19:00 lies inside the chapel's 18:00-21:00 hours.
            MainScene.System.GameTime = 19f * 3600f;
            // The player stands about 50 units from the couple's points.
            MainScene.Player.transform.position = new Vector3(290f, 6f, -150f);
            Host.RunSeconds(2f);
            // The first two paths give the bride and groom, so their copies are Wedding0(Clone)
            // and Wedding1(Clone).
            GameObject bride = GameObject.Find("Wedding0(Clone)"), groom = GameObject.Find("Wedding1(Clone)");
            Assert.Equal(yome, bride.transform.position);
            Assert.Equal(muko, groom.transform.position);

            foreach (GameObject c in new[] { bride, groom })
                c.GetComponent<Health>().Damage(500f, c.transform.position, Vector3.zero, 0f, MainScene.Player, c);
            Host.Step(31);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Wedding1));
        }

        // Spawns the teddy show's enemies while the player stands in the park, wires each one's death
        // to its Event_TeddyDieNotice as the prefab does, and returns them.
        static List<Health> TeddiesAfterEntering(Vector3 park)
        {
            MainScene.Player.transform.position = park;
            // Eight seconds lets the show spawn its first pair and all of its waves.
            Host.RunSeconds(8f);
            // The name filter keeps the spawned copies and leaves out the TeddyB and TeddyP
            // templates.
            var teddies = Object.FindObjectsOfType<Health>().Where(h => h.name.StartsWith("Teddy") && h.name.EndsWith("(Clone)")).ToList();
            // m_DeathEvent is private, so it is read by reflection as a UnityEvent and each
            // teddy's OnDeath is added as a listener. Each call wires only the teddies it has just
            // found.
            var deathEvent = typeof(Health).GetField("m_DeathEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (Health h in teddies) ((UnityEngine.Events.UnityEvent)deathEvent.GetValue(h)).AddListener(h.GetComponent<Event_TeddyDieNotice>().OnDeath);
            return teddies;
        }

        [Fact]
        public void TeddyShowClearsOnlyWhenEveryTeddyOfThisShowIsDown()
        {
            LoadScene();
            Vector3 park = new Vector3(0f, 0f, 400f);
            GameObject show = new GameObject("ComicPark");
            show.transform.position = park;
            // The trigger box at the park is where the show begins and, with the exit light reset,
            // clears away again.
            show.AddComponent<BoxCollider>().isTrigger = true;
            show.AddComponent<Event_TeddyShowExitLightReset>();
            Event_TeddyShowBegin begin = show.AddComponent<Event_TeddyShowBegin>();
            begin.TeddyB = MainScene.AddCharacter("TeddyB", 120, park);
            begin.TeddyP = MainScene.AddCharacter("TeddyP", 121, park);
            foreach (GameObject t in new[] { begin.TeddyB, begin.TeddyP })
            {
                t.AddComponent<Event_TeddyDieNotice>();
                t.tag = "Enemy";
                // The templates are enemy-tagged and switched off, so only their copies take part.
                t.SetActive(false);
            }
            // Both begin points are children of the show and sit at its origin.
            MainScene.Set(begin, "BeginPointL", MainScene.Child("BeginPointL", show).transform);
            MainScene.Set(begin, "BeginPointR", MainScene.Child("BeginPointR", show).transform);

            // The first pair and three waves of two; downing the waves leaves the first pair standing.
            List<Health> teddies = TeddiesAfterEntering(park);
            // Eight is the first pair plus three waves of two.
            Assert.Equal(8, teddies.Count);
            // Keeps only the teddies whose status name is longer than the six characters of
            // "TeddyB", the test's way of telling wave members from the first pair.
            foreach (Health h in teddies.Where(h => h.GetComponent<CharacterStatus>().Name.Length > "TeddyB".Length))
                h.Damage(500f, h.transform.position, Vector3.zero, 0f, MainScene.Player, h.gameObject);
            Host.Step();
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_TeddyShowClear));

            // The player walks away, the show clears away, and the next visit's show is beaten whole.
            MainScene.Player.transform.position = park + new Vector3(0f, 0f, 100f);
            Host.Step(2);
            // All teddies of the first visit are destroyed, which Unity's null comparison reports.
            Assert.All(teddies, h => Assert.True(h == null));
            // The second visit spawns a fresh set; downing every one of it clears the show.
            foreach (Health h in TeddiesAfterEntering(park))
                h.Damage(500f, h.transform.position, Vector3.zero, 0f, MainScene.Player, h.gameObject);
            Host.Step();
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_TeddyShowClear));
        }

        [Fact]
        public void ConvenienceMothsUpsetTheClerkUntilAllAreSwatted()
        {
            LoadScene();
            GaAI_GotoPoints moths = GaAI_GotoPoints.Instance;
            var ga = new GameObject("Ga");
            ga.transform.position = new Vector3(0f, 2f, -20f);
            // The moth is switched off while its parts and fields are added, then switched on at
            // the end.
            ga.SetActive(false);
            ga.AddComponent<Rigidbody>();
            ga.AddComponent<Health>();
            GaAI_Conveni ai = ga.AddComponent<GaAI_Conveni>();
            foreach (string part in new[] { "Wing", "Leg" })
            {
                GameObject p = MainScene.Child(part, ga);
                p.AddComponent<SkinnedMeshRenderer>();
                // MainScene.Set fills the AI's WingObj and LegObj fields, each with a child
                // carrying a SkinnedMeshRenderer.
                MainScene.Set(ai, part + "Obj", p);
            }
            ga.SetActive(true);
            moths.GaObj = ga;
            moths.GaParentTrm = new GameObject("GaParent").transform;
            // All four position arrays share one Lamp transform, so every moth heads to the same
            // point.
            moths.PosTen = moths.PosKabe1 = moths.PosKabe2 = moths.PosKabe3 = new[] { MainScene.Child("Lamp", ga).transform };
            GameObject clerk = MainScene.AddCharacter("Clerk", 115, new Vector3(2f, 0f, -25f));
            // The clerk's normal greeting is kept to check it is restored after the moths are
            // cleared.
            string greeting = clerk.GetComponent<ChatEvent>().str_Aisatu;
            var shop = new GameObject("Conveni").AddComponent<ShopDestroyTrigger>();
            MainScene.Set(moths, "Clerk", clerk);
            MainScene.Set(moths, "mShopDestroyTrigger", new[] { shop });
            // Max is set to 2, which is why two moths are expected under the parent.
            MainScene.Set(moths, "Max", 2);

            SystemManager sm = MainScene.System;
            // 16:00 lies inside the 15:30-17:00 hours of the convenience store event.
            sm.GameTime = 16f * 3600f;
            MainScene.Player.transform.position = new Vector3(0f, 0f, -20f);
            Assert.Contains(Notice("コンビニで蛾が大量発生！", "15:30-17:00"), NoticesOver(4f));
            Assert.Equal(2, moths.GaParentTrm.childCount);
            Assert.False(shop.enabled);
            Assert.Equal("ガがいっぱいで大変！", clerk.GetComponent<ChatEvent>().str_Aisatu);

            // The spawned moths come first, and the original moth's Health is appended last, so
            // all[0] is the first spawned moth.
            Health[] all = moths.GaParentTrm.Cast<Transform>().Select(t => t.GetComponent<Health>()).Append(ga.GetComponent<Health>()).ToArray();
            // Every moth except all[0] is hit first, so the trophy must not be given yet.
            foreach (Health h in all.Skip(1)) h.Damage(100f, h.transform.position, Vector3.zero);
            Host.Step(31);
            Assert.False(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Ga));
            all[0].Damage(100f, all[0].transform.position, Vector3.zero);
            Host.Step(31);
            Assert.True(TrophyManager.Instance.MissionCheck(Trophy.ID.Event_Ga));
            // The clerk's likability for the player's ID is read after the last moth falls.
            Assert.Equal(50, clerk.GetComponent<CharacterStatus>().Likability[sm.m_CharacterStatus.ID]);
            Assert.True(shop.enabled);
            // Three seconds later the greeting has returned to the one saved above.
            Host.RunSeconds(3f);
            Assert.Equal(greeting, clerk.GetComponent<ChatEvent>().str_Aisatu);
        }
}
}
