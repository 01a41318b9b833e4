/*
 * A component exposes a packet queue and a clock for its one stream; Start and Stop bound its
 * work, and BeforeSeek and AfterSeek bracket a seek.
 */
using System;

namespace Dalledor.FFmpeg;

/// <summary>
/// Decodes and presents one stream of a playback.
/// </summary>
public interface IPlaybackComponent : IDisposable
{
    event EventHandler PlaybackCompleted;

    MediaType MediaType { get; }

    IInputMediaStream Stream { get; }

    PacketQueue PacketQueue { get; }

    bool NeedsPackets { get; }

    bool IsPaused { get; set; }

    PlaybackComponentStatus Status { get; }

    Clock Clock { get; }

    void Start();

    void Stop();

    void BeforeSeek(SeekRequest request);

    void AfterSeek(SeekRequest request);
}
