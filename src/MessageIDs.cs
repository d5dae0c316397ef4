/// <summary>
/// Message identifiers numbered 0 to 3 in declaration order.
/// </summary>
public enum MessageIDs
{
    MSG_EnableSound,
    MSG_EnableMusic,
    MSG_Pause,
    MSG_QuitGameplay
}
