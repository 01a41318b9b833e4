/*
 * Exposes the application profile directory and adds or removes log appenders at runtime.
 */
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;

namespace CarControl.Services
{
    public interface ILoggingService
    {
        IApplicationProfileDirectory Directory { get; }

        void RegisterAppender(IAppender appender);
        void UnregisterAppender(IAppender appender);
    }
}
