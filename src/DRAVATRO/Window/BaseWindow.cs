using System;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// A window or popup that WindowManager opens from its prefab and that closes itself.
    /// </summary>
    public class BaseWindow : MonoBehaviour
    {
        public WindowID.ID m_ID;

        public event Action OnIntroEnter;
        public event Action OnOutroEnter;

        protected virtual void Update()
        {
        }

        protected virtual void WindowOpened()
        {
        }

        /// <summary>
        /// Returns whether the window handled the device's back button.
        /// </summary>
        public virtual bool OnBackButton()
        {
            return false;
        }

        internal void Open()
        {
            WindowOpened();
            if (OnIntroEnter != null)
            {
                OnIntroEnter();
            }
        }

        /// <param name="i_Animate">No window animates its closing here; kept for the callers.</param>
        public void Close(bool i_Animate)
        {
            if (OnOutroEnter != null)
            {
                OnOutroEnter();
            }
            WindowManager.Instance.OnWindowClosed(this);
            Destroy(gameObject);
        }
    }
}
