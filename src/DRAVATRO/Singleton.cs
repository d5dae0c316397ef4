/*
 * Keeps one static instance of T, registered by the first Awake or created lazily on first
 * Instance access. OnDestroy clears it, so a later access builds a new one.
 */
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// One live instance of T: the one placed in the scene, else a new GameObject made on first use.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        protected bool m_DontDestroyOnLoad = false;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // With none in the scene yet, a new GameObject named after T is created, and
                    // AddComponent runs Awake, which registers it.
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }

        public static bool Exists()
        {
            return s_Instance != null;
        }

        public virtual void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = this as T;
                // A subclass must set m_DontDestroyOnLoad before base Awake runs for it to take
                // effect.
                if (m_DontDestroyOnLoad)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }

        public virtual void OnDestroy()
        {
            // Only the registered instance clears the static field; extra copies leave it alone.
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }
    }
}
