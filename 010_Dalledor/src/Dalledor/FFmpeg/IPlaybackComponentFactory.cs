using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Creates the playback component of one kind of stream, where the inputs have one.
/// </summary>
public interface IPlaybackComponentFactory
{
    IPlaybackComponent? TryCreate(IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext);
}
