using JetBrains.Annotations;
using System;

namespace Dalledor.Annotations;

/// <summary>
/// Marks an assembly with a VCS commit date. Only one instance of attribute expected.
/// </summary>
/// <remarks>
/// Public fields and constructor args must correspond to MSBuild custom properties and tasks.
/// More specifically AssemblyVersionInfo MSBuild tasks produces properties as expected by the attribute class signature,
/// which are then being mapped onto attribute constructor item. And then, those constructor items are being set in
/// MSBuild "AssemblyMetadata" custom attributes for them to be visible in code at runtime.
/// </remarks>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
public sealed class AssemblyVcsCommitDateAttribute : Attribute
{
  public AssemblyVcsCommitDateAttribute(DateTimeOffset commitDate)
  {
    CommitDate = commitDate;
  }

  public AssemblyVcsCommitDateAttribute(string commitDate)
  {
    // An unparsable string leaves CommitDate null instead of failing attribute construction; the
    // format follows the current culture.
    CommitDate = DateTimeOffset.TryParse(commitDate, out var date) ? date : null;
  }

  [CanBeNull]
  public DateTimeOffset? CommitDate { get; }
}
