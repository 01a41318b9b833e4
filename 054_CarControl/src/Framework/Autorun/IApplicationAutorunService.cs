/*
 * Controls whether the application starts automatically. It exposes the name and executable path,
 * and the command-line arguments can be read and set.
 */
using System.Collections.Generic;

namespace CarControl.Framework.Autorun
{
    public interface IApplicationAutorunService
    {
        bool IsAutorun { get; set; }

        string ApplicationName { get; }

        string ExecutablePath { get; }

        IReadOnlyList<string> CommandLineArguments { get; set; }
    }
}
