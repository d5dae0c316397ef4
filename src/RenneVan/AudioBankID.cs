/*
 * Sound bank identifiers: NONE is 0 and the rest follow in alphabetical order, so a bank inserted
 * in sorted order shifts the values of every bank after it.
 */
namespace RenneVan
{
    public enum AudioBankID
    {
        NONE,
        SoundBank_DailyReward,
        SoundBank_General,
        SoundBank_Level,
        SoundBank_Menu,
        SoundBank_MG_3CupsShuffle,
        SoundBank_MG_Flashlight,
        SoundBank_MG_FredsTrap,
        SoundBank_MG_HiddenObject,
        SoundBank_MG_Puzzle,
        SoundBank_MG_SandwichTower,
        SoundBank_MG_SnackTime,
        SoundBank_VO_Daphne,
        SoundBank_VO_Fred,
        SoundBank_VO_Scooby,
        SoundBank_VO_Shaggy,
        SoundBank_VO_Various,
        SoundBank_VO_Velma
    }
}
