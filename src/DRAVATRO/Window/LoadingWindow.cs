using System.Collections;
using System.Collections.Generic;

namespace DRAVATRO
{
    /// <summary>
    /// Takes the queued asset bundles when it opens and loads them, then removes m_ToRemove, opens
    /// m_NextWindow and closes.
    /// </summary>
    public class LoadingWindow : BaseWindow
    {
        public static WindowID.ID m_ToRemove;
        public static WindowID.ID m_NextWindow;
        /// <summary>
        /// Opens the next window before the bundles load instead of after.
        /// </summary>
        public static bool m_AddWindowBefore;
        public static int m_NumberOfAssetBundlesToLoad;
        public static List<string> m_NextBundlesToLoad = new List<string>();
        public static bool m_DownloadingBundles;

        protected override void WindowOpened()
        {
            base.WindowOpened();
            StartCoroutine(LoadSequence());
        }

        private IEnumerator LoadSequence()
        {
            if (m_AddWindowBefore)
            {
                WindowManager.Instance.AddWindow(m_NextWindow);
            }
            List<string> bundles = new List<string>(m_NextBundlesToLoad);
            m_NextBundlesToLoad.Clear();
            for (int i = 0; i < bundles.Count; i++)
            {
                yield return AssetbundleManager.Instance.LoadAssetBundle(bundles[i]);
            }
            WindowManager.Instance.RemoveWindow(m_ToRemove, false);
            if (!m_AddWindowBefore)
            {
                WindowManager.Instance.AddWindow(m_NextWindow);
            }
            Close(false);
        }
    }
}
