/*
 * Builds dotted string ids by putting a prefix in front of a local id. Prefix "Menu" with id
 * "Open" gives "Menu.Open", an empty prefix returns the id unchanged, and an empty id returns the
 * prefix.
 */
using JetBrains.Annotations;

namespace Dalledor.Localization;

public sealed class LocalizationScope
{
  [NotNull]
  public static LocalizationScope Root { get; } = new LocalizationScope(string.Empty);

  public LocalizationScope(string prefix)
  {
    Verify.Argument.IsNotNull(prefix, nameof(prefix));

    Prefix = prefix;
  }

  public string Prefix { get; }

  public string GetFullStringId(string stringId)
  {
    if (Prefix.Length == 0)
      return stringId ?? string.Empty;

    if (string.IsNullOrEmpty(stringId))
      return Prefix;

    return Prefix + "." + stringId;
  }

  /// <summary>
  /// A null scope acts like the root, so null + null gives an empty string.
  /// </summary>
  public static string? operator +(LocalizationScope? scope, string? stringId)
  {
    if (scope != null)
      return scope.GetFullStringId(stringId);

    return stringId ?? string.Empty;
  }
}
