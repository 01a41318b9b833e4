namespace Dalledor.FFmpeg {
    /// <summary>
    /// The outcome of taking an entry out of a queue.
    /// </summary>
    public enum DequeueStatus {
        Success,
        NoData,
        Flush,
        ReachedEOF,
        Aborted,
    }
}
