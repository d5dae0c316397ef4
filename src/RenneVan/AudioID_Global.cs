namespace RenneVan
{
    /// <summary>
    /// The game's sounds; each AudioEventBase is named after one of these.
    /// </summary>
    public enum AudioID_Global
    {
        AudioID_None,
        amb_hub_mystery_selector,
        mus_locationselector,
        mus_menu,
        ui_item_locked,
        ui_mystery_selector_mystery_completed,
        ui_mystery_selector_mystery_unlocked,
        vo_daphne_mysteryselector_idle
    }
}
