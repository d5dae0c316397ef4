using System.Collections.Generic;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// Opens windows from their prefabs, one of each ID at a time, and holds whether input is on.
    /// </summary>
    public class WindowManager : Singleton<WindowManager>
    {
        [SerializeField]
        private List<BaseWindow> m_WindowPrefabs = new List<BaseWindow>();

        private List<BaseWindow> m_OpenWindows = new List<BaseWindow>();
        private bool m_InputActive = true;

        public List<WindowID.ID> ActiveWindows
        {
            get { return m_OpenWindows.ConvertAll(window => window.m_ID); }
        }

        /// <summary>
        /// Whether taps reach the buttons and finger inputs.
        /// </summary>
        public bool InputActive
        {
            get { return m_InputActive; }
        }

        /// <summary>
        /// Opens the window under the parent (under this manager when null), unless it is open.
        /// </summary>
        public void AddWindow(WindowID.ID i_ID, Transform i_Parent = null)
        {
            BaseWindow prefab = m_WindowPrefabs.Find(candidate => candidate.m_ID == i_ID);
            if (prefab == null || GetWindow(i_ID) != null)
            {
                return;
            }
            BaseWindow window = Instantiate(prefab, i_Parent != null ? i_Parent : transform);
            m_OpenWindows.Add(window);
            window.Open();
        }

        public BaseWindow GetWindow(WindowID.ID i_ID)
        {
            return m_OpenWindows.Find(window => window.m_ID == i_ID);
        }

        public void RemoveWindow(WindowID.ID i_ID, bool i_Animate)
        {
            BaseWindow window = GetWindow(i_ID);
            if (window != null)
            {
                window.Close(i_Animate);
            }
        }

        public void ActivateInput(bool i_Active)
        {
            m_InputActive = i_Active;
        }

        internal void OnWindowClosed(BaseWindow i_Window)
        {
            m_OpenWindows.Remove(i_Window);
        }
    }
}
