/*
 * Holds a string id for a field or property, stored exactly as given, null included.
 */
using System;

namespace Dalledor.Localization;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
public sealed class StringIdAttribute : Attribute
{
  public StringIdAttribute(string? stringId)
  {
    StringId = stringId;
  }

  public string? StringId { get; }
}
