/*
 * Plays fights out in the main scene: NPCs are added with their AI on and hurt through their
 * health components with the player as attacker. The tests check health, likability, mood, chat
 * bubbles, AI move and purpose modes, the battle flag, the enemy count, the looping music and the
 * police reinforcements. SetUpPolice gives PoliceManager one hidden patrol car, inactive officer
 * templates and spawn points, and returns the car, whose active state tells whether reinforcements
 * were sent. Held puts a weapon with its own item type into a character's inventory.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.UI;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J15: fights in the main scene: a hit hurts a character, which flees or fights back and alerts
    // the others; the police come; kicks, knockbacks, ragdolls, death and respawn, battle music.
    public class J15FightTests : GameTest
    {
        /// <summary>
        /// Every position below is an offset from the player's start.
        /// </summary>
        static readonly Vector3 Start = MainScene.PlayerStart;

        static GameObject Npc(string name, int id, Vector3 offset, int sex = 0)
        {
            GameObject c = MainScene.AddCharacter(name, id, Start + offset, sex);
            // CharacterAI is switched on here, so each NPC reacts to hits by itself.
            c.GetComponent<CharacterAI>().enabled = true;
            return c;
        }

        static Transform Point(string name, Vector3 at)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            return go.transform;
        }

        // The police manager's reinforcements: one patrol car, the officer templates, spawn points.
        static GameObject SetUpPolice()
        {
            PoliceManager police = PoliceManager.Instance;
            // The car starts inactive; the tests read car.activeSelf as the sign that
            // reinforcements were called.
            var car = new GameObject("PatoCar");
            car.SetActive(false);
            car.AddComponent<Rigidbody>();
            car.AddComponent<AgentController>();
            car.AddComponent<CarHealth>();
            MainScene.Set(police, "PatoCars", new[] { car });
            // The templates are built like any NPC, then deactivated; spawned officers are their
            // clones, named KeikanMan(Clone) and KeikanWoman(Clone) under Polices.
            GameObject man = Npc("KeikanMan", 130, new Vector3(0f, 0f, 30f));
            man.SetActive(false);
            GameObject woman = Npc("KeikanWoman", 131, new Vector3(0f, 0f, 30f), 1);
            woman.SetActive(false);
            MainScene.Set(police, "PoliceMan", man);
            MainScene.Set(police, "PoliceWoman", woman);
            MainScene.Set(police, "PoliceParent", new GameObject("Polices"));
            // Four spawn points 20 units along x and 5 units apart along z, shared by all three
            // spawn lists.
            Transform[] spawn = Enumerable.Range(0, 4).Select(i => Point("Spawn" + i, Start + new Vector3(20f, 0f, 5f * i))).ToArray();
            MainScene.Set(police, "SpawnPoint", spawn);
            MainScene.Set(police, "SpawnPointSchool", spawn);
            MainScene.Set(police, "SpawnPointKoban", spawn);
            return car;
        }

        // A weapon of its own item type in the character's inventory with that much ammunition,
        // held when nothing else is.
        static T Held<T>(GameObject c, string name, int amount) where T : Weapon
        {
            T weapon = new GameObject(name).AddComponent<T>();
            // A fresh PrimaryItemType per weapon keeps each weapon's count apart from the others
            // in the inventory.
            weapon.ItemType = ScriptableObject.CreateInstance<PrimaryItemType>();
            weapon.transform.SetParent(c.transform, false);
            c.GetComponent<Inventory>().PickupItem(weapon.ItemType.ID, amount, true, true);
            return weapon;
        }

        static string Bgm()
        {
            // The clip of the first looping AudioSource that is playing; First throws if none is.
            return SoundManager.Instance.GetComponents<AudioSource>().First(s => s.loop && s.isPlaying).clip.name;
        }

        [Fact]
        public void HitCharacterFleesToThePoliceBoxAlertsOthersAndPoliceCome()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            var movePoints = new GameObject("AI_MovePointManager").AddComponent<AI_MovePointManager>();
            // No move points, and both runaway points are the same police box, so the girl's
            // flight can only lead there.
            MainScene.Set(movePoints, "m_movePoints", new MovePoints[0]);
            Transform koban = Point("KoubanPoint", Start + new Vector3(10f, 0f, -10f));
            movePoints.RunawayPoint = new[] { koban, koban };
            GameObject car = SetUpPolice();
            GameObject girl = Npc("Girl", 120, new Vector3(2f, 0f, 0f), 1);
            GameObject boy = Npc("Boy", 121, new Vector3(5f, 0f, 3f));
            Host.Step(2);

            // Ten damage from the player: health reads 90, likability toward the player's ID and
            // mood both read -10, and a chat bubble over the girl shows her str_Aisatu text,
            // checked to be non-empty.
            girl.GetComponent<CharacterHealth>().Damage(10f, girl.transform.position, Vector3.zero, 0f, player, girl);
            CharacterStatus status = girl.GetComponent<CharacterStatus>();
            Assert.Equal(90f, girl.GetComponent<Health>().CurrentHealth);
            Assert.Equal(-10, status.Likability[MainScene.System.m_CharacterStatus.ID]);
            Assert.Equal(-10, status.isMood);
            string pain = girl.GetComponent<ChatEvent>().str_Aisatu;
            Assert.Contains(Object.FindObjectsOfType<ChatHP_UI>(), ui => ui.m_Character == girl && ui.ChatText.text == pain && pain.Length > 0);

            Host.RunSeconds(1.5f);
            CharacterAI girlAI = girl.GetComponent<CharacterAI>(), boyAI = boy.GetComponent<CharacterAI>();
            // Within 1.5 s both flee with the player as attacker; the boy was never hit, so he was
            // alerted by the girl; the car stays hidden as no report has been made yet.
            Assert.Equal(CharacterAI.MoveMode.Runaway, girlAI.isMoveMode);
            Assert.Same(player, girlAI.GetAttacker());
            Assert.Equal(CharacterAI.MoveMode.Runaway, boyAI.isMoveMode);
            Assert.Same(player, boyAI.GetAttacker());
            Assert.False(car.activeSelf);

            // At the police box the girl reports the player: no officer nearby, so reinforcements.
            Host.RunSeconds(6f);
            // A sqrMagnitude below 2 means within about 1.41 units of the police box.
            Assert.True((girl.transform.position - koban.position).sqrMagnitude < 2f);
            Assert.True(car.activeSelf);
            // The car is sent after the player; battle mode, the battle track, an enemy count of 1
            // and the reinforcement message follow.
            Assert.Same(player.transform, car.GetComponent<AgentController>().target);
            Assert.True(MainScene.System.BattleMode);
            Assert.Equal("audiostock_95988s", Bgm());
            Assert.Equal("1", CanvasInfoManager.Instance.Text_Enemy.text);
            Assert.EndsWith(Localize.Instance.FindKey("警察の増援が来た！注意！") + "\n", MainScene.System.m_MessageText.text);
            Transform polices = GameObject.Find("Polices").transform;
            Host.RunSeconds(2f);
            // Two seconds later each template has been cloned once under Polices, each clone
            // hunting the player with the officers' str_Aisatu line.
            Assert.Equal(new[] { "KeikanMan(Clone)", "KeikanWoman(Clone)" }, polices.Cast<Transform>().Select(t => t.name));
            foreach (Transform officer in polices)
            {
                Assert.Same(player, officer.GetComponent<CharacterAI>().GetAttacker());
                Assert.Equal("平和を乱すやつは許さないよ！", officer.GetComponent<ChatEvent>().str_Aisatu);
            }
        }

        [Fact]
        public void ArmedHotheadFightsBackWithBattleMusicButSparesAFriend()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GameObject yankee = Npc("Yankee", 122, new Vector3(2f, 0f, 0f));
            GameObject friend = Npc("Friend", 123, new Vector3(-30f, 0f, 0f));
            int me = MainScene.System.m_CharacterStatus.ID;
            foreach (GameObject c in new[] { yankee, friend })
            {
                // Both get the Kougeki personality and a bat; only the friend is fond of the
                // player, with likability 50.
                c.GetComponent<CharacterStatus>().isPersonality = CharacterStatus.Personality.Kougeki;
                Held<MeleeWeapon>(c, "Bat", 1);
            }
            friend.GetComponent<CharacterStatus>().Likability[me] = 50;
            Host.Step(2);

            yankee.GetComponent<CharacterHealth>().Damage(5f, yankee.transform.position, Vector3.zero, 0f, player, yankee);
            CharacterAI yankeeAI = yankee.GetComponent<CharacterAI>(), friendAI = friend.GetComponent<CharacterAI>();
            // A single 5-point hit makes the yankee attack at once: battle mode, enemy count 1 and
            // the battle track are already set.
            Assert.Equal(CharacterAI.MoveMode.Attack, yankeeAI.isMoveMode);
            Assert.True(MainScene.System.BattleMode);
            Assert.Equal("1", CanvasInfoManager.Instance.Text_Enemy.text);
            Assert.Equal("audiostock_95988s", Bgm());
            friend.GetComponent<CharacterHealth>().Damage(5f, friend.transform.position, Vector3.zero, 0f, player, friend);
            Host.RunSeconds(1.5f);
            // After 1.5 s his purpose is Attacker and the player his target.
            Assert.Equal(CharacterAI.PurposeMode.Attacker, yankeeAI.isPurposeMode);
            Assert.Same(player, yankeeAI.GetAttacker());
            // Still fond of the player (50 - 5) and above 85 health: no revenge, no flight.
            Assert.Equal(45, friend.GetComponent<CharacterStatus>().Likability[me]);
            Assert.Null(friendAI.GetAttacker());
            Assert.Equal(CharacterAI.PurposeMode.Student, friendAI.isPurposeMode);
            Assert.NotEqual(CharacterAI.MoveMode.Runaway, friendAI.isMoveMode);

            // He closes in and swings his bat at the player.
            Host.RunSeconds(2f);
            // One bat hit takes the player to 90.
            Assert.Equal(90f, player.GetComponent<Health>().CurrentHealth);

            // The fighter goes down: out of the battle count, back to the day's music.
            yankee.GetComponent<CharacterHealth>().Damage(500f, yankee.transform.position, Vector3.zero, 0f, player, yankee);
            // Called directly, it re-reads the battle state after the kill: no battle, a count of
            // 0 and another track.
            MainScene.System.BattleCheckBGM();
            Assert.False(MainScene.System.BattleMode);
            Assert.Equal("0", CanvasInfoManager.Instance.Text_Enemy.text);
            Assert.NotEqual("audiostock_95988s", Bgm());
        }

        [Fact]
        public void KilledOfficerRagdollsCallsLimitedReinforcementsAndRespawns()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GameObject car = SetUpPolice();
            GameObject officer = Npc("KeikanLive", 124, new Vector3(3f, 0f, 0f));
            Host.Step(2);

            // 150 damage kills the officer: two frames later it is a ragdoll with its Animator
            // off, marked isDied and showing its die line, and the patrol car is already out.
            officer.GetComponent<CharacterHealth>().Damage(150f, officer.transform.position, Vector3.zero, 0f, player, officer);
            Host.Step(2);
            RagdollGenerater ragdoll = officer.GetComponent<RagdollGenerater>();
            Assert.True(ragdoll.isRagDoll);
            Assert.False(officer.GetComponent<Animator>().enabled);
            Assert.True(officer.GetComponent<ChatEvent>().isDied);
            Assert.Contains(Object.FindObjectsOfType<ChatHP_UI>(), ui => ui.m_Character == officer && ui.ChatText.text == Localize.Instance.FindDie("Ahhhhhhhh!"));
            Assert.True(car.activeSelf);
            Host.RunSeconds(2f);
            Transform polices = GameObject.Find("Polices").transform;
            // The car's call brings a first batch of two officers within 2 s.
            Assert.Equal(2, polices.childCount);

            // Each call spends one of 4 budget points (the last spawns nothing); officers come in
            // two batches at most.
            PoliceManager.Instance.PoliceDie(player);
            Host.RunSeconds(2f);
            // Trace: the death made the first call and brought two; this call brings two more, 4
            // in all; the next two calls, the last spending the final point, add none.
            Assert.Equal(4, polices.childCount);
            PoliceManager.Instance.PoliceDie(player);
            PoliceManager.Instance.PoliceDie(player);
            Host.RunSeconds(2f);
            Assert.Equal(4, polices.childCount);

            // Respawned: on its feet with full health.
            officer.GetComponent<CharacterRespawner>().SpawnLocal(Start + new Vector3(0f, 0f, 8f), Quaternion.identity);
            Host.Step();
            // After SpawnLocal and one step the ragdoll is undone, the Animator is back on and
            // health reads 100.
            Assert.False(ragdoll.isRagDoll);
            Assert.True(officer.GetComponent<Animator>().enabled);
            Assert.Equal(100f, officer.GetComponent<Health>().CurrentHealth);
        }

        [Fact]
        public void WreckedPatrolCarHitAgainStaysWhenCalledBackRepaired()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GameObject car = SetUpPolice();
            // The car is tagged Car and given CarAttack and DamagedEffectON before the first call
            // sends it out.
            car.tag = "Car";
            car.AddComponent<CarAttack>();
            var health = car.GetComponent<CarHealth>();
            health.DamagedEffectON = true;
            PoliceManager.Instance.PoliceDie(player);
            Host.Step(2);
            Assert.True(car.activeSelf);

            // Wrecked, then shot at again: hidden 30 s after the hit that wrecked it.
            health.Damage(500f, car.transform.position, Vector3.zero, 0f, player, car);
            Host.RunSeconds(20f);
            health.Damage(10f, car.transform.position, Vector3.zero, 0f, player, car);
            // The car is gone 31 s after the wrecking hit but only 11 s after the second hit, so
            // the later hit does not restart the 30 s wait.
            Host.RunSeconds(11f);
            Assert.False(car.activeSelf);

            // Called back, it comes repaired and stays.
            PoliceManager.Instance.PoliceDie(player);
            // The call shows the car at once, repaired to MaxHealth, and 25 s later it is still
            // out.
            Assert.True(car.activeSelf);
            Assert.Equal(health.MaxHealth, health.CurrentHealth);
            Host.RunSeconds(25f);
            Assert.True(car.activeSelf);
        }

        [Fact]
        public void KickKnockbackAndShopAttackHurtOrAngerTheirTargets()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            CharacterStatus me = MainScene.System.m_CharacterStatus;
            me.LegStrength = 50;
            var foot = new GameObject("FootR");
            foot.transform.SetParent(player.transform, false);
            // The foot sits 1 unit up and 0.8 ahead with a 0.3 radius, reaching 1.1 ahead; the
            // target stands 1.8 ahead.
            foot.transform.localPosition = new Vector3(0f, 1f, 0.8f);
            foot.AddComponent<CapsuleCollider>().radius = 0.3f;
            foot.AddComponent<KickAttackHitCollider>();
            // Adding KickAttackHitCollider registers this collider as the player's KickColliderR.
            Assert.Same(foot.GetComponent<Collider>(), me.KickColliderR);
            GameObject target = Npc("Target", 125, new Vector3(0f, 0f, 1.8f));
            // The kick: a melee use whose state carries KickAttackStartEnd, used with Fire.
            MainScene.Set(Held<MeleeWeapon>(player, "Kick", 1), "m_UseState", "Kick");
            // The behaviour sits on the Animator's Kick state, the state the melee use enters
            // through m_UseState.
            HostAnimator.AddBehaviour<KickAttackStartEnd>(player.GetComponent<Animator>(), "Kick");
            Host.Step(2);
            Assert.Equal(100f, target.GetComponent<Health>().CurrentHealth);
            Taps.Press("Fire");
            Assert.True(me.isKickAttack);
            // Stepping 0.4 forward brings the foot's reach to 1.5 while the kick is live; the hit
            // takes the target to 85 and clears the kick flag.
            player.transform.position += Vector3.forward * 0.4f;
            Host.Step(2);
            Assert.Equal(85f, target.GetComponent<Health>().CurrentHealth);
            Assert.False(me.isKickAttack);

            // A second kick at nobody: once its state is left, walking up to a passer-by hurts nobody.
            Host.RunSeconds(1f);
            // Turned round, the kick swings at empty space; after 2 s its state has been left.
            player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Taps.Press("Fire");
            Host.RunSeconds(2f);
            GameObject passer = Npc("Passer", 129, new Vector3(0f, 0f, -1.4f));
            Host.Step(2);
            // Stepping back 0.4 brings the foot toward the passer 1.4 behind the start, yet with
            // no kick running he keeps 100 health.
            player.transform.position += Vector3.back * 0.4f;
            Host.Step(2);
            Assert.Equal(100f, passer.GetComponent<Health>().CurrentHealth);
            Assert.False(me.isKickAttack);

            // A knockback with no attacker ragdolls the character for 5 s; it then gets up.
            var blast = new GameObject("Blast");
            blast.transform.position = target.transform.position;
            BoxCollider box = blast.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 2f);
            blast.AddComponent<ImpulseTrigger>();
            Host.Step(2);
            RagdollGenerater ragdoll = target.GetComponent<RagdollGenerater>();
            Assert.True(ragdoll.isRagDoll);
            // The knockback ragdolls the target without taking health: it still reads 85.
            Assert.Equal(85f, target.GetComponent<Health>().CurrentHealth);
            blast.SetActive(false);
            Host.RunSeconds(5.5f);
            Assert.False(ragdoll.isRagDoll);

            // Hitting the shop turns its clerk against the attacker, once only.
            GameObject clerk = Npc("Clerk", 126, new Vector3(10f, 0f, 0f));
            var shop = new GameObject("Conveni").AddComponent<ShopDestroyTrigger>();
            MainScene.Set(shop, "Clerk", new[] { clerk });
            // After two hits the clerk's likability toward the player is -100, he targets the
            // player, HumanConveniRunaway is set and the shop component is disabled.
            shop.Damage(10f, shop.transform.position, Vector3.zero, 0f, player, shop.gameObject);
            shop.Damage(10f, shop.transform.position, Vector3.zero, 0f, player, shop.gameObject);
            Assert.Equal(-100, clerk.GetComponent<CharacterStatus>().Likability[me.ID]);
            Assert.Same(player, clerk.GetComponent<CharacterAI>().GetAttacker());
            Assert.True(MainScene.System.HumanConveniRunaway);
            Assert.False(shop.enabled);

            // A pistol shot at the clerk hurts him and uses up one of its two rounds.
            ShootableWeapon pistol = Held<ShootableWeapon>(player, "Pistol", 2);
            player.GetComponent<Inventory>().EquipItem((PrimaryItemType)pistol.ItemType);
            // Facing 90 degrees turns the player toward +x, where the clerk stands 10 units off.
            player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Taps.Press("Fire");
            Assert.Equal(90f, clerk.GetComponent<Health>().CurrentHealth);
            // One round spent leaves a count of 1 of the 2 picked up.
            Assert.Equal(1, player.GetComponent<Inventory>().GetItemCount(pistol.ItemType, true));
        }
    
        [Fact]
        public void PoliceBoxReportSendsALivingOfficerElseReinforcementsAtMostEveryThreeSeconds()
        {
            LoadMainScene();
            GameObject player = MainScene.Player;
            GameObject car = SetUpPolice();
            GameObject officer = Npc("Omawari", 127, new Vector3(-10f, 0f, 0f));
            // The only living officer a report can send is the one listed in
            // StudentManager.Polices.
            StudentManager.Instance.Polices = new[] { officer };
            var box = new GameObject("Koban");
            box.transform.position = Start + new Vector3(20f, 0f, 20f);
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.AddComponent<PoliceRunawayKobanTrigger>();
            GameObject runner = Npc("Runner", 128, new Vector3(10f, 0f, 10f));
            CharacterAI runnerAI = runner.GetComponent<CharacterAI>();
            // The runner's AI is off so the test sets its move mode by hand; AttackerAdd gives it
            // the player to report.
            runnerAI.enabled = false;
            runnerAI.AttackerAdd(player);
            Host.RunSeconds(3f);

            // Moves the runner from its start point into the police box with the given move mode,
            // two frames on each side, so each call is a new entry.
            void Enter(CharacterAI.MoveMode mode)
            {
                runnerAI.isMoveMode = mode;
                runner.transform.position = Start + new Vector3(10f, 0f, 10f);
                Host.Step(2);
                runner.transform.position = box.transform.position;
                Host.Step(2);
            }

            // Arriving in Goto mode reports nothing; only Runaway does.
            Enter(CharacterAI.MoveMode.Goto);
            Assert.Null(officer.GetComponent<CharacterAI>().GetAttacker());
            Enter(CharacterAI.MoveMode.Runaway);
            Assert.Same(player, officer.GetComponent<CharacterAI>().GetAttacker());
            Assert.Equal(Localize.Instance.FindChat("平和を乱すやつは許さないよ！"), officer.GetComponent<ChatEvent>().str_Aisatu);
            Assert.EndsWith(Localize.Instance.FindKey("警察に通報された！注意！") + "\n", MainScene.System.m_MessageText.text);
            // With a living officer at hand, the report sends him and the patrol car stays hidden.
            Assert.False(car.activeSelf);

            // With the officer down, a report calls reinforcements, but not twice within 3 s.
            officer.GetComponent<Health>().Damage(500f, officer.transform.position, Vector3.zero, 0f, runner, officer);
            // With the officer down the report falls to reinforcements, yet less than 3 s after
            // the last report it sends no car; 3 s later the next report does.
            Enter(CharacterAI.MoveMode.Runaway);
            Assert.False(car.activeSelf);
            Host.RunSeconds(3f);
            Enter(CharacterAI.MoveMode.Runaway);
            Assert.True(car.activeSelf);
        }
    }
}
