/*
 * Drives the mystery selection screen, which shows one mystery at a time on a phone-style panel.
 * Start plays an intro cutscene, picks the first panel to show and subscribes to language, swipe
 * and unlock events. m_CurrentMysteryIndex is the shared cursor: it starts at -1, runs from 0 to
 * m_Mysteries.Count, and the value equal to Count shows a "more to come" panel. Buttons and swipes
 * move the cursor with a short transition, and UpdateMysteryPanel redraws from it. When the
 * cutscene ends, a mystery whose locations are all done but which is not yet solved gets an
 * animated solve-and-unlock sequence, and Play hands the chosen mystery to the loading windows.
 */
using DRAVATRO;
using DRAVATRO.Audio;
using RenneVan;
using CutsceneSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVATRO.UI;
using System;
using UnityEngine.EventSystems;
using ApplicationSetting = DRAVATRO.ApplicationSetting;

public class MysterySelectorWindow : BaseWindow
{
    /// <summary>
    /// Seconds between idle voice lines, used both as the first delay and as the value the
    /// countdown resets to.
    /// </summary>
    private const float TIME_BETWEEN_VOS = 15f;

    [SerializeField]
    private SpriteRenderer  m_Background;

    [SerializeField]
    private ResourcesAsset  m_BackgroundSprite;

    [SerializeField]
    private TextMeshProUGUI m_MysteryTitleLabel;

    [SerializeField]
    private TextMeshProUGUI m_ViewsLabel;

    [SerializeField]
    private EventButton     m_NextButton;

    [SerializeField]
    private EventButton     m_PreviousButton;

    [SerializeField]
    private TextMeshProUGUI m_StarsLabel;

    [SerializeField]
    private TextMeshProUGUI m_DownloadNowLabel;

    [SerializeField]
    private Image           m_StarImage;

    [SerializeField]
    private TextMeshProUGUI m_MoreToComeLabel;

    [SerializeField]
    private GameObject      m_PlayButton;

    [SerializeField]
    private GameObject      m_DownloadButton;

    [SerializeField]
    private Animator        m_LockAnim;

    [SerializeField]
    private Image           m_CellBG;

    [SerializeField]
    private GameObject      m_PreviewMarker;

    [SerializeField]
    private Image           m_MysterySolvedImg;

    [SerializeField]
    private Sprite          m_MysterySolved_Check;

    [SerializeField]
    private Sprite          m_MysterySolved_Uncheck;

    [SerializeField]
    private Sprite          m_MoreToComeSprite;

    [SerializeField]
    private Animator        m_CellphoneAnim;

    [SerializeField]
    private Material[]      m_TitleMats;

    [SerializeField]
    private FingerInput     m_SwipeCollider;

    [SerializeField]
    private EventButton     m_BackButton;

    [SerializeField]
    private Animator        m_ScreenSwipeFxAnimator;

    [SerializeField]
    private Animator        m_BonanzaCoinIconAnimator;

    /// <summary>
    /// Cursor into m_Mysteries. It starts at -1 so the first NextMystery lands on 0. The value
    /// m_Mysteries.Count is valid and means the "more to come" panel.
    /// </summary>
    private int           m_CurrentMysteryIndex = -1;
    private List<Mystery> m_Mysteries;
    float m_TimeUntilVO = TIME_BETWEEN_VOS;

    /// <summary>
    /// Set after a swipe has moved the panel and cleared on pointer up, so one touch moves at most
    /// one step.
    /// </summary>
    private bool          m_HasSwiped = false;

