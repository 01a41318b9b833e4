using System;

namespace Dalledor.Annotations;

/// <summary>
/// Marks an assembly with its compile date. Only one instance of attribute expected.
/// </summary>
/// <remarks>
/// Public fields and constructor args must correspond to MSBuild custom properties and tasks.
/// More specifically AssemblyVersionInfo MSBuild tasks produces properties as expected by the attribute class signature,
/// which are then being mapped onto attribute constructor item. And then, those constructor items are being set in
/// MSBuild "AssemblyMetadata" custom attributes for them to be visible in code at runtime.
/// </remarks>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
public sealed class AssemblyCompileDateAttribute : Attribute
{
  public AssemblyCompileDateAttribute(DateTimeOffset compileDate)
  {
    CompileDate = compileDate;
  }

  public AssemblyCompileDateAttribute(string compileDate)
  {
    // An unparsable string leaves CompileDate null rather than throwing; parsing depends on the
    // current culture.
    CompileDate = DateTimeOffset.TryParse(compileDate, out var date) ? date : null;
  }

  public DateTimeOffset? CompileDate { get; }
}
