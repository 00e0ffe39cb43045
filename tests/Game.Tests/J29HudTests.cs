/*
 * Checks the HUD in the main scene. Hud builds the help canvas with its pages and buttons, the
 * help button and the system message panel, and LoadMainScene runs it as setup. The tests advance
 * time with Host.RunSeconds and Step, and read the scene manager's message panel, event-notice
 * canvas and info counters. They tap buttons by name and check that help pauses time and hides the
 * on-screen controls until closed, and that messages, notices and the lover, friend and popularity
 * counters follow their timing and counting rules.
 */
using Start;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J29: the HUD: messages, event notices, counters and the help pages.
    public class J29HudTests : GameTest
    {
        // The help canvas (three pages, its buttons), the help button and the system message panel.
        static void Hud()
        {
            // The three pages start inactive; the manager turns one on at a time and writes its
            // number to PageText and the page count to PageMax.
            GameObject help = MainScene.Root("CanvasHelp");
            help.AddComponent<Canvas>();
            CanvasHelpManager manager = help.AddComponent<CanvasHelpManager>();
            GameObject[] pages = { MainScene.Child("Page1", help), MainScene.Child("Page2", help), MainScene.Child("Page3", help) };
            foreach (GameObject p in pages) p.SetActive(false);
            MainScene.Set(manager, "Pages", pages);
            MainScene.Set(manager, "PageText", MainScene.Child("PageText", help).AddComponent<Text>());
            MainScene.Set(manager, "PageMax", MainScene.Child("PageMax", help).AddComponent<Text>());
            MainScene.Button("HelpNext", b => b.Help_NextPage(), help);
            MainScene.Button("HelpPrev", b => b.Help_PrevPage(), help);
            MainScene.Button("HelpClose", b => b.CloseThisWindow_AndShowTPC(), help);
            // HelpButton goes on the existing CF2-Canvas rather than the help canvas, so it can be
            // tapped while help is closed.
            MainScene.Button("HelpButton", b => b.ButtonHelp(), Host.FindAny("CF2-Canvas"));
            MainScene.SystemMessage();
        }

        /// <summary>
        /// Reads the page number the help manager last wrote.
        /// </summary>
        static string PageShown()
        {
            return Host.FindAny("PageText").GetComponent<Text>().text;
        }

        [Fact]
        public void MessagesAndNoticesShowForTheirTimeAndHelpTurnsItsPages()
        {
            SystemManager sm = LoadMainScene(Hud);
            // A second in, the hint to the weapon shop shows for 3 s plus 3 s more.
            Host.RunSeconds(1.1f);
            Assert.True(sm.m_Message.activeSelf);
            string hint = sm.m_MessageText.text;
            Assert.StartsWith("武器が必要なら", hint);
            // At 6.9 s the message still shows and by 7.1 s it has closed, which fits a hint shown
            // at about 1 s for 6 s.
            Host.RunSeconds(5.8f);
            Assert.True(sm.m_Message.activeSelf);
            Host.RunSeconds(0.2f);
            Assert.False(sm.m_Message.activeSelf);

            // The new message follows the hint, and each line ends in a newline.
            sm.MessageAdd("Hello");
            Host.Step();
            Assert.True(sm.m_Message.activeSelf);
            // The newest four messages stay, oldest first.
            Assert.Equal(hint + "Hello\n", sm.m_MessageText.text);
            Host.RunSeconds(3f);
            Assert.False(sm.m_Message.activeSelf);

            // Notices queue: each stays 2 s plus 1 s per five characters.
            sm.ShowEventNotice("Party!");
            // Party! has 6 characters, giving 2 s plus 1 s, so Wedding shows by 3.1 s. Wedding has
            // 7 characters, also 3 s, so the canvas is closed by 6.2 s.
            sm.ShowEventNotice("Wedding");
            Assert.True(sm.m_CanvasEventNotice.activeSelf);
            Assert.Equal("Party!", sm.m_EventNoticeText.text);
            Host.RunSeconds(3.1f);
            Assert.Equal("Wedding", sm.m_EventNoticeText.text);
            Host.RunSeconds(3.1f);
            Assert.False(sm.m_CanvasEventNotice.activeSelf);

            // A 10 s system message is up before help opens, so the final check can see the Help
            // control hide it.
            CanvasSystemMassageManager.Instance.Show("Saving", 10f);
            // Opening help pauses time, hides the controller canvas and starts on page 1 of 3.
            // Prev from page 1 wraps to page 3, and two Nexts go from 3 to 1 to 2.
            Assert.True(Host.Tap("HelpButton"));
            Assert.Equal(0f, Time.timeScale);
            Assert.False(sm.m_CanvasUserController.activeSelf);
            Assert.True(Host.FindAny("Page1").activeSelf);
            Assert.Equal("1", PageShown());
            Assert.Equal("/ 3", Host.FindAny("PageMax").GetComponent<Text>().text);
            Assert.True(Host.Tap("HelpPrev"));
            Assert.Equal("3", PageShown());
            Assert.False(Host.FindAny("Page1").activeSelf);
            Assert.True(Host.FindAny("Page3").activeSelf);
            Assert.True(Host.Tap("HelpNext"));
            Assert.True(Host.Tap("HelpNext"));
            Assert.Equal("2", PageShown());
            // Closing hides help, restores the controller canvas and sets time scale back to 1.
            Assert.True(Host.Tap("HelpClose"));
            Assert.False(Host.FindAny("CanvasHelp").activeSelf);
            Assert.True(sm.m_CanvasUserController.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // The Help control button opens help where it was left and hides the system message.
            HostInput.SetButton("Help", true);
            Host.Step();
            HostInput.SetButton("Help", false);
            Assert.Equal("2", PageShown());
            Assert.False(CanvasSystemMassageManager.Instance.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void PausedNoticeWaitsMessageTimeIsCappedAndCountersFollowThePopularityPass()
        {
            SystemManager sm = LoadMainScene(Hud);
            // With time stopped the notice is not shown. Once time resumes, the queued First (5
            // characters, 3 s) shows before Second.
            Time.timeScale = 0f;
            sm.ShowEventNotice("First");
            Assert.False(sm.m_CanvasEventNotice.activeSelf);
            Time.timeScale = 1f;
            sm.ShowEventNotice("Second");
            Assert.Equal("First", sm.m_EventNoticeText.text);
            Host.RunSeconds(3.1f);
            Assert.Equal("Second", sm.m_EventNoticeText.text);

            // Each message adds 3 s only while under 10 s: five messages stay 12 s.
            Host.RunSeconds(6f);
            // From zero the time goes 3, 6, 9, 12, and the fifth message finds 12 and adds
            // nothing. m1 drops out of the text.
            for (int i = 1; i <= 5; i++) sm.MessageAdd("m" + i);
            Host.RunSeconds(11.9f);
            Assert.True(sm.m_Message.activeSelf);
            Assert.Equal("m2\nm3\nm4\nm5\n", sm.m_MessageText.text);
            Host.RunSeconds(0.2f);
            Assert.False(sm.m_Message.activeSelf);

            // A lover (70 or more) and a friend (30 or more) among the students.
            int me = sm.m_CharacterStatus.ID;
            GameObject lover = MainScene.AddCharacter("Lover", 2, new Vector3(20f, 0f, 20f));
            GameObject friend = MainScene.AddCharacter("Friend", 3, new Vector3(24f, 0f, 20f));
            lover.GetComponent<CharacterStatus>().Likability[me] = 80;
            friend.GetComponent<CharacterStatus>().Likability[me] = 45;
            StudentManager.Instance.Students1_1 = new[] { lover, friend };
            sm.PopCalcBegin();
            // The popularity pass is given 32 frames before the counters are read.
            Host.Step(32);
            Assert.Equal("1", CanvasInfoManager.Instance.Text_Lover.text);
            Assert.Equal("1", CanvasInfoManager.Instance.Text_Friend.text);
            Assert.Equal("12.5", CanvasInfoManager.Instance.Text_Pop.text);
            Assert.Contains(lover, sm.LoverObj[sm.m_CharaNum].List);

            // Asked with a refresh, the lover count covers the whole pass, not its first five.
            StudentManager.Instance.Students1_1 = new[] { friend, friend, friend, friend, friend, lover };
            // Six students now stand in the list with the lover sixth, and a refreshed count still
            // finds the one lover.
            Assert.Equal(1, sm.GetLoversCnt(true));
        }
    }
}
