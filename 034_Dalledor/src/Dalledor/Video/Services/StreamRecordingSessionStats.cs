/*
 * Holds mutable counters for one recording session (frames recorded and dropped, bytes written)
 * and an optional start time, with no validation.
 */
using Dalledor.AppServices;

using System;

using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Video.Services
{
    public class StreamRecordingSessionStats : IStreamRecordingSessionStats
    {
        public int RecordedFrames { get; set; }
        public int DroppedFrames { get; set; }
        public DateTimeOffset? StartTime { get; set; }
        public long BytesWritten { get; set; }
    }
}
