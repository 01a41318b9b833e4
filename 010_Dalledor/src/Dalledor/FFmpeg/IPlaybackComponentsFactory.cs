using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Creates the playback components of opened inputs.
/// </summary>
public interface IPlaybackComponentsFactory
{
    PlaybackComponents Open(IReadOnlyList<InputContext> inputContexts, PlaybackContext playbackContext);
}
