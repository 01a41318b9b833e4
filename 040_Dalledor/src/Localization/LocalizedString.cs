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
    /// Uses the current locale and passes the fallback text.
    /// </summary>
    public string? Value => Locale.Current.GetString(StringId, Fallback);

    public string? GetValueForLocale(ILocale locale)
    {
      Verify.Argument.IsNotNull(locale, nameof(locale));

      // The fallback is passed here, so a missing string gives the fallback text to callers
      // such as Plural.
      return locale.GetString(StringId, Fallback);
    }

    public override string? ToString()
    {
      return Value;
    }
  }
}
