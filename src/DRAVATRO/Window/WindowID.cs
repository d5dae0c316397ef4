/*
 * Names each window and popup. Every BaseWindow prefab carries one as m_ID, and WindowManager
 * finds prefabs and open windows by it.
 */
namespace DRAVATRO
{
    public class WindowID
    {
        public enum ID
        {
            TitleWindow,
            MysteryVanWindow,
            MysterySelectorWindow,
            LocationSelectorWindow,
            CutsceneWindow,
            LoadingWindow,
            IntroLoadingWindow,
            MessagePopup,
            NoInternetPopup,
            SettingsPopup,
            AgeGatePopup,
            BonanzaIntroPopup
        }
    }
}
