/*
 * Frames arrive through RenderFrame with their packet info; pause, rate and range steer playback,
 * and FrameCompleted reports finished frames.
 */
using System;

namespace Dalledor.FFmpeg;

/// <summary>
/// Plays the decoded audio frames.
/// </summary>
public interface IAudioRenderer
{
    event EventHandler<AudioPlaybackEventArgs> FrameCompleted;

    bool IsPaused { get; set; }

    TimeRange PlaybackRange { get; set; }

    double Rate { get; set; }

    AudioBufferState GetBufferState();

    void RenderFrame(IPacketInfo packetInfo, AudioFrame frame);

    void Reset();
}
