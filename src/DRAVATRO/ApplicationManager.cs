using UnityEngine;

namespace DRAVATRO
{
    public class ApplicationManager : Singleton<ApplicationManager>
    {
        /// <summary>
        /// A demo build: costume bonuses change nothing.
        /// </summary>
        public bool m_Demo = false;

        public static string GetApplicationPersistentDirectory()
        {
            return Application.persistentDataPath;
        }
    }
}
