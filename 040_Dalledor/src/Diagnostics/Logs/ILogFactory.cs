using System;

namespace Dalledor.Diagnostics.Logs
{
    public interface ILogFactory
    {
        /// <summary>
        /// Creates a logger with the given <paramref name="name"/>, an existing logger will be returned if found.
        /// If logger with the given name will not exists it will be created and returned.
        /// </summary>
        ILog CreateLog(string name);

        /// <summary>
        /// Loggers are keyed by the type's full name. A null type, or a type with no full name such
        /// as an open generic parameter, throws here.
        /// </summary>
        ILog CreateLog(Type type);

        /// <summary>
        /// Same name as CreateLog(typeof(T)), so both forms share one logger.
        /// </summary>
        ILog CreateLog<T>();
    }
}
