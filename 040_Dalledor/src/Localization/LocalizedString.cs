namespace Dalledor.Localization
{
  public sealed class LocalizedString : IStringSource
  {
    public LocalizedString(string? stringId, string? fallback = null)
    {
      StringId = stringId;
      Fallback = fallback;
    }

    public string? StringId { get; }
    public string? Fallback { get; }
    /// <summary>
    /// Uses the current locale and passes the fallback text, unlike GetValueForLocale.
    /// </summary>
    public string? Value => Locale.Current.GetString(StringId, Fallback);

    public string? GetValueForLocale(ILocale locale)
    {
      Verify.Argument.IsNotNull(locale, nameof(locale));

      // No fallback is passed here, so a missing string may give null to callers such as Plural.
      return locale.GetString(StringId, null);
    }

    public override string? ToString()
    {
      return Value;
    }
  }
}