    private void Start()
    {
        // Ambient and menu music are only started if they are not already playing, so coming back
        // from another menu does not restart them. The location selector music is only stopped
        // when menu music has to be started here.
        if ( !AudioManager.Instance.IsPlaying(AudioID_Global.amb_hub_mystery_selector) )
            AudioManager.Instance.Play(AudioID_Global.amb_hub_mystery_selector, null);
        if( !AudioManager.Instance.IsPlaying( AudioID_Global.mus_menu ) )
        {
            AudioManager.Instance.Play( AudioID_Global.mus_menu, null );
            AudioManager.Instance.Stop( AudioID_Global.mus_locationselector );
        }

        MysteryManager.Instance.OnMysteryUnlocked += OnMystery_Unlocked;

        m_Mysteries = MysteryManager.Instance.OrderedMysteries;

        // Started before the panel is chosen. This removes the van window and hooks
        // ReadyCustomSequence, which later shows the back button and runs the unlock check.
        PlayShowCellphoneCutscene();

        // Both arrows start disabled, and UpdateMysteryPanel sets their real state once a panel is
        // shown.
        m_NextButton.disabled = true;
        m_PreviousButton.disabled = true;

        // The first matching case picks the starting panel. The bonanza scroll runs until its flag
        // is set, then the mystery the player was last in, then the first mystery through
        // NextMystery. With an empty list and no current mystery, nothing is shown until a button
        // is pressed.
        if( CostumeBonanzaManager.IsDuringBonanzaEvent() && !ProgressionManager.Instance.BonanzaMysterySelectorScrolled)
        {
            StartCoroutine(StartBonanzaScrollSequence());
        } 
        else if (MysteryManager.Instance.CurrentMystery != null)
        {
            GoToMystery(m_Mysteries.IndexOf(MysteryManager.Instance.CurrentMystery));
            // Runs after the lookup because the index comes from CurrentMystery.
            MysteryManager.Instance.StopCurrentMystery();
        }
        else if (m_Mysteries.Count > 0)
        {
            NextMystery();
        }

        m_Background.sprite = m_BackgroundSprite.Load<Sprite>();
        m_Background.size = new Vector2(13.66f, 7.68f);

        LocalizationManager.Instance.OnLanguageChange += UpdateMysteryPanel;
        m_SwipeCollider.Swipe_Evt += OnPointer_Swipe;
        m_SwipeCollider.Up_Evt += OnPointer_Up;

        m_BackButton.gameObject.SetActive(false);

        MysteryManager.Instance.CheckForMysteryUnlock();
    }

    protected override void Update()
    {
        base.Update();
        
        // Counts down by frame time. On reaching zero it resets and asks for the idle line in
        // Ignorable mode, so with no input the line is requested every 15 seconds.
        m_TimeUntilVO -= Time.deltaTime;
        if(m_TimeUntilVO < 0)
        {
            m_TimeUntilVO = TIME_BETWEEN_VOS;
            VOManager.Instance.Play(AudioID_Global.vo_daphne_mysteryselector_idle, VOManager.PlayMode.Ignorable);
        }
    }

    private void OnDestroy()
    {
        // Exists guards keep teardown from touching managers that may already be gone at shutdown.
        if ( MysteryManager.Exists() )
            MysteryManager.Instance.OnMysteryUnlocked -= OnMystery_Unlocked;
        if( LocalizationManager.Exists() )
            LocalizationManager.Instance.OnLanguageChange -= UpdateMysteryPanel;
    }

