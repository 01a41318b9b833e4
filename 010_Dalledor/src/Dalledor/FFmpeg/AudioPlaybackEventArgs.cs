/*
 * Carries the timing of an audio frame the renderer finished playing.
 */
using System;

namespace Dalledor.FFmpeg;

public class AudioPlaybackEventArgs : EventArgs
{
    public AudioFrameTime Time { get; set; }
}
