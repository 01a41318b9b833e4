using System;
using System.Collections.Generic;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// A named logger: passes the events at or above <see cref="EffectiveLevel"/> to its
    /// appenders and then to its <see cref="Parent"/>.
    /// </summary>
    public interface ILogger
    {
        string Name { get; }

        ILogger Parent { get; set; }

        Level EffectiveLevel { get; set; }

        void Log(Level level, object message, Exception exc = null);

        void Log(LogEvent logEvent);

        /// <summary>Passes the event on without the level check.</summary>
        void ForceLog(LogEvent logEvent);

        IReadOnlyList<IAppender> GetAppenders();

        void AddAppender(IAppender appender);

        void RemoveAppender(IAppender appender);
    }

    /// <summary>
    /// Creates loggers for a repository; a null name asks for the root logger.
    /// </summary>
    public interface ILoggerFactory
    {
        ILogger CreateLogger(string name);
    }

    /// <summary>
    /// The loggers of the process, with the root logger that every logger forwards to.
    /// </summary>
    public interface IRepository
    {
        ILogger RootLogger { get; }

        IReadOnlyList<ILogger> GetLoggers();

        ILogger GetLogger(string name);

        ILogger GetLogger(string name, ILoggerFactory factory);

        void SetDefaultLoggerFactory(ILoggerFactory loggerFactory);

        IEnumerable<IAppender> GetAppenders();

        IEnumerable<T> GetAppenders<T>() where T : IAppender;

        IEnumerable<IAppender> GetAppenders(Type appenderType);

        void Log(LogEvent logEvent);
    }

    /// <summary>
    /// Writes log events somewhere (a file, the console, a view...).
    /// </summary>
    public interface IAppender : IDisposable
    {
        string Name { get; }

        void DoAppend(LogEvent logEvent);
    }

    /// <summary>
    /// What a filter says of an event: the first Allow or Deny of a chain decides.
    /// </summary>
    public enum FilterResult
    {
        Deny = -1,
        Neutral = 0,
        Allow = 1,
    }

    /// <summary>
    /// One link of an appender's filter chain.
    /// </summary>
    public interface IFilter
    {
        FilterResult Filter(LogEvent logEvent);

        IFilter Next { get; set; }
    }

    /// <summary>
    /// Renders log events to text.
    /// </summary>
    public interface ILayout
    {
        bool IgnoreException { get; }

        string Header { get; set; }

        string Footer { get; set; }

        void Format(RenderStringWriter writer, LogEvent logEvent);
    }

    /// <summary>
    /// Creates the tracers that <see cref="LogManager"/> hands out.
    /// </summary>
    public interface ITracerFactory
    {
        ITracer Create();
    }
}

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// How <see cref="SmtpAppender"/> signs in to the mail server.
    /// </summary>
    public enum SmtpAuthentication
    {
        /// <summary>No credentials are sent.</summary>
        None,
        /// <summary>The user name and password are sent.</summary>
        Basic,
    }
}
