namespace Dalledor.FFmpeg {
    /// <summary>
    /// Receives one log entry bundled as a single context object.
    /// </summary>
    public delegate void LogCallbackEx(LogContext context);
}
