using System;
using System.IO;

namespace Dalledor.Video.Services;

/// <summary>
/// The service of an image source that records its stream, as it comes, to a file or a stream.
/// </summary>
public interface IStreamRecorder : IDisposable
{
    bool CanRecordToStream { get; }

    string SuggestedFileNameExtension { get; }

    IStreamRecordingSession CreateSession(Stream stream);

    IStreamRecordingSession CreateSession(string fileName);
}
