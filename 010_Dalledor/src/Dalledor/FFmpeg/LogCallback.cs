/*
 * Receives one log message with its optional class, level and text.
 */
namespace Dalledor.FFmpeg {
    public delegate void LogCallback(Class? @class, LogLevel level, string message);
}
