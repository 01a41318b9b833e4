namespace Dalledor.FFmpeg {
    /// <summary>
    /// The level of a log message: the values of FFmpeg's AV_LOG_* levels (FFmpeg 5.1).
    /// </summary>
    public enum LogLevel {
        Quiet = -8,
        Panic = 0,
        Fatal = 8,
        Error = 16,
        Warning = 24,
        Info = 32,
        Verbose = 40,
        Debug = 48,
        Trace = 56,
    }
}
