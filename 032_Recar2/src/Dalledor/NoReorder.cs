using System;
using System.Diagnostics;

namespace Dalledor
{
    /// <summary>
    /// Atribute to be placed in Main(arguments)
    /// to disable resharper's default code cleanup behavior to prevent
    /// it from reordering variable declatration with initialization
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class NoReorder : Attribute { }
}
