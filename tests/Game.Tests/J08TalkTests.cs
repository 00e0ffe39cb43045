/*
 * Drives the talk menu against an NPC standing in the player's probe. Setup builds the main scene
 * with ChoiceMenus.Build as its extra step, so the menus exist when the scene wakes. It places
 * character 20 1.2 units in front of the player start and runs 31 frames so the probe can find it.
 * Each test then opens the menu with Press("Talk") and picks entries with Tap, and reads speech
 * with Bubble and button captions with Label. Likability is an array indexed by character ID: the
 * NPC's entry 8 is its feeling toward the player, and the player's entry 20 is toward the NPC.
 */
using Start;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using StandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Taps;

namespace Game.Tests
{
    // J8: talking to a character: the talk probe, TalkAreaTrigger and the "Talk" button open the talk
    // menu (TalkManager); its choices run through SentakuManager and the command list.
    public class J08TalkTests : GameTest
    {
        // The main scene with its menus and an NPC (ID 20) standing just in front of the player.
        static GameObject Setup(out SystemManager sm, string talkOther = "")
        {
            sm = LoadMainScene(ChoiceMenus.Build);
            GameObject npc = MainScene.AddCharacter("Mika", 20, MainScene.PlayerStart + new Vector3(0f, 0f, 1.2f));
            // An empty TalkOther (the default) hides the menu's "TalkOther" entry, as the first
            // test asserts.
            npc.GetComponent<ChatEvent>().TalkOther = talkOther;
            // 31 frames is the wait used after every move in these tests before the probe's target
            // (GiveChara) is asserted.
            Host.Step(31);
            return npc;
        }

