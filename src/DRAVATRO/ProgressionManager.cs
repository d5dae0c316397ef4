namespace DRAVATRO
{
    /// <summary>
    /// The player's currencies and the flags of what the player has been shown.
    /// </summary>
    public class ProgressionManager : Singleton<ProgressionManager>
    {
        public int BonanzaCoins { get; set; }
        public int ScoobySnacks { get; set; }
        public bool BonanzaIntroPopupShown { get; set; }
        public bool BonanzaMysterySelectorScrolled { get; set; }
        public bool AskedToRateThisSession { get; set; }
        public bool IsUnder13 { get; set; }
    }
}