    /// <summary>
    /// Redraws every widget from m_CurrentMysteryIndex. It is also the language-change handler, so
    /// localized text is rebuilt in place. Any index outside 0 to Count-1 (including -1) takes the
    /// "more to come" branch.
    /// </summary>
    private void UpdateMysteryPanel()
    {
        if ( m_CurrentMysteryIndex < m_Mysteries.Count && m_CurrentMysteryIndex >= 0 )
        {
            Mystery mystery = m_Mysteries[m_CurrentMysteryIndex];
          
            // Title keys and cell art are 1-based. Index 0 reads "id_TITLE_1" and the cell
            // background ending in "_1".
            m_MysteryTitleLabel.text    = LocalizationManager.Instance.GetString("id_TITLE_"+(m_CurrentMysteryIndex+1));
            // Falls back to the first material when the index runs past the array. With 3
            // materials, index 4 uses material 0.
            m_MysteryTitleLabel.fontMaterial = m_TitleMats[m_CurrentMysteryIndex > m_TitleMats.Length - 1 ? 0 : m_CurrentMysteryIndex];
            m_ViewsLabel.text           = LocalizationManager.Instance.GetString("id_TITLE_Followers").Replace("{0}", mystery.AmountOfFollowers.ToString());

            m_CellBG.sprite             = LoadSprite("Assets/Art/Textures/Menus/MysterySelectorCellBG_" + (m_CurrentMysteryIndex + 1));
            m_NextButton.disabled       = m_CurrentMysteryIndex >= m_Mysteries.Count;
            m_PreviousButton.disabled   = m_CurrentMysteryIndex == 0;
            // Play shows only for unlocked mysteries that need no download, and Download only for
            // unlocked ones that do. Locked mysteries show the lock animator instead.
            m_PlayButton.SetActive(!m_Mysteries[m_CurrentMysteryIndex].Locked && !IsMysteryRequiresDownload(m_CurrentMysteryIndex));
            m_DownloadButton.SetActive(IsMysteryRequiresDownload(m_CurrentMysteryIndex) && !m_Mysteries[m_CurrentMysteryIndex].Locked);
            m_LockAnim.gameObject.SetActive(m_Mysteries[m_CurrentMysteryIndex].Locked);

            m_MysterySolvedImg.sprite   = m_Mysteries[m_CurrentMysteryIndex].Solved ? m_MysterySolved_Check : m_MysterySolved_Uncheck;

            m_StarsLabel.text           = mystery.EarnedStars +"/"+ mystery.TotalStars;
            m_StarsLabel.gameObject.SetActive(!IsMysteryRequiresDownload(m_CurrentMysteryIndex));
            m_DownloadNowLabel.gameObject.SetActive(IsMysteryRequiresDownload(m_CurrentMysteryIndex) && !m_Mysteries[m_CurrentMysteryIndex].Locked);
            
            m_StarImage.gameObject.SetActive(!IsMysteryRequiresDownload(m_CurrentMysteryIndex));
            m_MoreToComeLabel.gameObject.SetActive(false);

            // Mysteries with fewer than 10 games are shown as previews. For example, m_GameCount 7
            // shows the preview marker and hides the solved badge. At 10 or more, the badge
            // appears only if the mystery is downloaded.
            bool revealGame             = MysteryManager.Instance.GetMysteryInfo(mystery).m_GameCount < 10;
            m_MysterySolvedImg.gameObject.SetActive(!revealGame && m_Mysteries[m_CurrentMysteryIndex].Downloaded);
            m_PreviewMarker.SetActive       (revealGame);
        }
        else // More to come sign
        {
            m_MysteryTitleLabel.text    = string.Empty;
            m_ViewsLabel.text           = string.Empty;

            m_CellBG.sprite             = m_MoreToComeSprite;
            m_NextButton.disabled       = true;
            // Previous stays enabled on this panel so the player can scroll back from the end of
            // the list.
            m_PreviousButton.disabled   = false;
            m_StarsLabel.text           = string.Empty;
            m_PlayButton.SetActive(false);
            m_DownloadButton.SetActive(false);
            m_LockAnim.gameObject.SetActive(false);
            m_MysterySolvedImg.gameObject.SetActive(false);
            m_StarImage.gameObject.SetActive(false);
            m_DownloadNowLabel.gameObject.SetActive(false);

            m_MoreToComeLabel.gameObject.SetActive(true);

            m_PreviewMarker.SetActive       (false);
        }
    }

    private void NextMystery()
    {
        // StartCoroutine runs the sequence at once up to its first yield, so the index changes
        // immediately. The panel redraws 0.25 s later, after the swipe effect.
        StartCoroutine(NextMysterySequence());
    }

    IEnumerator NextMysterySequence()
    {
        // Allows stepping from Count-1 to Count, which is the "more to come" panel. Beyond that
        // the call does nothing and plays no effect.
        if ( m_CurrentMysteryIndex < m_Mysteries.Count )
        {
            m_CurrentMysteryIndex++;
            m_ScreenSwipeFxAnimator.SetTrigger("Right");
            yield return new WaitForSeconds(0.25f);
            UpdateMysteryPanel();
        }
    }
    
    private void PreviousMystery()
    {
        StartCoroutine(PreviousMysterySequence());
    }

    IEnumerator PreviousMysterySequence()
    {
        // Stops at index 0. From the "more to come" panel (index Count), this steps back to the
        // last mystery.
        if ( m_CurrentMysteryIndex > 0 )
        {
            m_CurrentMysteryIndex--;
            m_ScreenSwipeFxAnimator.SetTrigger("Left");
            yield return new WaitForSeconds(0.25f);
            UpdateMysteryPanel();
        }
    }

    /// <summary>
    /// Jumps without the swipe effect or delay.
    /// </summary>
    private void GoToMystery(int i_Index)
    {
        m_CurrentMysteryIndex = i_Index;
        UpdateMysteryPanel();
    }

    /// <summary>
    /// True when the mystery is not downloaded or is out of date. It drives the Play/Download
    /// buttons and the download flag sent to the loading window.
    /// </summary>
    private bool IsMysteryRequiresDownload(int i_MysteryIndex)
    {
        return !m_Mysteries[i_MysteryIndex].Downloaded || !m_Mysteries[i_MysteryIndex].UpToDate;
    }

