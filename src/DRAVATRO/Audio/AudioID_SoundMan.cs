/*
 * Sound event identifiers, with NONE as the zero default.
 */
namespace DRAVATRO.Audio
{
    public enum AudioID_SoundMan
    {
        NONE,
        SomeEvent,
        SomeOtherEvent
    }
}
