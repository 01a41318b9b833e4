/*
 * Results a frame queue returns when asked to dequeue a frame.
 */
namespace Recar2.Core
{
    internal enum FrameQueueDequeueResult
    {
        Success = 0,

        NoData = 1,

        Suspended = 2,

        Aborted = 3
    }
}
