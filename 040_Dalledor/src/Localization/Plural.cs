/*
 * Picks one plural variant from a semicolon-separated definition such as "file;files", using the
 * plural rule of the locale. The split result is cached for the last definition seen and reused
 * while that text stays the same.
 */
using System;

namespace Dalledor.Localization
{
  public class Plural
  {
    #region Construction

    public Plural(IStringSource definition)
    {
      Verify.Argument.IsNotNull(definition, nameof(definition));

      Definition = definition;
    }

    #endregion

    #region Properties and Methods

    IStringSource Definition { get; }

    string? _cached;
    string[]? _forms;
    private string? GetCore(ILocale locale, int value)
    {
      var definition = Definition.GetValueForLocale(locale);

      if (_cached != definition)
      {
        _forms = definition?.Split(';');
        _cached = definition;
      }

      if (_forms == null || _forms.Length == 0)
        return null;

      if (_forms.Length == 1)
        return _forms[0];

      var forms = LocalePluralForms.ForLocale(locale);
      // When the definition's form count differs from the rule's, the two-form default is used
      // instead. At least two forms exist at this point, so its index 0 or 1 is always in range.
      if (forms.NumPlurals != _forms.Length)
        forms = LocalePluralForms.Default;

      return _forms[forms.GetPlural(value)];
    }

    #endregion

    #region Accessors

    public string? Get(int value)
      => GetCore(Locale.Current, value);
    public string? Get(ILocale locale, int value)
      => GetCore(locale, value);

    #endregion
  }
}
