/*
 * Enums for costume slots and costume bonuses, each with None as the zero default.
 */
namespace CostumeSystem
{
    public enum CostumeBonusType
    {
        None,
        MoreHints,
        IncreaseTimer,
        IncreaseScoobySnacksReward
    }

    public enum CostumeType
    {
        None,
        Head,
        Body,
        Accessory,
        All
    }
}
