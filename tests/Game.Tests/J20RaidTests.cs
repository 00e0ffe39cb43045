/*
 * Builds the yakuza hideout and the building break with its gang from objects made in the test,
 * then moves the player or drives a truck through them, running time with Host.RunSeconds and
 * checking YakuzaEventManager and BuildingBreakManager state. Template makes enemy characters with
 * their AI on, Point makes marker transforms, Area makes trigger boxes, and WalkTo teleports the
 * player and lets time run so the triggers fire. Every position is an offset from the scene's
 * player start, so the layout moves with it.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J20: the yakuza hideout raid and the building break with its gang.
    public class J20RaidTests : GameTest
    {
        /// <summary>
        /// Captured once when the class is initialized; every layout offset below is measured from
        /// it.
        /// </summary>
        static readonly Vector3 Start = MainScene.PlayerStart;

        // The main scene with its enemy group switched on.
        static void LoadScene()
        {
            LoadMainScene();
            MainScene.System.CharacterEnemy.SetActive(true);
        }

        // A gang member as the scene holds it: an enemy character with its AI on.
        static GameObject Template(string name, int id, Transform parent)
        {
            // Templates start 60 units ahead of the player start, away from the hideout's
            // triggers.
            GameObject c = MainScene.AddCharacter(name, id, Start + new Vector3(0f, 0f, 60f));
            c.GetComponent<CharacterAI>().enabled = true;
            c.AddComponent<Die>();
            c.tag = "Enemy";
            // worldPositionStays is true, so parenting keeps the template where it was built.
            if (parent != null) c.transform.SetParent(parent, true);
            return c;
        }

        static Transform Point(string name, Vector3 offset)
        {
            var go = new GameObject(name);
            go.transform.position = Start + offset;
            return go.transform;
        }

        /// <summary>
        /// A 4 x 4 x 4 trigger box for one hideout place, firing on enter or on exit as given; its
        /// name joins the place and the type.
        /// </summary>
        static YakuzaEventAreaTrigger Area(YakuzaEventManager.Place place, YakuzaEventAreaTrigger.TriggerType type, Vector3 offset)
        {
            var go = new GameObject("Area" + place + type);
            go.transform.position = Start + offset;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 4f, 4f);
            YakuzaEventAreaTrigger area = go.AddComponent<YakuzaEventAreaTrigger>();
            area.Area = place;
            area.triggerType = type;
            return area;
        }

        static void WalkTo(Vector3 offset, float seconds = 1f)
        {
            // The player is teleported rather than walked; the default second of run time lets the
            // trigger callbacks fire.
            MainScene.Player.transform.position = Start + offset;
            Host.RunSeconds(seconds);
        }

        [Fact]
        public void WalkingThroughTheHideoutCallsOutItsGangAndBoss()
        {
            LoadScene();
            var gang = new GameObject("YakuzaGroup").transform;
            YakuzaEventManager yakuza = YakuzaEventManager.Instance;
            yakuza.YakuzaObj = Template("Yakuza", 140, null);
            // The boss template is parented under the gang group; the ordinary yakuza template has
            // no parent.
            yakuza.KumityouObj = Template("Kumityou", 141, gang);
            var cell = new GameObject("Rouya");
            yakuza.YakuzaObj_Rouya = new[] { cell };
            yakuza.SpawnPointJimusyo = new[] { Point("J0", new Vector3(30f, 0f, 0f)), Point("J1", new Vector3(32f, 0f, 0f)) };
            yakuza.SpawnPointKumityouShitsu = new[] { Point("K0", new Vector3(40f, 0f, 0f)) };
            yakuza.YakuzaWeapons = new GameObject[0];
            // Layout along x: hall exit at 10, cells at 20, office at 30, boss room at 40, all ten
            // units to the side of the player start.
            Area(YakuzaEventManager.Place.Jimusyo, YakuzaEventAreaTrigger.TriggerType.Enter, new Vector3(30f, 0f, 10f));
            Area(YakuzaEventManager.Place.Rouya, YakuzaEventAreaTrigger.TriggerType.Enter, new Vector3(20f, 0f, 10f));
            Area(YakuzaEventManager.Place.Kumityo, YakuzaEventAreaTrigger.TriggerType.Enter, new Vector3(40f, 0f, 10f));
            Area(YakuzaEventManager.Place.Hiroma, YakuzaEventAreaTrigger.TriggerType.Exit, new Vector3(10f, 0f, 10f));
            // One step with everything built, before the manager is switched on.
            Host.Step();
            yakuza.enabled = true;
            Host.RunSeconds(2.5f);
            Assert.False(yakuza.KumityouObj.activeSelf);
            Assert.False(cell.activeSelf);
            Assert.False(yakuza.YakuzaObj.activeSelf);
            // The templates and the cell stay hidden; only the two clones, one for each office
            // spawn point, are active under the gang.
            Assert.Equal(new[] { "Yakuza(Clone)1", "Yakuza(Clone)2" }, gang.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

            // Entering the cell area opens the cells.
            WalkTo(new Vector3(20f, 0f, 10f));
            Assert.True(cell.activeSelf);
            WalkTo(new Vector3(30f, 0f, 10f));
            GameObject player = MainScene.Player;
            // DestroyObj holds what the raid has spawned; the null filter skips destroyed or empty
            // entries.
            GameObject[] office = yakuza.DestroyObj.Where(o => o != null).ToArray();
            Assert.Equal(2, office.Length);
            foreach (GameObject y in office)
            {
                Assert.Same(gang, y.transform.parent);
                Assert.Same(player.transform, y.GetComponent<CharacterAI>().Agent_Target);
            }
            // Leaving the office and entering again must not spawn another pair.
            WalkTo(new Vector3(30f, 0f, 20f));
            WalkTo(new Vector3(30f, 0f, 10f));
            Assert.Equal(2, yakuza.DestroyObj.Count(o => o != null));

            WalkTo(new Vector3(40f, 0f, 10f));
            Assert.True(yakuza.KumityouObj.activeSelf);
            Assert.True(yakuza.EnterKumityoShitsu);
            Assert.Same(player.transform, yakuza.KumityouObj.GetComponent<CharacterAI>().Agent_Target);
            // Three entries now: the two office men and the boss.
            Assert.Equal(3, yakuza.DestroyObj.Count(o => o != null));

            // Back out through the hall: the cells close and the boss room can be raided again.
            WalkTo(new Vector3(10f, 0f, 10f));
            WalkTo(new Vector3(0f, 0f, 0f));
            Assert.False(cell.activeSelf);
            Assert.False(yakuza.EnterKumityoShitsu);

            // A new week sends the gang home and hides the boss.
            MainScene.System.week = (MainScene.System.week + 1) % 7;
            // After 1.5 seconds the raid has been cleared: the boss is hidden and none of the
            // spawned gang remain.
            Host.RunSeconds(1.5f);
            Assert.False(yakuza.KumityouObj.activeSelf);
            Assert.Equal(0, yakuza.DestroyObj.Count(o => o != null));
        }
    
        // The building break scene: BuildingBreakManager with its gang templates and points, and a
        // house with its debris, enemy points and Momogumi gang.
        static HouseBreak House(out BuildingBreakManager manager, out Transform gang, out GameObject debris)
        {
            new GameObject("RagdollManager").AddComponent<RagdollManager>();
            gang = new GameObject("BreakGang").transform;
            // The worker has no parent; it is registered below as the "Enemy/sagyouin" prefab, so
            // its spawned copy is named "sagyouin(Clone)".
            GameObject worker = Template("sagyouin", 142, null);
            manager = new GameObject("BuildingBreakManager").AddComponent<BuildingBreakManager>();
            // CharaObj slot 0 is left null; slot 1 is the Momogumi member and slot 2 their boss,
            // both parented under the break gang.
            MainScene.Set(manager, "CharaObj", new[] { null, Template("Momo", 143, gang), Template("MomoKumityo", 144, gang) });
            MainScene.Set(manager, "MomogumiPoints", new[] { Point("M0", new Vector3(-20f, 0f, 0f)), Point("M1", new Vector3(-22f, 0f, 0f)) });
            MainScene.Set(manager, "KumityouMomoPoints", Point("Boss", new Vector3(-30f, 0f, 0f)));
            MainScene.Set(manager, "MomogumiAddPoints", new[] { Point("A0", new Vector3(-25f, 0f, 5f)) });
            // The templates are stepped once while active, and only then is the worker switched
            // off and registered.
            Host.Step();
            worker.SetActive(false);
            Host.RegisterPrefab("Enemy/sagyouin", worker);

            var house = new GameObject("House");
            house.transform.position = Start + new Vector3(0f, 0f, -20f);
            // A solid, non-trigger 6 x 4 x 6 box at z = -20, so it spans -23 to -17 along z.
            house.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
            debris = new GameObject("HouseDebris");
            // Debris starts hidden; the break shows it in place of the house.
            debris.SetActive(false);
            HouseBreak hb = house.AddComponent<HouseBreak>();
            MainScene.Set(hb, "ObjRigidbody", debris);
            // EnemyPoint, isSniper and CharaNum are parallel two-entry arrays, one entry per enemy
            // point.
            MainScene.Set(hb, "EnemyPoint", new[] { Point("E0", new Vector3(-10f, 0f, -20f)), Point("E1", new Vector3(-12f, 0f, -20f)) });
            MainScene.Set(hb, "isSniper", new[] { false, true });
            MainScene.Set(hb, "CharaNum", new[] { 0, 1 });
            MainScene.Set(hb, "MomogumiShow", true);
            return hb;
        }

        static GameObject Truck(float speed)
        {
            var truck = new GameObject("Truck");
            truck.tag = "Car";
            // The truck's front edge sits at z = -24, one unit from the house's near face at -23,
            // moving toward it along +z.
            truck.transform.position = Start + new Vector3(0f, 0f, -26f);
            truck.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 4f);
            truck.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, speed);
            return truck;
        }

        [Fact]
        public void TruckSmashesHouseAndTheGangWithItsBossAttacks()
        {
            LoadScene();
            HouseBreak house = House(out BuildingBreakManager manager, out Transform gang, out GameObject debris);
            Truck(10f);
            // At 10 units per second the one-unit gap closes well within half a second.
            Host.RunSeconds(0.5f);
            Assert.False(house.gameObject.activeSelf);
            Assert.True(debris.activeSelf);

            // 4 s later the worker and a Momogumi member; 1 s after, the Momogumi wave; the boss 2 s on.
            Host.RunSeconds(4f);
            GameObject player = MainScene.Player;
            GameObject worker = Host.FindAny("sagyouin(Clone)");
            Assert.Same(gang, worker.transform.parent);
            // The worker's AI records the player as its attacker.
            Assert.Same(player, worker.GetComponent<CharacterAI>().GetAttacker());
            Host.RunSeconds(1f);
            // Three Momogumi counted after the wave.
            Assert.Equal(3, manager.MomogumiCnt);
            Assert.Contains(Localize.Instance.FindKey("注意！ロケランがいっぱい！ 止まると当たるよ！"), MainScene.System.m_MessageText.text);
            Host.RunSeconds(2f);
            Assert.NotNull(manager.KumityoObj);
            Assert.Equal("MomoKumityo(Clone)", manager.KumityoObj.name);
            Assert.True(manager.KumityoObj.activeSelf);
            // The boss is made a sniper.
            Assert.True(manager.KumityoObj.GetComponent<CharacterAI>().isSniper);
            Host.RunSeconds(4.5f);
            Assert.Contains(Localize.Instance.FindKey("ボスが塔の上にいる！"), MainScene.System.m_MessageText.text);

            // Reinforcements 20 s after the boss, every 10 s, until the boss falls.
            Host.RunSeconds(16f);
            // The first reinforcement arrives 20 seconds after the boss, and another comes 10
            // seconds later.
            Assert.Equal(4, manager.MomogumiCnt);
            Host.RunSeconds(10f);
            Assert.Equal(5, manager.MomogumiCnt);
            // 1000 damage takes down the boss, with the player as attacker.
            manager.KumityoObj.GetComponent<Health>().Damage(1000f, Vector3.zero, Vector3.zero, 0f, player, manager.KumityoObj);
            Host.RunSeconds(20f);
            // After the boss falls no further reinforcements come.
            Assert.Equal(5, manager.MomogumiCnt);
            Host.RunSeconds(30f);
            // The debris is cleared away once the fight has been over long enough.
            Assert.False(debris.activeSelf);
        }

        [Fact]
        public void SoftKnockOrEnemiesOffBringNoGangAndTheWaveComesOnce()
        {
            LoadScene();
            HouseBreak house = House(out BuildingBreakManager manager, out Transform gang, out GameObject debris);
            GameObject truck = Truck(4f);
            Host.RunSeconds(1.5f);
            // At 4 units per second the hit is too soft to break the house.
            Assert.True(house.gameObject.activeSelf);

            // The truck is sent back to its start at full speed to break the house again.
            truck.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            truck.transform.position = Start + new Vector3(0f, 0f, -26f);
            // With the enemy group off, the house still breaks but no worker or Momogumi appear.
            MainScene.System.CharacterEnemy.SetActive(false);
            Host.RunSeconds(6f);
            Assert.False(house.gameObject.activeSelf);
            Assert.Null(Host.FindAny("sagyouin(Clone)"));
            Assert.Equal(0, manager.MomogumiCnt);

            // The boss's attack animation calls the wave; it comes only once.
            MainScene.System.CharacterEnemy.SetActive(true);
            var anim = new GameObject("MomoAnim").AddComponent<Event_MomogumiAtackStart>();
            // The attack start is called twice, yet the count shows one wave of two.
            anim.AttackStart(0);
            anim.AttackStart(0);
            Assert.Equal(2, manager.MomogumiCnt);
        }
}
}
