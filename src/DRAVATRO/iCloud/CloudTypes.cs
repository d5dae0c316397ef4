/*
 * Types for cloud file sync: connection states, file I/O and sync events, and the callbacks that
 * report them. ResolveConflictCB alone returns a value, letting its handler pick which copy wins
 * when a load, save, delete or create conflicts.
 */
namespace DRAVATRO.iCloud
{
    public delegate void CloudFileIOCB(IOEvent ao_IOEvent, string ao_Filename, string ao_Info);

    public enum CloudState
    {
        NOT_READY,
        CONNECTING,
        CONNECTED,
        UNAVAILABLE
    }

    public delegate void CloudStateChangedCB(CloudState ao_State);

    public delegate void CloudSyncState(SyncEvent ao_Event, string ao_Info);

    public enum ConflictAction
    {
        NONE,
        LOADING,
        SAVING,
        DELETING,
        CREATING
    }

    public enum ConflictResolve
    {
        TAKE_ICLOUD,
        TAKE_MINE
    }

    public enum IOEvent
    {
        SAVE_SUCCESS,
        SAVE_FAIL,
        LOAD_SUCCESS,
        LOAD_FAIL,
        /// <summary>
        /// UNKNOWN is last rather than 0, so a default IOEvent is SAVE_SUCCESS.
        /// </summary>
        UNKNOWN
    }

    public delegate ConflictResolve ResolveConflictCB(string ao_Filename, string ao_LocalFile, string ao_iCloudFilename, ConflictAction ao_ConflictingAction);

    public enum SyncEvent
    {
        START,
        FILE_UPDATE,
        FILE_UPLOADED,
        FILE_WILLDOWNLOAD,
        FILE_CONFLICT_RESOLVED,
        ERROR,
        END
    }
}
