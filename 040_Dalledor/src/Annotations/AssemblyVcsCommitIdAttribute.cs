using JetBrains.Annotations;
using System;

namespace Dalledor.Annotations;

/// <summary>
/// Marks an assembly with a VCS commit identifier. Only one instance of attribute expected.
/// </summary>
/// <remarks>
/// Public fields and constructor args must correspond to MSBuild custom properties and tasks.
/// More specifically AssemblyVersionInfo MSBuild tasks produces properties as expected by the attribute class signature,
/// which are then being mapped onto attribute constructor item. And then, those constructor items are being set in
/// MSBuild "AssemblyMetadata" custom attributes for them to be visible in code at runtime.
/// </remarks>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
public sealed class AssemblyVcsCommitIdAttribute : Attribute
{
  /// <summary>
  /// The id is stored as given, with no validation; it may be null.
  /// </summary>
  public AssemblyVcsCommitIdAttribute(string commitId)
  {
    CommitId = commitId;
  }

  [CanBeNull]
  public string CommitId { get; }
}
