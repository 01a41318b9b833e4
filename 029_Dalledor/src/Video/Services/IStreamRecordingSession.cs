using System;

namespace Dalledor.Video.Services;

/// <summary>
/// One recording of an <see cref="IStreamRecorder"/>: started once, stopped by disposing it.
/// </summary>
public interface IStreamRecordingSession : IDisposable
{
    event EventHandler? Started;

    event EventHandler? Stopped;

    event EventHandler? Disposed;

    IStreamRecordingSessionStats Stats { get; }

    bool IsDisposed { get; }

    void Start();
}
