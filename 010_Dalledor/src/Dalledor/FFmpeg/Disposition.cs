/*
 * Flags that mirror the AV_DISPOSITION_* bits of a stream, any number set at once; bits 13 to 15
 * have no member, so Captions starts at bit 16.
 */
using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Stream disposition flags: the values of FFmpeg's AV_DISPOSITION_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum Disposition {
        /// <summary>
        /// No bit set: a stream with no disposition.
        /// </summary>
        None = 0,
        Default = 1 << 0,
        Dub = 1 << 1,
        Original = 1 << 2,
        Comment = 1 << 3,
        Lyrics = 1 << 4,
        Karaoke = 1 << 5,
        Forced = 1 << 6,
        HearingImpaired = 1 << 7,
        VisualImpaired = 1 << 8,
        CleanEffects = 1 << 9,
        AttachedPicture = 1 << 10,
        TimedThumbnails = 1 << 11,
        NonDiegetic = 1 << 12,
        Captions = 1 << 16,
        Descriptions = 1 << 17,
        Metadata = 1 << 18,
        Dependent = 1 << 19,
        StillImage = 1 << 20,
    }
}
