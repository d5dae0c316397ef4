/*
 * Checks the costume bonanza event: its date window, fetching the remote announcement, the coin
 * objects, the coins panel that moves leftover coins into snacks after the event, and the mystery
 * van panel's text, timer and intro popup. NewBonanza builds a manager from start and end offsets
 * in days from m_Now plus an announcement JSON, and counts its media downloads in m_Downloads.
 * Time moves only through SceneBuilder.Run and Engine.Step, so every timed effect is checked after
 * such a call.
 */
using System;
using System.IO;
using DRAVATRO;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BonanzaTests
    {
        /// <summary>
        /// An announcement with an empty items list, so the manager has no remote text to take.
        /// </summary>
        private const string NO_ITEMS = "{\"items\": []}";

        /// <summary>
        /// Taken once, so bonanza dates and announcement dates share one reference time.
        /// </summary>
        private readonly DateTime m_Now = DateTime.Now;
        private CostumeBonanzaManager m_Bonanza;
        /// <summary>
        /// Raised by every manager NewBonanza builds in a test, since each one gets the same
        /// counting handler.
        /// </summary>
        private int m_Downloads;

        public BonanzaTests()
        {
            SceneBuilder.NewScene();
        }

        private void NewBonanza(double i_StartDays, double i_EndDays, string i_Announcement)
        {
            m_Bonanza = SceneBuilder.NewBonanza(m_Now.AddDays(i_StartDays), m_Now.AddDays(i_EndDays), i_Announcement);
            m_Bonanza.OnMediaDataDownloaded += () => m_Downloads++;
        }

        /// <summary>
        /// Starts a fresh scene with a window manager and a bonanza, opens the van panel, then runs
        /// 0.2 seconds so the panel has set itself up before a test reads it.
        /// </summary>
        private MysteryVanCostumeBonanzaHandler OpenVanPanel(double i_StartDays, double i_EndDays, string i_Announcement)
        {
            SceneBuilder.NewScene();
            SceneBuilder.NewWindowManager();
            NewBonanza(i_StartDays, i_EndDays, i_Announcement);
            MysteryVanCostumeBonanzaHandler panel = SceneBuilder.NewVanPanel();
            SceneBuilder.Run(0.2f);
            return panel;
        }

        private static string Text(Component i_Root, string i_Name)
        {
            return SceneBuilder.Find<TextMeshProUGUI>(i_Root, i_Name).text;
        }

        /// <summary>
        /// Sets coins and snacks before the panel activates; snacks start at 10, so the five-coin
        /// transfer test expects 15.
        /// </summary>
        private static BonanzaCoinsPanel NewCoinsPanel(int i_Coins)
        {
            ProgressionManager.Instance.BonanzaCoins = i_Coins;
            ProgressionManager.Instance.ScoobySnacks = 10;
            BonanzaCoinsPanel panel = SceneBuilder.NewObject<BonanzaCoinsPanel>("BonanzaCoinsPanel");
            panel.gameObject.AddComponent<Animator>();
            SceneBuilder.Part<TextMeshProUGUI>(panel, "m_BonanzaCoinsCount");
            SceneBuilder.Part<TextMeshProUGUI>(panel, "m_ScoobySnackCount");
            panel.gameObject.SetActive(true);
            Engine.Step(0.05f);
            return panel;
        }

        [Fact]
        public void EventWindow_FollowsTheSerializedDatesOnceStarted()
        {
            // The window runs from a day ago to two days ahead, so the event is on and has
            // started; slightly under two days remain, whose Days part is 1.
            NewBonanza(-1, 2, NO_ITEMS);
            Assert.True(CostumeBonanzaManager.IsDuringBonanzaEvent());
            Assert.True(CostumeBonanzaManager.TimeUntilEventStart.Ticks < 0);
            Assert.Equal(1, CostumeBonanzaManager.TimeUntilEventEnd.Days);

            // With the start a day ahead, the event is off, and just under 24 hours remain before
            // it starts, so the Hours part reads 23.
            NewBonanza(1, 2, NO_ITEMS);
            Assert.False(CostumeBonanzaManager.IsDuringBonanzaEvent());
            Assert.Equal(23, CostumeBonanzaManager.TimeUntilEventStart.Hours);
        }

        [Fact]
        public void FetchBonanzaInfo_KeepsTheDescriptionOfTheItemWhoseDatesHoldNow()
        {
            // Builds a current item and an expired one, and splices the second into the first's
            // items list.
            string current = SceneBuilder.Announcement(m_Now.AddDays(-1), m_Now.AddDays(1), "Coins everywhere");
            string expired = SceneBuilder.Announcement(m_Now.AddDays(-9), m_Now.AddDays(-8), "Last month");
            // Both items in one list: the current one, then the expired one.
            NewBonanza(-1, 2, current.Replace("}]}", "}, " + expired.Substring("{\"items\": [".Length)));

            // The fetch completes during the 0.1-second run; only the description of the item
            // whose dates hold now is kept, and one download is reported.
            m_Bonanza.FetchBonanzaInfo();
            SceneBuilder.Run(0.1f);

            Assert.Equal("Coins everywhere", m_Bonanza.BonanzaText);
            Assert.Equal(1, m_Downloads);
        }

        [Fact]
        public void FetchBonanzaInfo_FetchesNothingWithoutTheNet()
        {
            NewBonanza(-1, 2, SceneBuilder.Announcement(m_Now.AddDays(-1), m_Now.AddDays(1), "Coins everywhere"));
            // With the network marked unreachable the fetch does nothing: the text stays null and
            // no download is counted.
            Application.internetReachability = NetworkReachability.NotReachable;

            m_Bonanza.FetchBonanzaInfo();
            SceneBuilder.Run(0.1f);

            Assert.Null(m_Bonanza.BonanzaText);
            Assert.Equal(0, m_Downloads);
        }

        [Fact]
        public void LanguageChange_FetchesTheAnnouncementAgain()
        {
            NewBonanza(-1, 2, SceneBuilder.Announcement(m_Now.AddDays(-1), m_Now.AddDays(1), "Coins everywhere"));
            m_Bonanza.FetchBonanzaInfo();
            SceneBuilder.Run(0.1f);
            // Rewrites the file behind the source URL with French text, so the next fetch reads
            // new content.
            File.WriteAllText(new Uri(m_Bonanza.m_SourceURLPrefix).LocalPath, SceneBuilder.Announcement(m_Now.AddDays(-1), m_Now.AddDays(1), "Des pièces partout"));

            // Changing the language makes the manager fetch again, giving the French text and a
            // second download.
            LocalizationManager.Instance.CurrentLang = SystemLanguage.French;
            SceneBuilder.Run(0.1f);

            Assert.Equal("Des pièces partout", m_Bonanza.BonanzaText);
            Assert.Equal(2, m_Downloads);
        }

        [Fact]
        public void Coins_ShowOnlyDuringTheEvent_AndAfterItTheirCountMovesToSnacks()
        {
            // During the event the coin stays shown after three seconds and the coin count is
            // untouched.
            NewBonanza(-1, 2, NO_ITEMS);
            BonanzaCoinObject coin = new GameObject("Coin").AddComponent<BonanzaCoinObject>();
            BonanzaCoinsPanel during = NewCoinsPanel(5);
            SceneBuilder.Run(3f);
            Assert.True(coin.gameObject.activeSelf);
            Assert.Equal(5, ProgressionManager.Instance.BonanzaCoins);

            // After the event a new coin hides itself, and the panel first shows the five coins.
            NewBonanza(-3, -1, NO_ITEMS);
            coin = new GameObject("Coin").AddComponent<BonanzaCoinObject>();
            BonanzaCoinsPanel after = NewCoinsPanel(5);
            Engine.Step(0.05f);
            Assert.False(coin.gameObject.activeSelf);
            Assert.Equal("5", Text(after, "BonanzaCoinsCount"));

            // At 1.5 seconds the Transfer trigger fires and the stored counts move at once, to 0
            // coins and 15 snacks, while the snack text lags.
            SceneBuilder.Run(1.5f);
            Assert.True(after.GetComponent<Animator>().IsTriggerSet("Transfer"));
            Assert.Equal(0, ProgressionManager.Instance.BonanzaCoins);
            Assert.Equal(15, ProgressionManager.Instance.ScoobySnacks);
            Assert.NotEqual("15", Text(after, "ScoobySnackCount"));
            // The snack text reaches 15 only after a further 0.8 seconds.
            SceneBuilder.Run(0.8f);
            Assert.Equal("15", Text(after, "ScoobySnackCount"));

            // Leaving the screen during the transfer loses no coins.
            BonanzaCoinsPanel left = NewCoinsPanel(5);
            // NewCoinsPanel resets snacks to 10 and coins to 5; destroying the panel after the
            // 1.5-second transfer point still leaves 15, so the five coins are added exactly once.
            SceneBuilder.Run(1.6f);
            GameObject.Destroy(left.gameObject);
            SceneBuilder.Run(0.8f);
            Assert.Equal(15, ProgressionManager.Instance.ScoobySnacks);
        }

        [Fact]
        public void CoinsPanel_AfterTheEventWithNoCoins_HidesItself()
        {
            // After the event with zero coins there is nothing to transfer, so the panel hides
            // itself.
            NewBonanza(-3, -1, NO_ITEMS);

            BonanzaCoinsPanel panel = NewCoinsPanel(0);

            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void VanPanel_DuringTheEvent_ShowsTheRemoteTextAndDaysLeft_AndOpensTheIntroPopupOnce()
        {
            // The event ends 3.5 days ahead, and the timer shows whole days, "3 days left".
            MysteryVanCostumeBonanzaHandler panel = OpenVanPanel(-1, 3.5, SceneBuilder.Announcement(m_Now.AddDays(-1), m_Now.AddDays(1), "Coins everywhere"));

            Assert.Equal("Coins everywhere", Text(panel, "BonanzaEventText"));
            Assert.Equal("3 days left", Text(panel, "BonanzaTimerText"));
            Assert.True(panel.transform.FindNode("BonanzaLights").gameObject.activeSelf);
            Assert.Contains(WindowID.ID.BonanzaIntroPopup, WindowManager.Instance.ActiveWindows);

            // After the intro popup is closed and the panel reopened, the popup does not open
            // again.
            WindowManager.Instance.RemoveWindow(WindowID.ID.BonanzaIntroPopup, false);
            GameObject.Destroy(panel.gameObject);
            SceneBuilder.NewVanPanel();
            SceneBuilder.Run(0.1f);
            Assert.DoesNotContain(WindowID.ID.BonanzaIntroPopup, WindowManager.Instance.ActiveWindows);
            // The download event still has two handlers, the test's counter and one other, after
            // one panel was destroyed and another opened.
            Assert.Equal(2, m_Bonanza.OnMediaDataDownloaded.GetInvocationList().Length);
        }

        [Fact]
        public void VanPanel_CollapsesToTheTimerAfterTenSecondsWithoutTheIntroPopup_AndToggles()
        {
            MysteryVanCostumeBonanzaHandler panel = OpenVanPanel(-1, 3.5, NO_ITEMS);
            Animator animator = SceneBuilder.Find<Animator>(panel, "BonanzaPanelAnimator");

            // While the intro popup is open, 11 seconds pass without the panel collapsing.
            SceneBuilder.Run(11f);
            Assert.False(animator.IsTriggerSet("ToTimer"));
            // Once the popup is closed, about ten seconds more bring the ToTimer trigger.
            WindowManager.Instance.RemoveWindow(WindowID.ID.BonanzaIntroPopup, false);
            SceneBuilder.Run(10.1f);
            Assert.True(animator.IsTriggerSet("ToTimer"));

            // Toggling switches between the Open and ToTimer triggers, and each toggle clears the
            // other trigger.
            panel.ToggleBonanzaPanel();
            Assert.True(animator.IsTriggerSet("Open"));
            Assert.False(animator.IsTriggerSet("ToTimer"));
            panel.ToggleBonanzaPanel();
            Assert.False(animator.IsTriggerSet("Open"));
            Assert.True(animator.IsTriggerSet("ToTimer"));
        }

        [Fact]
        public void VanPanel_WithoutRemoteText_ShowsTheSignOnTheFinalDay_TheOverTextAfter_AndNoTimerBefore()
        {
            // Ending 0.2 days ahead makes this the final day; with no remote text, the built-in
            // sign text shows.
            MysteryVanCostumeBonanzaHandler panel = OpenVanPanel(-1, 0.2, NO_ITEMS);
            Assert.Equal("Costume bonanza! Collect coins for new costumes.", Text(panel, "BonanzaEventText"));
            Assert.Equal("Final day!", Text(panel, "BonanzaTimerText"));

            // After the event the over text shows, and the timer and lights are hidden.
            panel = OpenVanPanel(-3, -1, NO_ITEMS);
            Assert.Equal("The costume bonanza is over.", Text(panel, "BonanzaEventText"));
            Assert.False(panel.transform.FindNode("BonanzaTimerText").gameObject.activeSelf);
            Assert.False(panel.transform.FindNode("BonanzaLights").gameObject.activeSelf);

            // Before the event starts, the timer is hidden.
            panel = OpenVanPanel(1, 3, NO_ITEMS);
            Assert.False(panel.transform.FindNode("BonanzaTimerText").gameObject.activeSelf);
        }
    }
}
