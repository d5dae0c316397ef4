/// <summary>
/// Star conditions; None is 0, and Empty sits mid-list at 6 rather than first.
/// </summary>
public enum StarType
{
    None,
    CompleteLevel,
    TimeLimit,
    NoHints,
    CupsShuffleFindX,
    CupsShuffleFindAll,
    Empty,
    CollectSnacks,
    CompleteEasy,
    EatGoodSnacks,
    NoHit,
    CompleteCostume,
    NoBattery,
    CompleteMedium,
    CompleteHard
}
