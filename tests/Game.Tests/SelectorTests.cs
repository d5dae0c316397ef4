/*
 * Tests for the mystery selector window that drive it the way a player would and then check its
 * labels, shown nodes, audio, windows and progress. The constructor builds a fresh scene,
 * mysteries, bundles and audio for each test. The helpers then work on the `m_Selector` that
 * `Open` stores: `Tap` and `Open` each advance the scene by half a second, so a transition has
 * settled before the asserts run. Some tests change a mystery in `m_Mysteries` or swap the bonanza
 * before calling `Open`, because the selector reads that state when it opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVATRO;
using DRAVATRO.Audio;
using Example;
using RenneVan;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class SelectorTests
    {
        /// <summary>
        /// Indexed by digit, so `Array.IndexOf` turns a word on the age gate's label back into its
        /// digit; for example, "seven" gives 7.
        /// </summary>
        private static readonly string[] DIGIT_WORDS = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
        /// <summary>
        /// An empty items list, for a bonanza that carries no items.
        /// </summary>
        private const string NO_ITEMS = "{\"items\": []}";

        /// <summary>
        /// Filled by `NewMysteries`; the tests refer to entries by index (0 to 2) and set fields on
        /// them before opening the selector.
        /// </summary>
        private readonly List<Mystery> m_Mysteries;
        private readonly AssetbundleManager m_Bundles;
        /// <summary>
        /// Stays null until `Open` runs or a test fetches the window itself.
        /// </summary>
        private MysterySelectorWindow m_Selector;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own scene and managers
        /// from these calls.
        /// </summary>
        public SelectorTests()
        {
            SceneBuilder.NewScene();
            // This bonanza ran from three days ago until yesterday, so it is already over; only
            // the bonanza scroll test replaces it with one that is running.
            SceneBuilder.NewBonanza(DateTime.Now.AddDays(-3), DateTime.Now.AddDays(-1), NO_ITEMS);
            SceneBuilder.NewWindowManager();
            m_Mysteries = SceneBuilder.NewMysteries();
            m_Bundles = SceneBuilder.LoadBundles(SceneBuilder.NewBundleServer(), "generic");
            // Registers one audio event for every `AudioID_Global` name, so `TestAudio.IsPlaying`
            // can check any ID the selector plays.
            TestAudio.NewController(Enum.GetNames(typeof(AudioID_Global)));
            // Empty input, so any console read sees end of input unless a test supplies lines, as
            // the rating test does.
            Console.SetIn(new StringReader(string.Empty));
        }

        /// <summary>
        /// Opens the selector and runs its intro cutscene and first panel update.
        /// </summary>
        private void Open()
        {
            WindowManager.Instance.AddWindow(WindowID.ID.MysterySelectorWindow);
            m_Selector = (MysterySelectorWindow)WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow);
            // Tests that must see the state during the intro repeat these steps inline and step
            // the engine by smaller amounts.
            SceneBuilder.Run(0.5f);
        }

        private string Text(string i_Label)
        {
            // Finds the `TextMeshProUGUI` with this name under the selector and returns its
            // current text.
            return SceneBuilder.Find<TextMeshProUGUI>(m_Selector, i_Label).text;
        }

        private bool Shown(string i_Part)
        {
            // Reads `activeSelf`, so it reports the node's own flag even when one of its parents
            // is inactive.
            return m_Selector.transform.FindNode(i_Part).gameObject.activeSelf;
        }

        private void Tap(string i_Button)
        {
            // The half second after the tap lets the selector's panel change finish before the
            // caller asserts.
            SceneBuilder.Tap(m_Selector, i_Button);
            SceneBuilder.Run(0.5f);
        }

        private void Drag(float i_X)
        {
            // Only moves the pointer to x (with y 0); the caller must press first with
            // `OnPointerDown` so the drag has a start point.
            SceneBuilder.Find<FingerInput>(m_Selector, "SwipeCollider").OnDrag(new PointerEventData { position = new Vector2(i_X, 0f) });
        }

        [Fact]
        public void Opening_StartsTheMusic_RunsTheIntroCutscene_ThenShowsTheFirstMystery()
        {
            // Music is already playing before the window opens, so the test can check that opening
            // replaces it.
            AudioManager.Instance.Play(AudioID_Global.mus_locationselector);
            // Mask bit for the Cutscene layer, used to test whether the main camera renders that
            // layer.
            int cutsceneBit = 1 << LayerMask.NameToLayer("Cutscene");
            WindowManager.Instance.AddWindow(WindowID.ID.MysterySelectorWindow);
            m_Selector = (MysterySelectorWindow)WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow);

            // 0.05 s after opening, the menu music and ambience have started but the cutscene
            // layer is still culled and Back is hidden.
            Engine.Step(0.05f);
            Assert.True(TestAudio.IsPlaying(AudioID_Global.amb_hub_mystery_selector));
            Assert.True(TestAudio.IsPlaying(AudioID_Global.mus_menu));
            Assert.False(TestAudio.IsPlaying(AudioID_Global.mus_locationselector));
            Assert.Equal(0, Camera.main.cullingMask & cutsceneBit);
            Assert.False(Shown("BackButton"));

            // After half a second the cutscene layer is rendered, Back is shown, the phone
            // animator has its IN trigger and the first mystery's title appears.
            SceneBuilder.Run(0.5f);
            Assert.Equal(cutsceneBit, Camera.main.cullingMask & cutsceneBit);
            Assert.True(Shown("BackButton"));
            Assert.True(SceneBuilder.Find<Animator>(m_Selector, "CellphoneAnim").IsTriggerSet("IN"));
            Assert.Equal("The Haunted Lighthouse", Text("MysteryTitleLabel"));
        }

        [Fact]
        public void Opening_OnTheCurrentMystery_ShowsItAndStopsIt()
        {
            // Making Mystery2 current before opening must make the selector start on it and clear
            // the current mystery.
            MysteryManager.Instance.SelectMystery("Mystery2");

            Open();

            Assert.Equal("The Phantom of the Fair", Text("MysteryTitleLabel"));
            Assert.Null(MysteryManager.Instance.CurrentMystery);
        }

        [Fact]
        public void Browsing_ShowsEachMysterysPanel_ThenTheMoreToComeSlot()
        {
            Open();
            // The first mystery is solved, so it shows the Check sprite.
            Assert.True(Shown("MysterySolvedImg"));
            Assert.Equal("Check", SceneBuilder.Find<UnityEngine.UI.Image>(m_Selector, "MysterySolvedImg").sprite.name);

            // The second mystery is a preview that can be played: it shows followers, stars and
            // Play, with no lock.
            Tap("NextButton");
            Assert.Equal("The Phantom of the Fair", Text("MysteryTitleLabel"));
            Assert.Equal("2000 followers", Text("ViewsLabel"));
            Assert.Equal("3/15", Text("StarsLabel"));
            Assert.True(Shown("PreviewMarker"));
            Assert.False(Shown("MysterySolvedImg"));
            Assert.True(Shown("PlayButton"));
            Assert.False(Shown("LockAnim"));

            // The third entry is locked, so the lock shows and Play, Download and the stars are
            // hidden.
            Tap("NextButton");
            Assert.True(Shown("LockAnim"));
            Assert.False(Shown("PlayButton"));
            Assert.False(Shown("DownloadButton"));
            Assert.False(Shown("StarsLabel"));

            // Two more taps reach the slot after the mysteries, which has an empty title and the
            // more-to-come background.
            Tap("NextButton");
            Tap("NextButton");
            Assert.Equal(string.Empty, Text("MysteryTitleLabel"));
            Assert.True(Shown("MoreToComeLabel"));
            Assert.Equal("MoreToCome", SceneBuilder.Find<UnityEngine.UI.Image>(m_Selector, "CellBG").sprite.name);

            Tap("PreviousButton");
            // The assertion comes right after the language change, with no tap or time step, so
            // the title label must follow `CurrentLang` directly.
            LocalizationManager.Instance.CurrentLang = SystemLanguage.French;
            Assert.Equal("Le vaisseau fantôme", Text("MysteryTitleLabel"));
        }

        [Fact]
        public void Swipes_StepOncePerDrag_AndNotPastADisabledButton()
        {
            Open();
            FingerInput swipe = SceneBuilder.Find<FingerInput>(m_Selector, "SwipeCollider");
            // Pressing at x 500 and dragging to 400 and then 300 is one leftward swipe; the
            // selector must move on by exactly one mystery, not one per drag.
            swipe.OnPointerDown(new PointerEventData { position = new Vector2(500f, 0f) });
            Drag(400f);
            Drag(300f);
            SceneBuilder.Run(0.5f);
            Assert.Equal("The Phantom of the Fair", Text("MysteryTitleLabel"));

            swipe.OnPointerUp(new PointerEventData());
            // A new press is needed after the release; dragging right from 500 to 600 steps back
            // to the first mystery.
            swipe.OnPointerDown(new PointerEventData { position = new Vector2(500f, 0f) });
            Drag(600f);
            SceneBuilder.Run(0.5f);
            Assert.Equal("The Haunted Lighthouse", Text("MysteryTitleLabel"));

            // Three taps plus one leftward swipe make four steps forward, the same count that
            // reaches the more-to-come slot while browsing.
            Tap("NextButton");
            Tap("NextButton");
            Tap("NextButton");
            swipe.OnPointerUp(new PointerEventData());
            swipe.OnPointerDown(new PointerEventData { position = new Vector2(500f, 0f) });
            Drag(400f);
            SceneBuilder.Run(0.5f);
            Assert.True(Shown("MoreToComeLabel"));
        }

        [Fact]
        public void Play_OnAnUpToDateMystery_LoadsItsBundleAndOpensItsWindow()
        {
            Open();
            // The second mystery is unlocked and up to date, so Play starts it directly.
            Tap("NextButton");

            Tap("PlayButton");

            // Play closes the selector, makes the mystery current, loads its "mystery2" bundle and
            // leaves only the location selector open.
            Assert.Null(WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow));
            Assert.Same(m_Mysteries[1], MysteryManager.Instance.CurrentMystery);
            Assert.NotNull(m_Bundles.GetAssetBundle("mystery2"));
            Assert.Equal(new[] { WindowID.ID.LocationSelectorWindow }, WindowManager.Instance.ActiveWindows);
        }

        [Fact]
        public void Play_OnAnOutdatedMystery_StartsItWhenTheUpdatePopupCloses_OnlyWhenOnline()
        {
            // Marking the mystery as not up to date makes its panel show Download in place of
            // Play.
            m_Mysteries[1].UpToDate = false;
            Open();
            Tap("NextButton");
            Assert.True(Shown("DownloadButton"));

            // Offline, the "Update required" popup closes without starting anything, and the
            // selector stays open.
            Application.internetReachability = NetworkReachability.NotReachable;
            Tap("DownloadButton");
            MessagePopup popup = (MessagePopup)WindowManager.Instance.GetWindow(WindowID.ID.MessagePopup);
            Assert.Equal("Update required", SceneBuilder.Find<TextMeshProUGUI>(popup, "TitleLabel").text);
            SceneBuilder.Tap(popup, "CloseButton");
            Assert.NotNull(WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow));

            // Online, closing the same popup starts the mystery after half a second, as Play
            // would.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Tap("DownloadButton");
            SceneBuilder.Tap(WindowManager.Instance.GetWindow(WindowID.ID.MessagePopup), "CloseButton");
            SceneBuilder.Run(0.5f);
            Assert.Same(m_Mysteries[1], MysteryManager.Instance.CurrentMystery);
            Assert.Equal(new[] { WindowID.ID.LocationSelectorWindow }, WindowManager.Instance.ActiveWindows);
        }

        [Fact]
        public void Play_OnALockedMystery_PlaysTheLockedSound()
        {
            Open();
            Tap("NextButton");
            Tap("NextButton");

            // The handler is called directly, because the Play button is hidden on a locked
            // mystery.
            m_Selector.OnClick_Play();

            Assert.True(TestAudio.IsPlaying(AudioID_Global.ui_item_locked));
            Assert.NotNull(WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow));
        }

        [Fact]
        public void Back_OpensTheVanThroughTheLoadingWindow_UnlessACutsceneIsOpen_AndSettingsOpensItsPopup()
        {
            Open();
            // An open cutscene window must block Back; the selector is still there after the tap.
            WindowManager.Instance.AddWindow(WindowID.ID.CutsceneWindow);
            Tap("BackButton");
            Assert.NotNull(WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow));
            WindowManager.Instance.RemoveWindow(WindowID.ID.CutsceneWindow, false);

            Tap("SettingsButton");
            Assert.Contains(WindowID.ID.SettingsPopup, WindowManager.Instance.ActiveWindows);

            // `OnBackButton` returns true when it handles Back; half a second later the van window
            // follows the settings popup that was already open.
            Assert.True(m_Selector.OnBackButton());
            SceneBuilder.Run(0.5f);
            Assert.Equal(new[] { WindowID.ID.SettingsPopup, WindowID.ID.MysteryVanWindow }, WindowManager.Instance.ActiveWindows);
        }

        [Fact]
        public void UnlockSequence_SolvesTheMystery_RevealsTheNext_Saves_AndAsksToRateOnce()
        {
            int saves = 0;
            // A probe save entry whose writer counts how many times the game is saved.
            SaveGameManager.Instance.Register("Probe", reader => { }, writer => saves++, () => { });
            // These values make the second mystery count as finished when the selector opens,
            // which starts the unlock sequence.
            m_Mysteries[1].HighestLocationDone = 2;
            m_Mysteries[1].Info.m_GameCount = 12;
            // Supplies one line for any console read that happens during the sequence.
            Console.SetIn(new StringReader("y\n"));
            StringWriter console = new StringWriter();
            TextWriter standardOutput = Console.Out;

            Open();
            // Input is blocked while the sequence runs and comes back on when it ends, 4 s later.
            Assert.False(WindowManager.Instance.InputActive);
            SceneBuilder.Run(4f);
            Assert.True(m_Mysteries[1].Solved);
            Assert.True(SceneBuilder.Find<Animator>(m_Selector, "SolvedAnimator").IsTriggerSet("Solved"));
            Assert.True(TestAudio.IsPlaying(AudioID_Global.ui_mystery_selector_mystery_unlocked));
            Assert.Equal("The Ghost Ship", Text("MysteryTitleLabel"));
            Assert.Equal(1, saves);
            Assert.True(WindowManager.Instance.InputActive);
            Assert.True(ProgressionManager.Instance.AskedToRateThisSession);

            AgeGatePopup gate = (AgeGatePopup)WindowManager.Instance.GetWindow(WindowID.ID.AgeGatePopup);
            string[] words = SceneBuilder.Find<TextMeshProUGUI>(gate, "DigitsLabel").text.Split(' ');
            // Enters a wrong digit first, one more than the first word's digit mod 10 (for
            // example, "nine" gives 0), to show that a wrong entry does not close the gate.
            gate.OnClick_Digit((Array.IndexOf(DIGIT_WORDS, words[0]) + 1) % 10);
            // The label is read again after the wrong digit, and those words are entered as digits
            // while console output is captured.
            words = SceneBuilder.Find<TextMeshProUGUI>(gate, "DigitsLabel").text.Split(' ');
            Console.SetOut(console);
            foreach (string word in words)
            {
                gate.OnClick_Digit(Array.IndexOf(DIGIT_WORDS, word));
            }
            // Standard output is restored before the asserts, so nothing written later is
            // captured.
            Console.SetOut(standardOutput);
            // Entering the right digits must write exactly one OpenURL line for the store page and
            // close the gate.
            Assert.Equal("OpenURL market://details?id=APP_PACKAGE_ID", console.ToString().Trim());
            Assert.Null(WindowManager.Instance.GetWindow(WindowID.ID.AgeGatePopup));
        }

        [Fact]
        public void UnlockSequence_OnAPreviewMysteryUnder10Games_RunsToItsEnd()
        {
            int saves = 0;
            SaveGameManager.Instance.Register("Probe", reader => { }, writer => saves++, () => { });
            // `m_GameCount` keeps the value `NewMysteries` gives it; the sequence must still
            // finish, save once and ask for a rating.
            m_Mysteries[1].HighestLocationDone = 2;

            Open();
            SceneBuilder.Run(4f);

            Assert.True(m_Mysteries[1].Solved);
            Assert.Equal(1, saves);
            Assert.True(WindowManager.Instance.InputActive);
            Assert.Equal("The Ghost Ship", Text("MysteryTitleLabel"));
            Assert.True(ProgressionManager.Instance.AskedToRateThisSession);
        }

        [Fact]
        public void UnlockSequence_ShowsTheLockOfTheRevealedMystery_UntilTheRefreshASecondLater()
        {
            m_Mysteries[1].HighestLocationDone = 2;
            m_Mysteries[1].Info.m_GameCount = 12;
            // The revealed mystery is made playable, so after the refresh its panel can show Play.
            m_Mysteries[2].Locked = false;
            m_Mysteries[2].Downloaded = true;

            Open();
            // At 2.15 s the revealed mystery still shows its lock with the OUT trigger, and
            // neither Play nor Download is shown yet.
            SceneBuilder.Run(2.15f);

            Assert.True(Shown("LockAnim"));
            Assert.True(SceneBuilder.Find<Animator>(m_Selector, "LockAnim").IsTriggerSet("OUT"));
            Assert.False(Shown("PlayButton"));
            Assert.False(Shown("DownloadButton"));

            // One second later the panel refreshes, the lock hides and Play appears.
            SceneBuilder.Run(1f);
            Assert.False(Shown("LockAnim"));
            Assert.True(Shown("PlayButton"));
        }

        [Fact]
        public void UnlockSequence_ForAPlayerUnder13_AsksNoRating()
        {
            // Marking the player as under 13 must skip the rating request entirely, so no age gate
            // opens.
            ProgressionManager.Instance.IsUnder13 = true;
            m_Mysteries[1].HighestLocationDone = 2;
            m_Mysteries[1].Info.m_GameCount = 12;

            Open();
            SceneBuilder.Run(4f);

            Assert.True(m_Mysteries[1].Solved);
            Assert.False(ProgressionManager.Instance.AskedToRateThisSession);
            Assert.Null(WindowManager.Instance.GetWindow(WindowID.ID.AgeGatePopup));
        }

        [Fact]
        public void BonanzaScroll_OnTheFirstOpeningDuringTheEvent_WalksFromTheLastMysteryToTheFirst_Once()
        {
            // A bonanza that runs from yesterday until tomorrow, so the event is on while the
            // selector opens.
            SceneBuilder.NewBonanza(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), NO_ITEMS);
            Open();
            // On the first opening during the event, the selector starts on the last mystery and
            // walks back to the first within 6 s.
            Assert.Equal("The Ghost Ship", Text("MysteryTitleLabel"));

            SceneBuilder.Run(6f);
            Assert.Equal("The Haunted Lighthouse", Text("MysteryTitleLabel"));
            Assert.True(SceneBuilder.Find<Animator>(m_Selector, "BonanzaCoinIconAnimator").IsTriggerSet("Bounce"));
            // The progress flag set here is what stops the walk on later openings.
            Assert.True(ProgressionManager.Instance.BonanzaMysterySelectorScrolled);

            m_Selector.Close(false);
            // After closing and reopening, the selector starts on the first mystery and the coin
            // icon does not bounce.
            Open();
            Assert.Equal("The Haunted Lighthouse", Text("MysteryTitleLabel"));
            Assert.False(SceneBuilder.Find<Animator>(m_Selector, "BonanzaCoinIconAnimator").IsTriggerSet("Bounce"));
        }

        [Fact]
        public void IdleVoice_PlaysEvery15Seconds()
        {
            Open();
            // 14 s after opening the idle voice has not played; the next second reaches 15 s and
            // it plays.
            SceneBuilder.Run(14f);
            Assert.False(TestAudio.IsPlaying(AudioID_Global.vo_daphne_mysteryselector_idle));

            SceneBuilder.Run(1f);

            Assert.True(TestAudio.IsPlaying(AudioID_Global.vo_daphne_mysteryselector_idle));
        }
    }
}