        [Fact]
        public void ProbeAndTalkButtonOpenTheMenuAndHelloGreetsBothWays()
        {
            GameObject npc = Setup(out SystemManager sm);
            GameObject player = sm.m_Character;
            CharacterStatus cs = npc.GetComponent<CharacterStatus>();
            // Starting at 10, the hello adds one: 10 → 11, while the player's likability toward ID
            // 20 goes from 0 to 1.
            cs.Likability[8] = 10;
            Assert.Same(npc, sm.m_CharacterStatus.GiveChara);
            Assert.True(sm.CF2_ButtonTalk.activeSelf);

            Press("Talk");
            Assert.True(sm.m_CanvasTalk.activeSelf);
            // The open talk menu pauses the clock. Choosing an entry closes the menu and sets
            // timeScale back to 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(GameObject.Find("TalkOther"));
            Tap("TalkHello");
            Assert.False(sm.m_CanvasTalk.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(11, cs.Likability[8]);
            Assert.Equal(1, sm.m_CharacterStatus.Likability[20]);
            Assert.Equal("Hello!", Bubble(npc));
            Assert.Equal("Hello!", Bubble(player));
            // After a hello the player's controller stays off until the greeting's time is over.
            // 3.1 seconds is enough for it to come back on.
            Assert.False(player.GetComponent<ControllerHandler>().enabled);
            Host.RunSeconds(3.1f);
            Assert.True(player.GetComponent<ControllerHandler>().enabled);

            // A clerk behind a counter is talked to through the counter's trigger.
            GameObject clerk = MainScene.AddCharacter("Clerk", 21, MainScene.PlayerStart + new Vector3(20f, 0f, 3f));
            // The counter is built inactive and gets its trigger collider and its TCharacter
            // before activation, so the TalkAreaTrigger wakes already set up.
            GameObject counter = new GameObject("TalkArea");
            counter.SetActive(false);
            counter.transform.position = MainScene.PlayerStart + new Vector3(20f, 0f, 0f);
            counter.AddComponent<BoxCollider>().isTrigger = true;
            MainScene.Set(counter.AddComponent<TalkAreaTrigger>(), "TCharacter", clerk);
            counter.SetActive(true);
            // The player stands inside the counter's trigger, three units from the clerk, so the
            // clerk is reached through the trigger and not by the probe.
            player.transform.position = counter.transform.position;
            Host.Step(31);
            Assert.Same(clerk, sm.m_CharacterStatus.GiveChara);
            Assert.True(sm.CF2_ButtonTalk.activeSelf);
            // 40 units away is outside both the probe and the trigger. Two frames later the target
            // is cleared and the Talk button is hidden.
            player.transform.position = MainScene.PlayerStart + new Vector3(40f, 0f, 0f);
            Host.Step(2);
            Assert.Null(sm.m_CharacterStatus.GiveChara);
            Assert.False(sm.CF2_ButtonTalk.activeSelf);
        }

        // The clock runs on while the player stands facing a thing on the player layer that has no
        // health.
        [Fact]
        public void ProbeOnAThingWithoutHealthLeavesTheClockRunning()
        {
            SystemManager sm = LoadMainScene();
            var crate = new GameObject("Crate");
            crate.layer = LayerMask.NameToLayer("Player");
            crate.transform.position = MainScene.PlayerStart + new Vector3(0f, 0.5f, 1f);
            crate.AddComponent<BoxCollider>();
            Host.Step(31);
            float time = sm.GameTime;
            Host.RunSeconds(2f);
            // A running clock must gain more than 25 of GameTime in two seconds. This shows that
            // standing before the crate did not stop it.
            Assert.True(sm.GameTime - time > 25f);
        }

        // Heal for 3000, revive for 5000 and the part-time job for 1500, each offered by the
        // character's "other" entry: refused without enough money, the exact sum taken or given.
        [Fact]
        public void PaidServicesRefuseShortMoneyAndTakeTheExactSum()
        {
            GameObject npc = Setup(out SystemManager sm, "HEAL 3000");
            CharacterStatus me = sm.m_CharacterStatus;
            CharacterHealth health = sm.m_Character.GetComponent<CharacterHealth>();
            // Health is lowered to 40 so a refused heal (still 40) and a paid heal (full) are told
            // apart.
            health.SetCurrentHealth(40f);
            // 2999 is one short of the 3000 price, so the heal is refused and no money is taken.
            // Exactly 3000 is accepted and leaves 0.
            me.Money = 2999;
            Press("Talk");
            Assert.Equal("HEAL 3000", Label("TalkOther"));
            Tap("TalkOther");
            Assert.Equal(2999, me.Money);
            Assert.Equal(40f, health.CurrentHealth);
            Assert.Contains("You dont have enough money", sm.m_MessageText.text);
            me.Money = 3000;
            Press("Talk");
            Tap("TalkOther");
            Assert.Equal(0, me.Money);
            Assert.Equal(health.MaxHealth, health.CurrentHealth);

            npc.GetComponent<ChatEvent>().TalkOther = "Revival";
            Health boku = sm.ChangeCharacter[0].GetComponent<Health>();
            // 500 damage, with ChangeCharacter[3] as the source, takes ChangeCharacter[0] down to
            // 0 health, the state the revival service acts on.
            boku.Damage(500f, boku.transform.position, Vector3.zero, 0f, sm.ChangeCharacter[3], null);
            me.Money = 4999;
            Press("Talk");
            Tap("TalkOther");
            // Revival does not pay at once: it opens the command canvas, and Choice1 accepts and
            // Choice2 declines.
            Assert.True(sm.m_CanvasCommand.activeSelf);
            Tap("Choice1");
            Host.RunSeconds(1f);
            // With 4999, one short of 5000, accepting takes nothing and the character stays at 0
            // health even a second later.
            Assert.Equal(4999, me.Money);
            Assert.Equal(0f, boku.CurrentHealth);
            me.Money = 5000;
            Press("Talk");
            Tap("TalkOther");
            Tap("Choice2");
            Assert.Equal(5000, me.Money);
            Press("Talk");
            Tap("TalkOther");
            Tap("Choice1");
            Assert.Equal(0, me.Money);
            // The revival takes effect over time. After 0.6 seconds the character is at full
            // health.
            Host.RunSeconds(0.6f);
            Assert.Equal(boku.MaxHealth, boku.CurrentHealth);

            npc.GetComponent<ChatEvent>().TalkOther = "Part time job";
            Press("Talk");
            Tap("TalkOther");
            Tap("Choice1");
            // The job pays 1500 onto 0, then closes the command canvas and lets the clock run.
            Assert.Equal(1500, me.Money);
            Assert.False(sm.m_CanvasCommand.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        // Opens "Talk" until its five lines offer the money request (the third line, by chance),
        // taking the first compliment on the tries that do not.
        static void OpenLinesWithMoneyRequest()
        {
            // 40 tries bound the loop, so a line list that never offers the request fails the test
            // and does not hang.
            for (int i = 0; i < 40; i++)
            {
                Press("Talk");
                Tap("TalkTalk");
                // The money request is recognised by its exact text at index 2 of TalkList.
                if (TalkManager.Instance.TalkList[2] == "お金ちょうだい。") return;
                // Picking the first line closes this round of lines, so the next Press("Talk")
                // starts a fresh round.
                Tap("Choice1");
            }
            Assert.Fail("no money request offered");
        }

        [Fact]
        public void TalkLinesMoveLikabilityAndOnlyAFriendGivesMoney()
        {
            GameObject npc = Setup(out SystemManager sm);
            CharacterStatus cs = npc.GetComponent<CharacterStatus>();
            CharacterStatus me = sm.m_CharacterStatus;
            Press("Talk");
            Tap("TalkTalk");
            // A talk round offers five lines, and Choice1 is captioned with TalkList[0].
            Assert.Equal(5, TalkManager.Instance.TalkList.Count);
            Assert.Equal(TalkManager.Instance.TalkList[0], Label("Choice1"));
            Tap("Choice1");
            // The first line raises the NPC's likability from 0 to 2 and the player's from 0 to 2.
            // Choice5 then takes the NPC's down by 3 (2 → -1) and leaves the player's at 2.
            Assert.Equal(2, cs.Likability[8]);
            Assert.Equal(2, me.Likability[20]);
            Press("Talk");
            Tap("TalkTalk");
            Tap("Choice5");
            Assert.Equal(-1, cs.Likability[8]);
            Assert.Equal(2, me.Likability[20]);

            me.Money = 100;
            OpenLinesWithMoneyRequest();
            // At 9 the NPC refuses the request: the player keeps 100 and the NPC's likability
            // drops by one, 9 → 8.
            cs.Likability[8] = 9;
            Tap("Choice3");
            Assert.Equal(100, me.Money);
            Assert.Equal(8, cs.Likability[8]);
            OpenLinesWithMoneyRequest();
            // At 15, with mood 5 and 1000 money of its own, the NPC gives 20 (100 → 120). Its
            // likability drops 15 → 14 and its mood 5 → 4.
            cs.Likability[8] = 15;
            cs.isMood = 5;
            cs.Money = 1000;
            Tap("Choice3");
            Assert.Equal("ほらよ。", Bubble(npc));
            Assert.Equal(120, me.Money);
            Assert.Equal(14, cs.Likability[8]);
            Assert.Equal(4, cs.isMood);
        }

        // Come, kiss, apologize and status each answer by the character's likability.
        [Fact]
        public void ComeKissApologizeAndStatusFollowLikability()
        {
            GameObject npc = Setup(out SystemManager sm);
            CharacterStatus cs = npc.GetComponent<CharacterStatus>();
            CharacterAI ai = npc.GetComponent<CharacterAI>();
            // At 5 both the kiss and the call to come are turned down, and the NPC does not take
            // up defending the player.
            cs.Likability[8] = 5;
            Press("Talk");
            Tap("TalkKiss");
            Assert.Equal("No, Thank you.", Bubble(npc));
            Press("Talk");
            Tap("TalkCome");
            Assert.Equal("Sorry,I'm busy now.", Bubble(npc));
            Assert.False(ai.DefendHuman);

            // An apology raises -20 to -10, but raises -4 only to 0, with its own spoken reply.
            cs.Likability[8] = -20;
            Press("Talk");
            Tap("TalkApologize");
            Assert.Equal(-10, cs.Likability[8]);
            Press("Talk");
            Tap("TalkStatus");
            // The status page shows the NPC's name and its current likability, here -10 after the
            // apology.
            Assert.Equal("Mika", StatusManager.Instance.NameText.text);
            Assert.Contains("Likability : -10", StatusManager.Instance.StatusText.text);
            cs.Likability[8] = -4;
            Press("Talk");
            Tap("TalkApologize");
            Assert.Equal(0, cs.Likability[8]);
            Assert.Equal("Huh!?", Bubble(npc));

            cs.Likability[8] = 70;
            float speed = ai.Speed;
            Press("Talk");
            Tap("TalkKiss");
            Assert.Equal(71, cs.Likability[8]);
            Vector3 gap = npc.transform.position - sm.m_Character.transform.position;
            // At 70 the kiss is accepted (70 → 71) and brings the NPC to 0.39 units from the
            // player.
            Assert.Equal(0.39f, gap.magnitude, 3);
            // A character without a seat ability is kissed all the same.
            Object.Destroy(npc.GetComponent<Sit>());
            // The NPC goes back 1.2 units ahead along the player's facing, and 31 frames let the
            // probe pick it up again before the next kiss.
            npc.transform.position = sm.m_Character.transform.position + sm.m_Character.transform.forward * 1.2f;
            Host.Step(31);
            Press("Talk");
            Tap("TalkKiss");
            Assert.Equal(72, cs.Likability[8]);
            gap = npc.transform.position - sm.m_Character.transform.position;
            Assert.Equal(0.39f, gap.magnitude, 3);
            Press("Talk");
            Tap("TalkCome");
            Assert.Equal("OK.", Bubble(npc));
            // At 72 the NPC agrees to come: it defends the player and its AI speed rises by 4.
            Assert.True(ai.DefendHuman);
            Assert.Same(sm.m_Character, ai.DefendCharacter);
            Assert.Equal(speed + 4, ai.Speed);
        }
    }
}
