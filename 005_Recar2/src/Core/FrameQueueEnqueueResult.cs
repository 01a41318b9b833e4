/*
 * Results a frame queue returns when a frame is enqueued, including overflow.
 */
namespace Recar2.Core
{
    internal enum FrameQueueEnqueueResult
    {
        Added = 0,

        AddedWithOverflow = 1,

        Suspended = 2,

        Aborted = 3
    }
}
