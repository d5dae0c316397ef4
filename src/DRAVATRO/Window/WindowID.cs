namespace DRAVATRO
{
    public class WindowID
    {
        public enum ID
        {
            TitleWindow,
            MysteryVanWindow,
            MysterySelectorWindow,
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
