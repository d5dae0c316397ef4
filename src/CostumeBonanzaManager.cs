/*
 * Decides whether the costume bonanza event is running and downloads the event's description text.
 * Start parses the configured start and end dates into static fields and hooks FetchBonanzaInfo to
 * language changes. FetchBonanzaInfo rebuilds the request URL for the current language and, when
 * the network is reachable, starts a coroutine. The coroutine downloads JSON, keeps the non-null
 * items, takes the description of an item active now, and then raises OnMediaDataDownloaded. The
 * static members read only the two dates, so they work without an instance, but give real answers
 * only after Start has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRAVATRO;
using DRAVATRO.MiniJSON;
using UnityEngine;

public class CostumeBonanzaManager : Singleton<CostumeBonanzaManager>
{
    #region Internal
    public delegate void MediaDataDownloaded();
    #endregion
    #region Serialized Variables
    public string m_SourceURLPrefix = "https://content.example/api/getcontent?";
    public string m_SourceURLSuffix = "&language=";
    [SerializeField] private string m_StartDateAsTicks = DateTime.MinValue.ToShortDateString();
    [SerializeField] private string m_EndDateAsTicks = DateTime.MaxValue.ToShortDateString();
    #endregion
    #region Member variables
    /// <summary>
    /// Both stay at DateTime.MinValue until Start parses them, so IsDuringBonanzaEvent returns
    /// false before then.
    /// </summary>
    private static DateTime m_StartDate;
    private static DateTime m_EndDate;

    private string m_SourceURL = string.Empty;

    private List<Dictionary<string, object>> m_CleanMediaData = new List<Dictionary<string, object>>();
    private string m_RemoteText;
    #endregion
    #region Public variables
    public static TimeSpan TimeUntilEventEnd
    {
        get { return m_EndDate - DateTime.Now; }
    }

    public static TimeSpan TimeUntilEventStart
    {
        get { return m_StartDate - DateTime.Now; }
    }

    public string BonanzaText
    {
        get
        {
            return m_RemoteText;
        }
    }

    /// <summary>
    /// Raised only after a request without error; a failed request raises nothing and leaves
    /// BonanzaText as it was.
    /// </summary>
    public MediaDataDownloaded OnMediaDataDownloaded;
    #endregion
    #region MonoBehavior
     void Start()
    {
        m_StartDate = DateTime.Parse(m_StartDateAsTicks); // The games needs to verify offline dates, the mysterytime will not be correct in term of date since it's not based on system time.
        m_EndDate = DateTime.Parse(m_EndDateAsTicks);
        m_SourceURL = m_SourceURLPrefix + "contentType=ScoobyAppAnnouncement" + m_SourceURLSuffix + GenericFunctions.GetWebLanguage(LocalizationManager.Instance.CurrentLang);

        // Start itself doesn't fetch; each language change requests the text again in the new
        // language.
        LocalizationManager.Instance.OnLanguageChange += FetchBonanzaInfo;
    }
    #endregion
    #region Public methods
    /// <summary>
    /// Both bounds are exclusive: at exactly the start or end instant this returns false, and after
    /// the end TimeUntilEventEnd turns negative.
    /// </summary>
    public static bool IsDuringBonanzaEvent()
    {
        return DateTime.Now > m_StartDate && DateTime.Now < m_EndDate;
    }

    public void FetchBonanzaInfo()
    {
        m_SourceURL = m_SourceURLPrefix + "contentType=ScoobyAppAnnouncement" + m_SourceURLSuffix + GenericFunctions.GetWebLanguage(LocalizationManager.Instance.CurrentLang);
        if (GenericFunctions.IsNetAccessible())
        {
            StartCoroutine(RetreiveBonanzaInfo());
        }
    }
    #endregion
    #region Private methods
    private IEnumerator RetreiveBonanzaInfo()
    {
        // The list is emptied before the request, while m_RemoteText keeps its last value whatever
        // the outcome.
        m_CleanMediaData.Clear();

        WWW www = new WWW(m_SourceURL);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) // there is no error
        {
            var service = Json.Deserialize(www.text) as Dictionary<string, object>;
            List<object> mediaList = service["items"] as List<object>;

            foreach (var o in mediaList)
            {
                if (o != null)
                {
                    m_CleanMediaData.Add(o as Dictionary<string, object>);
                }
            }

            ProcessBonanzaInfo();

            if (OnMediaDataDownloaded != null)
            {
                OnMediaDataDownloaded();
            }
        }
    }

    private void ProcessBonanzaInfo()
    {
        foreach (var mediaUnit in m_CleanMediaData)
        {
            // A null date falls back to the configured bound, so an item with no dates counts as
            // active for the whole configured event.
            DateTime startDate = (mediaUnit["startDate"] == null) ? DateTime.Parse(m_StartDateAsTicks) : DateTime.Parse(mediaUnit["startDate"].ToString());
            DateTime endDate = (mediaUnit["endDate"] == null) ? DateTime.Parse(m_EndDateAsTicks) : DateTime.Parse(mediaUnit["endDate"].ToString());

            if (DateTime.Now > startDate && DateTime.Now < endDate && mediaUnit["description"] != null)
            {
                // Later active items overwrite earlier ones, so the last active item with a
                // description wins; if none qualifies, the previous text stays.
                m_RemoteText = mediaUnit["description"].ToString();
            }
        }
    }
    #endregion
}
