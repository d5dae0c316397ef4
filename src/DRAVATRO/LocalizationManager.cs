using System;
using System.Collections.Generic;
using System.IO;
using DRAVATRO.MiniJSON;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// The game's texts in the current language, read from Localization/[language].json.
    /// </summary>
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        private SystemLanguage m_CurrentLang = SystemLanguage.English;
        private Dictionary<string, object> m_Strings;

        public event Action OnLanguageChange;

        public SystemLanguage CurrentLang
        {
            get { return m_CurrentLang; }
            set
            {
                m_CurrentLang = value;
                m_Strings = null;
                if (OnLanguageChange != null)
                {
                    OnLanguageChange();
                }
            }
        }

        public string GetString(LocID i_ID)
        {
            return GetString(i_ID.ToString());
        }

        /// <summary>
        /// The text of the key in the current language, or the key itself when it has none.
        /// </summary>
        public string GetString(string i_Key)
        {
            if (m_Strings == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Localization", m_CurrentLang + ".json");
                m_Strings = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(path));
            }
            object text;
            return m_Strings.TryGetValue(i_Key, out text) ? (string)text : i_Key;
        }
    }
}
