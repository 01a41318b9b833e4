/*
 * Maps logger names to loggers, creating each one on first request through a factory and placing
 * it under a root logger, so an event logged by name reaches that logger's appenders and then the
 * root's. Access to the name map is serialized by locking the dictionary itself. The root logger
 * is held in a static field, so it is shared by every Repository instance and created by whichever
 * instance's factory first reads it. Dispose disposes each registered logger that implements
 * IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Diagnostics.Logs
{
    internal sealed class Repository : IRepository, IDisposable
    {
        #region Constructors

        public Repository(ILoggerFactory loggerFactory)
        {
            Verify.Argument.IsNotNull(loggerFactory, nameof(loggerFactory));

            _defaultFactory = loggerFactory;
            // Reading RootLogger here creates the root on first use and registers it under its own
            // Name.
            AddLogger(RootLogger);
        }

        public Repository()
            : this(new DefaultLoggerFactory())
        {
        }

        #endregion


        public void Dispose()
        {

            lock (_loggersLookup)
            {
                foreach (var logger in _loggersLookup.Values)
                {
                    (logger as IDisposable)?.Dispose();
                }
            }
        }


        #region ILoggerRepository Members

        public IReadOnlyList<ILogger> GetLoggers()
        {
            lock (_loggersLookup)
            {
                // Copies the values under the lock so callers can enumerate them while other
                // threads add loggers.
                return _loggersLookup.Values.ToArray();
            }
        }

        private ILoggerFactory _defaultFactory;
        private static readonly object _syncRootLogger = new();
        private static ILogger _rootLogger;


        private readonly Dictionary<string, ILogger> _loggersLookup = new Dictionary<string, ILogger>();

        public ILogger GetLogger(string name)
        {
            return GetLogger(name, _defaultFactory);
        }

        public ILogger GetLogger(string name, ILoggerFactory factory)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(factory, nameof(factory));

            lock (_loggersLookup)
            {
                // Lookup is by exact name; a second request for the same name returns the stored
                // logger and ignores the factory passed that time.
                if (!_loggersLookup.TryGetValue(name, out ILogger logger))
                {
                    logger = factory.CreateLogger(name);
                    logger.Parent = RootLogger;
                    AddLogger(logger);
                }

                return logger;
            }
        }

        public ILogger RootLogger
        {
            get
            {
                if (_rootLogger is null)
                {
                    lock (_syncRootLogger)
                    {
                        if (_rootLogger is null)
                        {
                            _rootLogger = _defaultFactory.CreateLogger(null);
                        }
                    }
                }
                return _rootLogger;
            }
        }

        public void SetDefaultLoggerFactory(ILoggerFactory loggerFactory)
        {
            Verify.Argument.IsNotNull(loggerFactory, nameof(loggerFactory));

            // Affects only loggers created afterwards; existing loggers and an already built root
            // keep the factory they were made with.
            _defaultFactory = loggerFactory;
        }

        #endregion

        #region IAppenderRepository Members

        public IEnumerable<IAppender> GetAppenders()
        {
            // Starts from a snapshot taken by GetLoggers, but the projection is lazy, so each
            // logger's appenders are read only during enumeration.
            return GetLoggers().SelectMany(logger => logger.GetAppenders());
        }

        public IEnumerable<T> GetAppenders<T>() where T : IAppender
        {
            return GetAppenders().OfType<T>();
        }

        public IEnumerable<IAppender> GetAppenders(Type appenderType)
        {
            // Matches the exact runtime type only, unlike GetAppenders<T>, which also yields
            // subtypes.
            return GetAppenders().Where(appender => appender.GetType().Equals(appenderType));
        }
        #endregion

        public void Log(LogEvent logEvent)
        {
            Verify.Argument.IsNotNull(logEvent, nameof(logEvent));

            var logger = GetLogger(logEvent.LoggerName);
            logger.Log(logEvent);
        }

        private void AddLogger(ILogger logger)
        {
            // Dictionary.Add throws on a duplicate name; GetLogger avoids this by looking the name
            // up first under the same lock.
            _loggersLookup.Add(logger.Name, logger);
        }
    }
}
