/*
 * Builds a small award canvas in the main scene and checks which reward paths change the
 * character's money: none do until DestroyManager.isDebug is set, after which the free money
 * button, the daily award's yes and the store each pay a fixed sum. The daily award stamps today's
 * date in PlayerPrefs, so after a save and reload its notice can no longer be tapped. The second
 * test goes from the title through the start-with-ad window into town. The third checks that
 * AdsManager.PlayMovieReward pauses, mutes and later turns the screen only when the Adfurikun test
 * hook reports an ad ready.
 */
using System;
using Start;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // J25: ads, free money and the daily award. No ad ever plays here (DestroyManager.JavaShowAd goes to
    // Android and never answers): without a test hook nothing is rewarded; the game's own isDebug
    // branch, or the Adfurikun test hook, gives the reward.
    public class J25AdsAwardTests : GameTest
    {
        // The town's award canvas: free money and gift buttons, the store (a free and a paid pack), the
        // rate-us panel, and the daily award
        // (its notice, hidden in the scene, whose tap opens the award window with its "yes" button).
        static void AwardCanvas()
        {
            GameObject root = MainScene.Root("CanvasTimeAward");
            root.AddComponent<Canvas>();
            timeAward award = root.AddComponent<timeAward>();
            award.freeMoneyBtn = FlowScenes.Button(root, "FreeMoneyButton", b => { });
            award.GiftBtn = FlowScenes.Button(root, "GiftButton", b => { });
            award.RateUs = MainScene.Child("RateUs", root);
            award.storepanel = MainScene.Child("StorePanel", root);
            // The store buttons call BuyMoneyClick with the strings shown; with isDebug on, the
            // two taps together add 300.
            FlowScenes.Button(award.storepanel, "BuyFree", b => award.BuyMoneyClick("0,0"));
            FlowScenes.Button(award.storepanel, "Buy5000", b => award.BuyMoneyClick("1,120"));
            award.daytimeaward = MainScene.Child("dayaward", root);
            FlowScenes.Button(award.daytimeaward, "yes", b => { });
            // The notice opens the daily award window and starts hidden; it becomes tappable
            // within the 3.1 seconds the test runs before tapping it.
            award.dayawardText = FlowScenes.Button(root, "DayAwardNotice", b => award.daytimeaward.SetActive(true));
            award.dayawardText.SetActive(false);
        }

        static int Money { get { return SystemManager.Instance.m_CharacterStatus.Money; } }

        [Fact]
        public void FreeMoneyAndDailyAwardPayOnlyThroughTheDebugHandlerPurchasesNeverAndTheAwardOnceADay()
        {
            LoadMainScene(AwardCanvas);
            Assert.False(GameObject.Find("dayaward"));
            Host.RunSeconds(3.1f);
            int money = Money;
            Assert.True(Host.Tap("DayAwardNotice"));
            Assert.True(Host.Tap("yes"));
            Assert.True(Host.Tap("FreeMoneyButton"));
            Assert.True(Host.Tap("BuyFree"));
            Assert.True(Host.Tap("Buy5000"));
            Host.RunSeconds(1);
            Assert.Equal(money, Money);
            // No dayGetAwardTimesDay key means that without isDebug the daily award was not
            // recorded as taken.
            Assert.False(PlayerPrefs.HasKey("dayGetAwardTimesDay"));

            // Worked sums with isDebug on: free money adds 300, the daily yes adds 500 (800 in
            // all), and the two buys add 300 (1100 in all).
            DestroyManager.Instance.isDebug = true;
            Assert.True(Host.Tap("FreeMoneyButton"));
            Assert.Equal(money + 300, Money);
            Assert.True(Host.Tap("yes"));
            Assert.Equal(money + 800, Money);
            Assert.True(Host.Tap("BuyFree"));
            Assert.True(Host.Tap("Buy5000"));
            Host.RunSeconds(1);
            Assert.Equal(money + 1100, Money);
            Assert.False(GameObject.Find("dayaward"));
            Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay")).Date);

            // Saving PlayerPrefs before Host.Reset lets the reloaded scene read today's date, so
            // four seconds later the notice is still not tappable.
            PlayerPrefs.Save();
            Host.Reset(DataFolder);
            LoadMainScene(AwardCanvas);
            Host.RunSeconds(4);
            Assert.False(Host.Tap("DayAwardNotice"));
        }

        [Fact]
        public void WatchingTheAdToStartGivesMoneyInTownOnlyThroughTheDebugHandler()
        {
            StartGame(AwardCanvas);
            Assert.True(Host.Tap("StartButton"));
            // The PlayMovieStartButton is added to the CanvasPlayVideoAd that the StartButton tap
            // brings up, and it calls that window's click handler.
            FlowScenes.Button(CanvasPlayVideoAd.Instance.gameObject, "PlayMovieStartButton", b => b.OnCanvasPlayMovieStartBtnClick());
            Assert.True(Host.Tap("PlayMovieStartButton"));
            Host.RunSeconds(2);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.False(DestroyManager.Instance.isAward);

            DestroyManager.Instance.isDebug = true;
            Assert.True(Host.Tap("PlayMovieStartButton"));
            Host.RunSeconds(3);
            Assert.Equal(MainScene.Name, SceneManager.GetActiveScene().name);
            // isAward is already false on arrival in town, yet the 400 is paid within the next
            // four seconds.
            Assert.False(DestroyManager.Instance.isAward);
            int money = Money;
            Host.RunSeconds(4);
            Assert.Equal(money + 400, Money);
        }

        [Fact]
        public void RewardMoviePausesAndMutesOnlyWhenAnAdIsReady()
        {
            Host.Boot(typeof(AdsManager).Assembly);
            Host.Step(2);
            // Portrait is set first so that a turn to LandscapeLeft can only come from
            // PlayMovieReward.
            Screen.orientation = ScreenOrientation.Portrait;
            AdsManager.Instance.PlayMovieReward(1f);
            Host.Step(3);
            Assert.False(SoundManager.Instance.volume.mute);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            try
            {
                AdfurikunMovieRewardUtility.TestForceReady(true);
                AdsManager.Instance.PlayMovieReward(1f);
                // With an ad forced ready, the call pauses time and mutes at once; three frames
                // later both are undone, and about a second after that the screen turns to
                // LandscapeLeft.
                Assert.Equal(0f, Time.timeScale);
                Assert.True(SoundManager.Instance.volume.mute);
                Host.Step(3);
                Assert.Equal(1f, Time.timeScale);
                Assert.False(SoundManager.Instance.volume.mute);
                Host.RunSeconds(1.1f);
                Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            }
            finally
            {
                // The forced ready flag and the screen orientation are global, so they are reset
                // even when an assert fails.
                AdfurikunMovieRewardUtility.TestForceReady(false);
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }
    }
}
