using System;

namespace Dalledor;

/// <summary>
/// Indicates that the marked method terminates program
/// </summary>
/// <example><code>
/// [TerminatesProgram]
/// void Abort() { ... }
/// </code></example>
[Obsolete("Use [ContractAnnotation('=> halt')] instead")]
[AttributeUsage(AttributeTargets.Method)]
internal sealed class TerminatesProgramAttribute : Attribute
{
}
