/*
 * A named logger that drops events below its EffectiveLevel, hands each admitted event to its
 * attached appenders in order, then forwards the same event to its Parent, which applies its own
 * level check. Appenders live in one array that is updated by reference through ImmutableArray.
 * Dispose disposes those appenders that implement IDisposable.
 */
using System;
using System.Collections.Generic;
using Dalledor.Framework;

namespace Dalledor.Diagnostics.Logs
{
    internal sealed class Logger : ILogger, IDisposable
    {
        public Logger(string name)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));

            Name = name;
        }

        public void Dispose()
        {
            // Reads the field once into a local, so the loop works on a single array even if
            // another call replaces the field meanwhile.
            var appenders = _appenders;
            if (appenders is not null && appenders.Length > 0)
            {
                foreach (var appender in appenders)
                {
                    (appender as IDisposable)?.Dispose();
                }
            }
        }


        [NotNull]
        public string Name { get; }


        [CanBeNull]
        public ILogger Parent { get; set; }


        #region Logging

        public void Log(Level level, object message, Exception exc = null)
        {
            if (IsLevelEnabled(level))
            {
                // The event is built only after the level check passes, so a disabled level
                // allocates nothing.
                ForceLog(new LogEvent(level, message, exc, Name));
            }
        }

        public void Log(LogEvent logEvent)
        {
            if (IsLevelEnabled(logEvent.Level))
            {
                ForceLog(logEvent);
            }
        }

        /// <summary>
        /// Skips this logger's own level check; the parent still filters through its Log method.
        /// </summary>
        public void ForceLog(LogEvent logEvent)
        {
            CallAppenders(_appenders, Parent, logEvent);
        }

        /// <summary>
        /// This logger's appenders run before the parent's, so an event logged here reaches its own
        /// appenders first and then the parent's appenders.
        /// </summary>
        private static void CallAppenders(IAppender[] appenders, ILogger parent, LogEvent logEvent)
        {
            if (appenders is not null)
            {
                for (var i = 0; i < appenders.Length; i++)
                {
                    appenders[i].DoAppend(logEvent);
                }
            }

            if (parent is not null)
            {
                parent.Log(logEvent);
            }
        }

        #endregion


        #region Appenders

        public IReadOnlyList<IAppender> GetAppenders()
        {
            // Returns a shared empty array when no appender was ever added, so callers never
            // receive null.
            return _appenders ?? Preallocated<IAppender>.EmptyArray;
        }

        public void AddAppender(IAppender appender)
        {
            Verify.Argument.IsNotNull(appender, nameof(appender));

            // Adding the same appender instance twice throws instead of producing duplicate
            // output.
            if (!ImmutableArray.AddUniqueReference(ref _appenders, appender))
            {
                throw new ArgumentException("Specified appender was already attached to this logger.", nameof(appender));
            }
        }

        public void RemoveAppender(IAppender appender)
        {
            Verify.Argument.IsNotNull(appender, nameof(appender));

            if (!ImmutableArray.Remove(ref _appenders, appender))
            {
                throw new ArgumentException("Specified appender was not attached to this logger.", nameof(appender));
            }
        }

        private IAppender[] _appenders;

        #endregion


        /// <summary>
        /// Уровень обработки событий <see cref="LogEvent"/> внутри объекта <see cref="Logger"/>.
        /// Если уровень события <see cref="LogEvent.Level"/> совпадает или выше этого уровня, то оно будет обработано.
        /// </summary>
        public Level EffectiveLevel
        {
            get
            {
                return _effectiveLevel;
            }

            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                _effectiveLevel = value;
            }
        }
        /// <summary>
        /// Starts at All (int.MinValue), so every level passes until another level is set.
        /// </summary>
        private Level _effectiveLevel = Level.All;

        /// <summary>
        /// Проверяет, подходит ли уровень <paramref name="level"/> указанному в свойстве <see cref="EffectiveLevel"/>.
        /// </summary>
        private bool IsLevelEnabled(Level level)
        {
            // With EffectiveLevel Info (8192), Warn (12288) passes and Debug (4096) is dropped;
            // with Off (int.MaxValue), only an event whose level is itself Off passes.
            return level >= EffectiveLevel;
        }


        public override string ToString()
        {
            return $"'{Name}': Level={EffectiveLevel}";
        }
    }
}
