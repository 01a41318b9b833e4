using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Filter flags: the values of FFmpeg's AVFILTER_FLAG_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum FilterFlags {
        None = 0,
        DynamicInputs = 1 << 0,
        DynamicOutputs = 1 << 1,
        SliceThreads = 1 << 2,
        MetadataOnly = 1 << 3,
        SupportTimelineGeneric = 1 << 16,
        SupportTimelineInternal = 1 << 17,
        SupportTimeline = SupportTimelineGeneric | SupportTimelineInternal,
    }
}
