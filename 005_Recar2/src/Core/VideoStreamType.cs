/*
 * Identifies one of a channel's video streams, with None as zero.
 */
namespace Recar2.Core
{
    public enum VideoStreamType
    {
        None = 0,

        Live,

        Transformed,

        FpsLimited,

        Processing
    }
}
