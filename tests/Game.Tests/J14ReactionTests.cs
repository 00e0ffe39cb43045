/*
 * Checks how students react to the player: greetings, speech bubbles, likability and mood, love
 * and anger, and a student who becomes a defender. Load adds the managers the AI reaches and fits
 * the bubble prefab with a Slider. Student builds each character from an inactive prefab, so the
 * copy wakes with its likability and chat settings already set. Tests then move the player with
 * WalkTo or by setting its position, and run frames or seconds. Bubble finds the bubble whose name
 * label matches ("Chara <ID>" unless renamed) and returns its text, or null.
 */
using System.Linq;
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.UI;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J14: reactions and friendship: greetings, speech bubbles, likability and mood, love and anger, a defender.
    public class J14ReactionTests : GameTest
    {
        static GameObject Particle(string name, bool loveFace = false)
        {
            // Each particle is a template with a ParticleSystem. With loveFace it also carries a
            // LoveFaceHot, which the love test finds under the student's head.
            GameObject t = Host.MakeTemplate(name);
            t.AddComponent<ParticleSystem>();
            if (loveFace) t.AddComponent<LoveFaceHot>();
            return t;
        }

        // The main scene plus the seat and particle managers the AI reaches; the bubble prefab with
        // its health slider, awake at the start as the scene's bubbles are (or asleep until first shown).
        static SystemManager Load(bool bubbleAwake = true)
        {
            return LoadMainScene(() =>
            {
                // The list is made only when still null, so a list set earlier is kept.
                if (TSVReader.tsvDatas == null) TSVReader.tsvDatas = new System.Collections.Generic.List<string[]>();
                MainScene.Root("ChairManager").AddComponent<ChairManager>();
                MainScene.Root("ChatManager").AddComponent<ChatManager>();
                AI_MovePointManager points = MainScene.Root("AI_MovePointManager").AddComponent<AI_MovePointManager>();
                // An empty move-point array leaves the AI no regular points. The two runaway
                // points are roots, and the second is moved 200 units away.
                MainScene.Set(points, "m_movePoints", new MovePoints[0]);
                points.RunawayPoint = new[] { MainScene.Root("RunawayPoint0").transform, MainScene.Root("RunawayPoint1").transform };
                points.RunawayPoint[1].position = new Vector3(0f, 0f, 200f);
                ParticleManager pm = MainScene.Root("ParticleManager").AddComponent<ParticleManager>();
                pm.Heart = Particle("Heart");
                pm.Anger = Particle("Anger");
                pm.Fun = Particle("Fun");
                pm.Blush = Particle("Blush", true);
                // The bubble prefab is SystemManager's ChatFukidasiBase. The Slider added here is
                // the health bar the last test reads.
                GameObject bubble = Host.FindAny("SystemManager").GetComponent<SystemManager>().ChatFukidasiBase;
                bubble.AddComponent<Slider>();
                // false leaves the bubble asleep until its first line, as in the last test.
                bubble.GetComponent<ChatHP_UI>().ActiveOnStart = bubbleAwake;
            });
        }

        // A student who greets the coming player, with its likability toward the player (ID 8) set by
        // LikeSet; made from a prefab, so every Awake sees its LikeSet and ChatChange.
        static GameObject Student(string name, int id, Vector3 at, int like, bool ai = true, System.Action<GameObject> parts = null)
        {
            GameObject prefab = MainScene.AddCharacter(name, id, at, 1);
            // The prefab stays inactive while LikeSet and ChatEvent are set, so none of its
            // components wakes early. The copy wakes only when activated below.
            prefab.SetActive(false);
            LikeSet set = prefab.AddComponent<LikeSet>();
            // TargetID 8 points LikeSet at the player, so like becomes the student's
            // Likability[8].
            MainScene.Set(set, "TargetID", 8);
            MainScene.Set(set, "Like", like);
            ChatEvent chat = prefab.GetComponent<ChatEvent>();
            chat.ComeNearTalk = true;
            chat.str_Aisatu = "Hello!";
            parts?.Invoke(prefab);
            GameObject c = Object.Instantiate(prefab);
            c.name = name;
            // The prefab is destroyed, leaving only the copy in the world.
            Object.Destroy(prefab);
            c.SetActive(true);
            // ai false keeps the student's AI off, so it stays where it was placed.
            c.GetComponent<CharacterAI>().enabled = ai;
            return c;
        }

        static string Bubble(string name)
        {
            // Only the first bubble with that name is read, and null means no bubble carries the
            // name at all.
            ChatHP_UI ui = Object.FindObjectsOfType<ChatHP_UI>().FirstOrDefault(u => u.NameText.text == name);
            return ui == null ? null : ui.ChatText.text;
        }

        static void WalkTo(GameObject player, GameObject chara)
        {
            // 0.7 units short along z puts the player close enough to be greeted, and two frames
            // let the reaction run.
            player.transform.position = chara.transform.position + new Vector3(0f, 0f, -0.7f);
            Host.Step(2);
        }

        [Fact]
        public void StudentsGreetTheComingPlayerAndOneInLoveBlushesAndDefendsThePlayer()
        {
            SystemManager sm = Load();
            GameObject player = sm.m_Character;
            GameObject ken = Student("Ken", 30, player.transform.position + new Vector3(0f, 0f, 8f), 10);
            // Ken at likability 10 and Mika at 80 stand eight units off, too far to greet: no
            // bubble carries Ken's name yet.
            GameObject mika = Student("Mika", 20, player.transform.position + new Vector3(8f, 0f, 8f), 80);
            Host.Step(3);
            Assert.Null(Bubble("Chara 30"));

            WalkTo(player, ken);
            Assert.Equal("Hello!", Bubble("Chara 30"));

            WalkTo(player, mika);
            // At 80 Mika answers with a line of her own instead of the greeting. A heart and a
            // blush with LoveFaceHot appear under her head.
            Assert.Equal("好き。", Bubble("Chara 20"));
            Transform head = mika.GetComponent<CharacterStatus>().Headtrm;
            Assert.NotNull(head.Find("Heart(Clone)"));
            Assert.NotNull(head.GetComponentInChildren<LoveFaceHot>());
            CharacterAI ai = mika.GetComponent<CharacterAI>();
            // She becomes a defender of the player and is listed in the player's DefenderChara.
            Assert.Equal(CharacterAI.PurposeMode.Defender, ai.isPurposeMode);
            Assert.Same(player, ai.DefendCharacter);
            Assert.Contains(mika, sm.m_CharacterStatus.DefenderChara);

            // The player walks on 10 units; she follows.
            for (int i = 0; i < 100; i++)
            {
                player.transform.position += new Vector3(0.1f, 0f, 0f);
                Host.Step();
            }
            Host.RunSeconds(2f);
            // After the player moves 10 units and two more seconds pass, she must be within 2
            // units (squared distance under 4).
            Assert.True((mika.transform.position - player.transform.position).sqrMagnitude < 4f);

            GameObject yankee = MainScene.AddCharacter("Yankee", 120, mika.transform.position + new Vector3(5f, 0f, 0f));
            yankee.tag = "Enemy";
            Host.Step();
            // The tagged enemy is placed 0.7 units from Mika, so one frame later her AI reports it
            // as the attacker.
            yankee.transform.position = mika.transform.position + new Vector3(0.7f, 0f, 0f);
            Host.Step();
            Assert.Same(yankee, ai.GetAttacker());
        }

        [Fact]
        public void AHitLowersLikabilityAndMoodWithAPainLineThenTheStudentFleesAndLaterSendsThePlayerAway()
        {
            SystemManager sm = Load();
            GameObject player = sm.m_Character;
            GameObject ken = Student("Ken", 30, player.transform.position + new Vector3(0f, 0f, 8f), 10);
            Host.Step(3);
            CharacterStatus status = ken.GetComponent<CharacterStatus>();
            // 20 damage from the player drops the likability from 10 to -10 and the mood to -10.
            // The line shown is one of ChatEvent.str_Damage.
            ken.GetComponent<Health>().Damage(20f, ken.transform.position, Vector3.zero, player);
            Assert.Equal(-10, status.Likability[8]);
            Assert.Equal(-10, status.isMood);
            Assert.Contains(Bubble("Chara 30"), ken.GetComponent<ChatEvent>().str_Damage);
            // 1.2 seconds after the hit the student is in Runaway mode, and walking up to it now
            // gets a rejecting line.
            Host.RunSeconds(1.2f);
            Assert.Equal(CharacterAI.MoveMode.Runaway, ken.GetComponent<CharacterAI>().isMoveMode);
            WalkTo(player, ken);
            Assert.Equal("Get away!", Bubble("Chara 30"));
        }

        [Fact]
        public void GreetingsFollowTheHourWaitTenSecondsAndNeedLikabilityWhereAsked()
        {
            SystemManager sm = Load();
            GameObject player = sm.m_Character;
            GameObject ken = Student("Ken", 30, player.transform.position + new Vector3(0f, 0f, 8f), 10, false, p =>
            {
                ChatChange change = p.AddComponent<ChatChange>();
                change.ForTime = true;
                // ChangeTime and strChangeTimeAisatu are parallel arrays: the greeting used is the
                // one matching the latest entry the game clock has passed.
                MainScene.Set(change, "ChangeTime", new[] { 25200, 43200 });
                MainScene.Set(change, "strChangeTimeAisatu", new[] { "Good morning!", "Good afternoon!" });
            });
            GameObject aya = Student("Aya", 21, player.transform.position + new Vector3(8f, 0f, 8f), 0, false);
            // Aya, at likability 0 and set to greet only above it, greets no one.
            aya.GetComponent<ChatEvent>().Like1OverAisatu = true;
            Host.Step(3);

            WalkTo(player, ken);
            Assert.Equal("Good morning!", Bubble("Chara 30"));
            WalkTo(player, aya);
            Assert.Null(Bubble("Chara 21"));
            // GameTime is moved past 43200 just after Ken greeted, yet five seconds later he
            // repeats the same greeting. Another six seconds (eleven in all) pass the ten-second
            // wait, and the new one appears.
            sm.GameTime = 43300f;
            Host.RunSeconds(5f);
            WalkTo(player, ken);
            Assert.Equal("Good morning!", Bubble("Chara 30"));
            WalkTo(player, aya);
            Host.RunSeconds(6f);
            WalkTo(player, ken);
            Assert.Equal("Good afternoon!", Bubble("Chara 30"));
        }

        [Fact]
        public void SpeechBubblesAreReusedPerSpeakerHiddenWhenMutedAndClearedAfterTheirTime()
        {
            SystemManager sm = Load();
            GameObject player = sm.m_Character;
            GameObject ken = Student("Ken", 30, player.transform.position + new Vector3(0f, 0f, 2f), 10, false);
            GameObject mika = Student("Mika", 20, player.transform.position + new Vector3(1f, 0f, 2f), 10, false);
            Host.Step(2);
            // ChatNewText(speaker, line, …): two lines from Ken and one from Mika give two named
            // bubbles. Ken's second line reuses his bubble, which now shows "Three".
            sm.ChatNewText(ken, "One", 0.2f);
            sm.ChatNewText(mika, "Two", 0.2f, 4f, 5f);
            sm.ChatNewText(ken, "Three", 0.2f);
            ChatHP_UI[] shown = Object.FindObjectsOfType<ChatHP_UI>().Where(u => u.NameText.text.Length > 0).ToArray();
            Assert.Equal(new[] { "Chara 20", "Chara 30" }, shown.Select(u => u.NameText.text).OrderBy(n => n));
            Assert.Equal("Three", Bubble("Chara 30"));

            CharacterStatus mikaStatus = mika.GetComponent<CharacterStatus>();
            // With NameChange on, the bubble label follows Name, so Mika's bubble is now found as
            // "Mikachan".
            mikaStatus.NameChange = true;
            mikaStatus.Name = "Mikachan";
            sm.ChatNewText(mika, "Four", 0.2f, 4f, 5f);
            Assert.Equal("Four", Bubble("Mikachan"));
            // With FukidashiON off, Ken's new line is not shown and his bubble keeps "Three".
            ken.GetComponent<CharacterStatus>().FukidashiON = false;
            sm.ChatNewText(ken, "Five", 0.2f);
            Assert.Equal("Three", Bubble("Chara 30"));
            // A line without a speaker shows nothing.
            sm.ChatNewText(null, "Six", 0.2f);
            Assert.DoesNotContain(Object.FindObjectsOfType<ChatHP_UI>(), u => u.ChatText.text == "Six");

            // After six seconds Mika's bubble, given extra timing arguments, is cleared while
            // Ken's still shows "Three". Ten seconds later Ken's is cleared too.
            Host.RunSeconds(6f);
            Assert.Null(Bubble("Mikachan"));
            Assert.Equal("Three", Bubble("Chara 30"));
            Host.RunSeconds(10f);
            Assert.Null(Bubble("Chara 30"));
        }

        [Fact]
        public void ABubbleAsleepUntilItsFirstLineShowsTheSpeakersHealth()
        {
            // The bubble prefab starts asleep. Ken's first line wakes his bubble, and its health
            // bar then shows his health: max 100, value 100.
            SystemManager sm = Load(false);
            GameObject ken = Student("Ken", 30, sm.m_Character.transform.position + new Vector3(0f, 0f, 2f), 10, false);
            Host.Step(2);
            sm.ChatNewText(ken, "One", 0.2f);
            Host.Step(2);
            Slider bar = Object.FindObjectsOfType<ChatHP_UI>().First(u => u.m_Character == ken).GetComponent<Slider>();
            Assert.Equal("One", Bubble("Chara 30"));
            Assert.Equal(100f, bar.maxValue);
            Assert.Equal(100f, bar.value);
        }
    }
}
