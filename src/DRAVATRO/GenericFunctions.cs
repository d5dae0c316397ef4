using UnityEngine;

namespace DRAVATRO
{
    public static class GenericFunctions
    {
        /// <summary>
        /// The two-letter code that the web services take for a language.
        /// </summary>
        public static string GetWebLanguage(SystemLanguage i_Language)
        {
            return i_Language == SystemLanguage.French ? "fr" : "en";
        }

        public static bool IsNetAccessible()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
