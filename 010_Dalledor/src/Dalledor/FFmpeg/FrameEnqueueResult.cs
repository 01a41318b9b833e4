namespace Dalledor.FFmpeg {
    /// <summary>
    /// The outcome of <see cref="FrameQueue.Enqueue(Frame, IPacketInfo, FrameEnqueueFlags)"/>.
    /// </summary>
    public enum FrameEnqueueResult {
        Success,
        Aborted,
    }
}
