namespace Dalledor.FFmpeg;

/// <summary>
/// What the playback components see of the playback they belong to.
/// </summary>
public interface IPlaybackContext
{
    object SyncRoot { get; }

    bool IsStopRequested { get; }

    AsyncRequestReceiver<SeekRequest> SeekRequest { get; }
}
