using System;
using System.Collections.Generic;

using Dalledor.Diagnostics.Logs;

namespace Recar2.Core
{
    /// <summary>
    /// Класс для инициализации подсистемы логирования
    /// </summary>
    public interface ILogSubsystemToken : IDisposable
    {
        /// <summary>
        /// Appenders set up by this token; disposing the token ends the subsystem it initialized.
        /// </summary>
        IReadOnlyList<IAppender> Appenders { get; }
    }
}
