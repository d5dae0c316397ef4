/*
 * Runs the event sign: its countdown text, its description, and a panel that opens and folds back
 * to a timer. Start sets the text; while the event runs, Init subscribes UpdateBonanzaText to the
 * download callback, requests the remote text and opens the intro popup once, and otherwise the
 * lights are switched off. Update rewrites the countdown each frame and counts down
 * m_TimeUntilHideBonanzaPanel, whose sign ToggleBonanzaPanel reads to choose between opening and
 * folding the panel.
 */
using DRAVATRO;
using TMPro;
using UnityEngine;

public class MysteryVanCostumeBonanzaHandler : MonoBehaviour
{
    /// <summary>
    /// Seconds the panel stays open before folding to the timer.
    /// </summary>
    private const float TIME_UNTIL_HIDE_BONANZA_PANEL = 10f;
    #region Serialized Variables
    [SerializeField] private TextMeshProUGUI m_BonanzaTimerText;
    [SerializeField] private TextMeshProUGUI m_BonanzaEventText;

    [SerializeField] private Animator m_BonanzaPanelAnimator;
    [SerializeField] private GameObject m_BonanzaTimerObject;
    [SerializeField] private GameObject m_BonanzaLights;
    #endregion
    #region Member Variables
    /// <summary>
    /// Below zero means the panel is folded; Update and ToggleBonanzaPanel read this sign.
    /// </summary>
    private float m_TimeUntilHideBonanzaPanel = TIME_UNTIL_HIDE_BONANZA_PANEL;
    #endregion
    #region MonoBehavior methods
    private void Start()
    {
        // Runs before Init, so local text shows until the download finishes.
        UpdateBonanzaText();
        if (CostumeBonanzaManager.IsDuringBonanzaEvent())
        {
            Init();
        }
        else
        {
            m_BonanzaLights.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (CostumeBonanzaManager.Exists())
        {
            // Unsubscribes so a later download doesn't call UpdateBonanzaText on this destroyed
            // handler.
            CostumeBonanzaManager.Instance.OnMediaDataDownloaded -= UpdateBonanzaText;
        }
    }

    private void Update()
    {
        // Before the event starts, the timer object is hidden.
        if (CostumeBonanzaManager.TimeUntilEventStart.Ticks > 0)
        {
            m_BonanzaTimerObject.SetActive(false);
        }

        // Days is truncated to whole days: 1 day 5 hours shows 1, under a day shows the final-day
        // text, and once ended the timer is hidden.
        if (CostumeBonanzaManager.TimeUntilEventEnd.Days > 0)
        {
            m_BonanzaTimerText.text = string.Format(LocalizationManager.Instance.GetString(LocID.id_Bonanza_Days), CostumeBonanzaManager.TimeUntilEventEnd.Days);
        }
        else if (CostumeBonanzaManager.TimeUntilEventEnd.Ticks > 0)
        {
            m_BonanzaTimerText.text = LocalizationManager.Instance.GetString(LocID.id_Bonanza_FinalDay);
        }
        else
        {
            m_BonanzaTimerObject.SetActive(false);
        }
        
        // The hide countdown pauses while the intro popup is open, so the panel gets its full time
        // after the popup closes.
        if (!WindowManager.Instance.ActiveWindows.Contains(WindowID.ID.BonanzaIntroPopup))
        {
            m_TimeUntilHideBonanzaPanel -= Time.deltaTime;
            if (m_TimeUntilHideBonanzaPanel < 0)
            {
                HideBonanzaPanel();
            }
        }
    }
    #endregion
    #region Public methods
    public void ToggleBonanzaPanel()
    {
        // Folded: reopen and restart the full countdown. Each branch resets the opposite trigger
        // so a queued one can't fire after this one.
        if (m_TimeUntilHideBonanzaPanel < 0)
        {
            UpdateBonanzaText();
            m_BonanzaPanelAnimator.ResetTrigger("ToTimer");
            m_BonanzaPanelAnimator.SetTrigger("Open");
            m_TimeUntilHideBonanzaPanel = TIME_UNTIL_HIDE_BONANZA_PANEL;
        }
        else
        {
            UpdateBonanzaText();
            // Zero still counts as open, but the next Update takes it below zero, so the following
            // toggle opens the panel again.
            m_TimeUntilHideBonanzaPanel = 0f;
            m_BonanzaPanelAnimator.ResetTrigger("Open");
            m_BonanzaPanelAnimator.SetTrigger("ToTimer");
        }
    }
    #endregion
    #region Private methods
    private void Init()
    {
        // Subscribed before the fetch so the text refreshes when the download ends.
        CostumeBonanzaManager.Instance.OnMediaDataDownloaded += UpdateBonanzaText;
        CostumeBonanzaManager.Instance.FetchBonanzaInfo();

        // The flag stops the popup from opening on later Init calls.
        if (!ProgressionManager.Instance.BonanzaIntroPopupShown)
        {
            WindowManager.Instance.AddWindow(WindowID.ID.BonanzaIntroPopup, null);
            ProgressionManager.Instance.BonanzaIntroPopupShown = true;
        }
    }

    private void UpdateBonanzaText()
    {
        string remoteResult = CostumeBonanzaManager.Instance.BonanzaText;

        // Remote text wins; otherwise the localized sign or event-over text is chosen by
        // IsDuringBonanzaEvent.
        if (!string.IsNullOrEmpty(remoteResult))
        {
            m_BonanzaEventText.text = remoteResult;
        }
        else 
        {
            m_BonanzaEventText.text = CostumeBonanzaManager.IsDuringBonanzaEvent() ? LocalizationManager.Instance.GetString(LocID.id_BonanzaSign) : LocalizationManager.Instance.GetString(LocID.id_BonanzaNotification_Over);

            if (CostumeBonanzaManager.IsDuringBonanzaEvent() && CostumeBonanzaManager.TimeUntilEventEnd.Days < 0)
            {
                m_BonanzaEventText.text = LocalizationManager.Instance.GetString(LocID.id_BonanzaNotification_Ongoing);
            }
        }
    }

    private void HideBonanzaPanel()
    {
        m_BonanzaPanelAnimator.SetTrigger("ToTimer");
    }
    #endregion
}
