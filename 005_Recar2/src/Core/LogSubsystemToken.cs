using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Core
{
    /// <summary>
    /// Объект временной подсистемы журналирования.
    /// </summary>
    internal sealed class LogSubsystemToken : ILogSubsystemToken
    {
        /// <summary>
        /// Подсистема журналирования.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(LogSubsystemToken));
        
        /// <summary>
        /// Признак уничтожения объекта.
        /// </summary>
        private bool _isDisposed;
        
        /// <summary>
        /// Возвращает коллекцию добавителей сообщений журнала.
        /// </summary>
        public IReadOnlyList<IAppender> Appenders { get; }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="LogSubsystemToken"/> с указанными значениями.
        /// </summary>
        /// <param name="appenders">Коллекция добавителей сообщений журнала.</param>
        public LogSubsystemToken(IReadOnlyList<IAppender> appenders)
        {
            Appenders = appenders;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (_isDisposed) return;
           
            // Appenders are detached from the root logger before being disposed, so no message is
            // written to a disposed appender.
            var logger = LogManager.GetRepository().RootLogger;
            foreach (var appender in Appenders)
            {
                try
                {
                    logger.RemoveAppender(appender);
                    (appender as IDisposable)?.Dispose();
                }
                catch (Exception ex) when (!ex.IsCritical())
                {
                    Log.Error("Failed to remove log appender.", ex);
                }
            }
         
            _isDisposed = true;
        }
    }
}