    public override bool OnBackButton()
    {
        OnClick_Back();
        return true;
    }

	protected override void WindowOpened()
    {
		base.WindowOpened();

        m_BackButton.gameObject.SetActive(false);
    }

    protected Sprite LoadSprite(string path)
    {
        // Paths are given without extension. ".png" is appended and the sprite is loaded from the
        // "generic" bundle.
        return AssetbundleManager.Instance.GetAssetBundle("generic").LoadAsset<Sprite>(path + ".png");
    }

    public void OnClick_Back()
    {
        // Ignored while a cutscene window is open. Otherwise the LoadingWindow statics are filled
        // before the window is added, so it removes this selector and opens the van window.
        if (!WindowManager.Instance.ActiveWindows.Contains(WindowID.ID.CutsceneWindow))
        {
            LoadingWindow.m_ToRemove = WindowID.ID.MysterySelectorWindow;
            LoadingWindow.m_NextWindow = WindowID.ID.MysteryVanWindow;
            WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.LoadingWindow);
        }
    }

    public void OnClick_Settings()
    {
        WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.SettingsPopup);
    }

    public void OnClick_Play()
    {
        // Locked mysteries only play the locked sound. An up-to-date mystery starts at once. An
        // out-of-date one shows the update popup, which only starts the mystery when closed if the
        // network is reachable.
        if ( !m_Mysteries[m_CurrentMysteryIndex].Locked )
        {
            if (m_Mysteries[m_CurrentMysteryIndex].UpToDate)
            {
                OnInternet_Confirm();
            }
            else if(!m_Mysteries[m_CurrentMysteryIndex].UpToDate && GenericFunctions.IsNetAccessible())
            {
                ShowUpdateRequiredPopup(OnInternet_Confirm);
            }
            else if(!m_Mysteries[m_CurrentMysteryIndex].UpToDate && !GenericFunctions.IsNetAccessible())
            {
                ShowUpdateRequiredPopup(null);
            }
            else
            {
                OnInternet_Refused();
            }
        }
        else
        {
            AudioManager.Instance.Play(AudioID_Global.ui_item_locked);
        }
    }

    private void ShowUpdateRequiredPopup(MessagePopup.m_CallbackEnd i_CallbackEnd)
    {
        // The popup is added and then looked up. The callback, when given, is attached to
        // callbackEnd, so closing the popup continues into OnInternet_Confirm.
        WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.MessagePopup);
        MessagePopup l_Popup = (MessagePopup)WindowManager.Instance.GetWindow(DRAVATRO.WindowID.ID.MessagePopup);
        if (l_Popup != null)
        {
            l_Popup.SetInfoPopup(LocalizationManager.Instance.GetString(LocID.id_DownloadError_Title), LocalizationManager.Instance.GetString(LocID.id_Additional_Updates));
            if (i_CallbackEnd != null)
            {
                l_Popup.callbackEnd += i_CallbackEnd;
            }
        }
    }

    private void OnInternet_Confirm()
    {
        // SelectMystery must run before CurrentMystery is read, because the bundle name comes from
        // the newly selected mystery.
        Close( false );

        if ( AudioManager.Exists() )
            AudioManager.Instance.Stop(AudioID_Global.amb_hub_mystery_selector);

        MysteryManager.Instance.SelectMystery(m_Mysteries[m_CurrentMysteryIndex].LinkedAsset.m_Name);
        string l_MysteryName = MysteryManager.Instance.CurrentMystery.LinkedAsset.m_Bundle;

        // These statics tell the intro loading window which selector window opens next, which
        // bundle to add and whether bundles must be downloaded first. They have to be set before
        // IntroLoadingWindow is added.
        DRAVATRO.LoadingWindow.m_NextWindow = m_Mysteries[m_CurrentMysteryIndex].LinkedAsset.m_SelectorID;
        DRAVATRO.LoadingWindow.m_AddWindowBefore = false;

        LoadingWindow.m_NumberOfAssetBundlesToLoad = 2;
        LoadingWindow.m_NextBundlesToLoad.Add(l_MysteryName);
        LoadingWindow.m_DownloadingBundles = IsMysteryRequiresDownload(m_CurrentMysteryIndex);

        WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.IntroLoadingWindow);
    }

    private void OnInternet_Refused()
    {
        WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.MessagePopup);
        MessagePopup l_Popup = (MessagePopup)WindowManager.Instance.GetWindow(DRAVATRO.WindowID.ID.MessagePopup);
        if (l_Popup != null)
            l_Popup.SetInfoPopup(LocalizationManager.Instance.GetString(LocID.id_NoInternet_Title), LocalizationManager.Instance.GetString(LocID.id_NoInternet_NotClosed));
    }

    public void OnClick_Previous()
    {
        PreviousMystery();
    }

    public void OnClick_Next()
    {
        NextMystery();
    }

    private void OnMystery_Unlocked(Mystery i_Mystery)
    {
    }

    #region Swipe Inputs

    public void OnPointer_Swipe(PointerEventData i_Data, FingerInput.SwipeType i_Direction)
    {
        if ( !m_HasSwiped )
        {
            // A left swipe moves forward and a right swipe moves back, each only when the matching
            // arrow is enabled.
            if ( i_Direction == FingerInput.SwipeType.Left && !m_NextButton.disabled )
            {
                NextMystery();                
                m_HasSwiped = true;
            }
            else if ( i_Direction == FingerInput.SwipeType.Right && !m_PreviousButton.disabled )
            {
                PreviousMystery();
                m_HasSwiped = true;
            }
        }
    }
    
    /// <summary>
    /// Re-arms swiping for the next touch.
    /// </summary>
    public void OnPointer_Up(PointerEventData i_Data)
    {
        m_HasSwiped = false;
    }

    #endregion

    #region Unlock Sequence

    /// <summary>
    /// Runs the sequence for the first recently unlocked mystery in list order only. It returns at
    /// once, so the cellphone "IN" trigger here fires only when none qualify, and the sequence
    /// fires that trigger itself.
    /// </summary>
    private void CheckMysteryUnlocks()
    {
        for (int i = 0; i < m_Mysteries.Count; i++)
        {
            if (IsMysteryRecentlyUnlocked(i))
            {
                StartCoroutine(StartMysteryUnlockSequence(i));
                return;
            }
        }
        
        m_CellphoneAnim.SetTrigger("IN");
    }

    private IEnumerator StartBonanzaScrollSequence()
    {
        // Starts at the last mystery and steps back to the first. With 5 mysteries, the index goes
        // 4, 3, 2, 1, 0, with four back-steps after the first 3.5 s wait. The flag is set only
        // after the loop ends, so leaving early repeats the scroll next time.
        m_CurrentMysteryIndex = m_Mysteries.Count - 1; //goes to last mystery and then scrolls till mystery 1 to make sure players see the bonanza lock
        UpdateMysteryPanel();
        yield return new WaitForSeconds(3.5f); //wait for the map to finish sliding in
        m_BonanzaCoinIconAnimator.SetTrigger("Bounce");
        while (m_CurrentMysteryIndex > 0)
        {
            yield return new WaitForSeconds(0.75f);
            PreviousMystery();          
            yield return new WaitForSeconds(0.5f); //wait for the map to finish sliding in
            m_BonanzaCoinIconAnimator.SetTrigger("Bounce");
        }
        ProgressionManager.Instance.BonanzaMysterySelectorScrolled = true;
    }

    private void PlayShowCellphoneCutscene()
    {
        // Any recently unlocked mystery selects the "MysteryUnlock" cutscene instead of the
        // default one.
        bool l_unlockedMystery = false;
        for (int i = 0; i < m_Mysteries.Count; i++)
        {
            if( IsMysteryRecentlyUnlocked(i) )
            {
                l_unlockedMystery = true;
            }
        }

        WindowManager.Instance.RemoveWindow(WindowID.ID.MysteryVanWindow, false);

        // Takes the "Cutscene" layer out of the main camera's culling mask while the cutscene
        // plays. ReadyCustomSequence puts it back.
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Cutscene"));
        string l_CutsceneName = l_unlockedMystery ? "MysteryUnlock" : "MysterySelector";
        CutsceneManager.Instance.StartCutsceneByName( l_CutsceneName, false );
        CutsceneManager.Instance.OnCutsceneComplete += ReadyCustomSequence;
    }

    private void ReadyCustomSequence()
    {
        m_BackButton.gameObject.SetActive(true);

        // Unsubscribes itself so the next cutscene does not rerun the unlock check.
        CutsceneManager.Instance.OnCutsceneComplete -= ReadyCustomSequence;
        Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("Cutscene");

        CheckMysteryUnlocks();
    }

    private IEnumerator StartMysteryUnlockSequence(int i_MysteryIndex)
    {
        // Input stays off for the whole animation and is turned back on only after the save.
        WindowManager.Instance.ActivateInput(false);
        yield return new WaitForEndOfFrame();
        
        m_CellphoneAnim.SetTrigger("IN");
        m_CurrentMysteryIndex = i_MysteryIndex;
        UpdateMysteryPanel();
        yield return new WaitForSeconds(1f);
        
        // Solve changes Solved, so the second UpdateMysteryPanel shows the checked badge.
        m_Mysteries[m_CurrentMysteryIndex].Solve();
        m_MysterySolvedImg.GetComponentInChildren<Animator>(true).SetTrigger("Solved");
        AudioManager.Instance.Play(AudioID_Global.ui_mystery_selector_mystery_completed);
        yield return new WaitForSeconds(0.5f);

        UpdateMysteryPanel();
        yield return new WaitForSeconds(0.5f);

        // Only when a following mystery exists. The sequence moves to it and forces the lock
        // visible with an "OUT" animation, then redraws 1 s later to show its real state. For the
        // last mystery it skips straight to saving.
        if ( m_CurrentMysteryIndex < m_Mysteries.Count - 1 ) 
        { 
            m_CellphoneAnim.SetTrigger("Flash");

            yield return new WaitForSeconds(0.25f);
            NextMystery();
            yield return new WaitForSeconds(0.25f);

            m_PlayButton.SetActive(false);
            m_DownloadButton.SetActive(false);
            m_LockAnim.gameObject.SetActive(true);
            m_LockAnim.SetTrigger("OUT");

            AudioManager.Instance.Play(AudioID_Global.ui_mystery_selector_mystery_unlocked);

            yield return new WaitForSeconds(1f);

            UpdateMysteryPanel();
        }

        // Save data right after
        SaveGameManager.Instance.SaveAllData();

        WindowManager.Instance.ActivateInput(true);
        // The rate dialog is offered at most once per session and never when the player is flagged
        // under 13.
        if( !ProgressionManager.Instance.AskedToRateThisSession && !ProgressionManager.Instance.IsUnder13 )
        {
            ProgressionManager.Instance.AskedToRateThisSession = true;
            CoreFunctionalities.Instance.ShowRateThisAppDialog(LocalizationManager.Instance.GetString(LocID.id_RateThisApp_Title), LocalizationManager.Instance.GetString(LocID.id_RateThisApp_Description), LocalizationManager.Instance.GetString(LocID.id_UIText_Yes), LocalizationManager.Instance.GetString(LocID.id_UIText_No), RateThisAppCallback);
        }
    }
    #endregion

    /// <summary>
    /// True when a mystery is unlocked, its highest finished location is the last one and it is not
    /// yet solved. With 4 locations, GetHighestLocationDone must return 3.
    /// </summary>
    private bool IsMysteryRecentlyUnlocked(int i_Index)
    {
        return !m_Mysteries[i_Index].Locked && m_Mysteries[i_Index].GetHighestLocationDone() == m_Mysteries[i_Index].Locations.Count - 1 && 
            !m_Mysteries[i_Index].Solved;
    }

    private void RateThisAppCallback(bool ab_Result)
    {
        // A "no" answer does nothing. A "yes" first opens the age gate.
        if (!ab_Result)
            return;

        WindowManager.Instance.AddWindow(DRAVATRO.WindowID.ID.AgeGatePopup);
        AgeGatePopup l_Popup = (AgeGatePopup)WindowManager.Instance.GetWindow(DRAVATRO.WindowID.ID.AgeGatePopup);
            // Only after the age gate succeeds does this open the store page for the current
            // platform type. Other platform types open nothing.
            l_Popup.callback_Success += delegate {
                if ( ApplicationSettings.GetPlatformType() == ApplicationSetting.PlatformType.Type_Android_Google )
                {
                    Application.OpenURL("market://details?id=APP_PACKAGE_ID");
                }
                else if( ApplicationSettings.GetPlatformType() == ApplicationSetting.PlatformType.Type_Android_Amazon )
                {
                    Application.OpenURL( "http://www.amazon.com/gp/mas/dl/android?asin=AMAZON_APP_ASIN" );
                }
            };
    }
}
