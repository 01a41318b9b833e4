/*
 * Chooses which plural form of a translated text fits a count. Each instance pairs a number of
 * forms with a function that maps a non-negative count to a form index, and the predefined
 * instances are shared by many language codes in a static dictionary. ForLocale looks a locale up
 * by its culture's two-letter language name, then by its three-letter name, and otherwise returns
 * Default. GetPlural strips the sign before applying the rule, so -3 and 3 pick the same form.
 * Callers must compare NumPlurals with their own list of forms before indexing it, as Plural does.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Localization
{
  /// <summary>
  /// Instances never change after construction, and each predefined one is reused by every language
  /// key that maps to it.
  /// </summary>
  internal sealed class LocalePluralForms
  {
    #region Predefined Forms

    // @formatter:off

    static readonly LocalePluralForms NoPlurals               = new LocalePluralForms(1, n => 0);
    /// <summary>
    /// Index 0 is only for exactly one and index 1 is for everything else, including zero: 1 → 0, 0
    /// → 1, 5 → 1.
    /// </summary>
    static readonly LocalePluralForms NotOneIsPlural          = new LocalePluralForms(2, n => n == 1 ? 0 : 1);
    /// <summary>
    /// Only zero takes index 0, and every other count, including 1, takes index 1.
    /// </summary>
    static readonly LocalePluralForms NotZeroIsPlural         = new LocalePluralForms(2, n => n == 0 ? 0 : 1);
    /// <summary>
    /// Both 0 and 1 take the singular index 0, and from 2 upward the index is 1.
    /// </summary>
    static readonly LocalePluralForms GreaterThanOneIsPlural  = new LocalePluralForms(2, n => n <= 1 ? 0 : 1);
    /// <summary>
    /// Three forms for zero, one and the rest, in that order: 0 → 0, 1 → 1, 7 → 2.
    /// </summary>
    static readonly LocalePluralForms ZeroOneAndGreater       = new LocalePluralForms(3, n => n switch { 1 => 1, 0 => 0, _ => 2 });
    /// <summary>
    /// A last digit of 1 outside the teens gives 0, a last digit of 2 to 4 outside 12 to 14 gives
    /// 1, and all else gives 2: 21 → 0, 22 → 1, 12 → 2, 25 → 2.
    /// </summary>
    static readonly LocalePluralForms GenericSlavic           = new LocalePluralForms(3, n => n % 10 == 1 && n % 100 != 11 ? 0 : (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2));
    /// <summary>
    /// Only the last two digits count: 101 → 0, 102 → 1, 103 and 104 → 2, 105 and 111 → 3.
    /// </summary>
    static readonly LocalePluralForms Slovenian               = new LocalePluralForms(4, n => n % 100 == 1 ? 0 : (n % 100 == 2 ? 1 : ((n % 100 == 3) || (n % 100 == 4) ? 2 : 3)));
    /// <summary>
    /// Unlike GenericSlavic this tests the whole number and not its last digits, so 2 → 1 but 22 →
    /// 2.
    /// </summary>
    static readonly LocalePluralForms CzechOrSlovak           = new LocalePluralForms(3, n => n == 1 ? 0 : (n >= 2 && n <= 4 ? 1 : 2));
    /// <summary>
    /// Exactly 1 is index 0; after that, 0 and any number whose last two digits are 1 to 19 take
    /// index 1: 0 → 1, 101 → 1, 20 → 2.
    /// </summary>
    static readonly LocalePluralForms Romanian                = new LocalePluralForms(3, n => n == 1 ? 0 : (n == 0 || (n % 100 > 0 && n % 100 < 20) ? 1 : 2));
    /// <summary>
    /// Only exactly 1 is singular, so 21 falls to index 2 even though its last digit is 1, while 22
    /// → 1 and 12 → 2.
    /// </summary>
    static readonly LocalePluralForms Polish                  = new LocalePluralForms(3, n => n == 1 ? 0 : (n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2));
    /// <summary>
    /// Four forms: 1 → 0; 0 and last two digits 2 to 10 → 1; last two digits 11 to 19 → 2;
    /// everything else → 3. For example 102 → 1 and 20 → 3.
    /// </summary>
    static readonly LocalePluralForms Maltese                 = new LocalePluralForms(4, n => n == 1 ? 0 : (n == 0 || (n % 100 > 1 && n % 100 < 11) ? 1 : ((n % 100 > 10 && n % 100 < 20) ? 2 : 3)));
    /// <summary>
    /// Only 0 reaches index 2: 21 → 0, 11 → 1, 5 → 1.
    /// </summary>
    static readonly LocalePluralForms Latvian                 = new LocalePluralForms(3, n => (n % 10 == 1 && n % 100 != 11 ? 0 : n != 0 ? 1 : 2));
    /// <summary>
    /// 21 → 0 and 22 → 1, while 10 and 11 → 2, because their last digit is below 2 or their last
    /// two digits lie in the teens.
    /// </summary>
    static readonly LocalePluralForms Lithuanian              = new LocalePluralForms(3, n => (n % 10 == 1 && n % 100 != 11 ? 0 : n % 10 >= 2 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2));
    /// <summary>
    /// The exact values 1, 2 and 3 give 0, 1 and 2, and every other count, including 0, gives 3.
    /// </summary>
    static readonly LocalePluralForms Cornish                 = new LocalePluralForms(4, n => n == 1 ? 0 : (n == 2 ? 1 : (n == 3 ? 2 : 3)));
    /// <summary>
    /// Two forms chosen by the last digit: 21 → 0, while 11 → 1 and 2 → 1.
    /// </summary>
    static readonly LocalePluralForms Icelandic               = new LocalePluralForms(2, n => n % 10 == 1 && n % 100 != 11 ? 0 : 1);
    /// <summary>
    /// Exact values, not last digits: 1 and 11 → 0; 2 and 12 → 1; the rest of 3 to 19 → 2; 0 and 20
    /// upward → 3.
    /// </summary>
    static readonly LocalePluralForms ScottishGaelic          = new LocalePluralForms(4, n => n == 1 || n == 11 ? 0 : (n == 2 || n == 12 ? 1 : (n > 2 && n < 20 ? 2 : 3)));
    /// <summary>
    /// Ranges of exact values: 1 → 0, 2 → 1, 3 to 6 → 2, 7 to 10 → 3, and 0 and 11 upward → 4.
    /// </summary>
    static readonly LocalePluralForms Irish                   = new LocalePluralForms(5, n => n == 1 ? 0 : n == 2 ? 1 : (n > 2 && n < 7 ? 2 : (n > 6 && n < 11 ? 3 : 4)));
    /// <summary>
    /// Only 8 and 11 reach index 3, and 0, 3 and every other unlisted count fall to index 2.
    /// </summary>
    static readonly LocalePluralForms Welsh                   = new LocalePluralForms(4, n => n switch { 1 => 0, 2 => 1, 8 or 11 => 3, _ => 2 });
    /// <summary>
    /// Same expression as Polish, kept as a separate instance.
    /// </summary>
    static readonly LocalePluralForms Kashubian               = new LocalePluralForms(3, n => n == 1 ? 0 : n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2);
    /// <summary>
    /// Six forms: 0, 1 and 2 map to themselves; after that, last two digits 3 to 10 → 3, 11 to 99 →
    /// 4, and the rest → 5. So 103 → 3, 111 → 4 and 100 → 5.
    /// </summary>
    static readonly LocalePluralForms Arabic                  = new LocalePluralForms(6, n => n switch { 2 => 2, 1 => 1, 0 => 0, _ => (n % 100 is >= 3 and <= 10) ? 3 : (n % 100 >= 11 ? 4 : 5) });

    // @formatter:on

    #endregion

    #region ForLocale

    static readonly Dictionary<string, LocalePluralForms> _map = new Dictionary<string, LocalePluralForms>
    {
      // Values taken from https://github.com/jquery/globalize/blob/master/lib/cldr/supplemental/plurals.json
      // Converted using Regex /^"(\w{2,})(-\w{2})?":\s".*(@integer|i\s|n\s).*"$/==/["$1"] = \u$3 Plurals,/g

      //@formatter:off
      ["ach"]       = GreaterThanOneIsPlural,
      ["af"]        = NotOneIsPlural,
      ["ak"]        = GreaterThanOneIsPlural,
      ["am"]        = GreaterThanOneIsPlural,
      ["an"]        = NotOneIsPlural,
      ["anp"]       = NotOneIsPlural,
      ["ar"]        = Arabic,
      ["arn"]       = GreaterThanOneIsPlural,
      ["as"]        = NotOneIsPlural,
      ["ast"]       = NotOneIsPlural,
      ["ay"]        = NoPlurals,
      ["az"]        = NotOneIsPlural,
      ["be"]        = GenericSlavic,
      ["bg"]        = NotOneIsPlural,
      ["bn"]        = NotOneIsPlural,
      ["bo"]        = NoPlurals,
      ["br"]        = GreaterThanOneIsPlural,
      ["brx"]       = NotOneIsPlural,
      ["bs"]        = GenericSlavic,
      ["ca"]        = NotOneIsPlural,
      ["cgg"]       = NoPlurals,
      ["cs"]        = CzechOrSlovak,
      ["csb"]       = Kashubian,
      ["cy"]        = Welsh,
      ["da"]        = NotOneIsPlural,
      ["de"]        = NotOneIsPlural,
      ["doi"]       = NotOneIsPlural,
      ["dz"]        = NoPlurals,
      ["el"]        = NotOneIsPlural,
      ["en"]        = NotOneIsPlural,
      ["eo"]        = NotOneIsPlural,
      ["es"]        = NotOneIsPlural,
      ["et"]        = NotOneIsPlural,
      ["eu"]        = NotOneIsPlural,
      ["fa"]        = GreaterThanOneIsPlural,
      ["ff"]        = NotOneIsPlural,
      ["fi"]        = NotOneIsPlural,
      ["fil"]       = GreaterThanOneIsPlural,
      ["fo"]        = NotOneIsPlural,
      ["fr"]        = GreaterThanOneIsPlural,
      ["fur"]       = NotOneIsPlural,
      ["fy"]        = NotOneIsPlural,
      ["ga"]        = Irish,
      ["gd"]        = ScottishGaelic,
      ["gu"]        = NotOneIsPlural,
      ["gun"]       = GreaterThanOneIsPlural,
      ["ha"]        = NotOneIsPlural,
      ["he"]        = NotOneIsPlural,
      ["hi"]        = NotOneIsPlural,
      ["hne"]       = NotOneIsPlural,
      ["hr"]        = GenericSlavic,
      ["hu"]        = NotOneIsPlural,
      ["hy"]        = NotOneIsPlural,
      ["ia"]        = NotOneIsPlural,
      ["id"]        = NoPlurals,
      ["is"]        = Icelandic,
      ["it"]        = NotOneIsPlural,
      ["ja"]        = NoPlurals,
      ["jbo"]       = NoPlurals,
      ["jv"]        = NotZeroIsPlural,
      ["ka"]        = NoPlurals,
      ["ka"]        = NoPlurals,
      ["kk"]        = NotOneIsPlural,
      ["kl"]        = NotOneIsPlural,
      ["km"]        = NoPlurals,
      ["kn"]        = NotOneIsPlural,
      ["ko"]        = NoPlurals,
      ["ku"]        = NotOneIsPlural,
      ["kw"]        = Cornish,
      ["ky"]        = NotOneIsPlural,
      ["lb"]        = NotOneIsPlural,
      ["ln"]        = GreaterThanOneIsPlural,
      ["lao"]       = NoPlurals,
      ["lt"]        = Lithuanian,
      ["lv"]        = Latvian,
      ["mai"]       = NotOneIsPlural,
      ["me"]        = GenericSlavic,
      ["mfe"]       = GreaterThanOneIsPlural,
      ["mg"]        = GreaterThanOneIsPlural,
      ["mi"]        = GreaterThanOneIsPlural,
      ["mk"]        = new LocalePluralForms(2, n => n == 1 || n % 10 == 1 ? 0 : 1),
      ["ml"]        = NotOneIsPlural,
      ["mn"]        = NotOneIsPlural,
      ["mni"]       = NotOneIsPlural,
      ["mnk"]       = ZeroOneAndGreater,
      ["mr"]        = NotOneIsPlural,
      ["ms"]        = NoPlurals,
      ["mt"]        = Maltese,
      ["my"]        = NoPlurals,
      ["nah"]       = NotOneIsPlural,
      ["nap"]       = NotOneIsPlural,
      ["nb"]        = NotOneIsPlural,
      ["ne"]        = NotOneIsPlural,
      ["nl"]        = NotOneIsPlural,
      ["nn"]        = NotOneIsPlural,
      ["no"]        = NotOneIsPlural,
      ["nso"]       = NotOneIsPlural,
      ["oc"]        = GreaterThanOneIsPlural,
      ["or"]        = NotOneIsPlural,
      ["pa"]        = NotOneIsPlural,
      ["pap"]       = NotOneIsPlural,
      ["pl"]        = Polish,
      ["pms"]       = NotOneIsPlural,
      ["ps"]        = NotOneIsPlural,
      ["pt"]        = NotOneIsPlural,
      ["ptb"]       = GreaterThanOneIsPlural,
      ["rm"]        = NotOneIsPlural,
      ["ro"]        = Romanian,
      ["ru"]        = GenericSlavic,
      ["rw"]        = NotOneIsPlural,
      ["sah"]       = NoPlurals,
      ["sat"]       = NotOneIsPlural,
      ["sco"]       = NotOneIsPlural,
      ["sd"]        = NotOneIsPlural,
      ["se"]        = NotOneIsPlural,
      ["si"]        = NotOneIsPlural,
      ["sk"]        = CzechOrSlovak,
      ["sl"]        = Slovenian,
      ["so"]        = NotOneIsPlural,
      ["son"]       = NotOneIsPlural,
      ["sq"]        = NotOneIsPlural,
      ["sr"]        = GenericSlavic,
      ["su"]        = NoPlurals,
      ["sv"]        = NotOneIsPlural,
      ["sw"]        = NotOneIsPlural,
      ["ta"]        = NotOneIsPlural,
      ["te"]        = NotOneIsPlural,
      ["tg"]        = GreaterThanOneIsPlural,
      ["th"]        = NoPlurals,
      ["ti"]        = GreaterThanOneIsPlural,
      ["tk"]        = NotOneIsPlural,
      ["tr"]        = GreaterThanOneIsPlural,
      ["tt"]        = NoPlurals,
      ["ug"]        = NoPlurals,
      ["uk"]        = GenericSlavic,
      ["ur"]        = NotOneIsPlural,
      ["uz"]        = GreaterThanOneIsPlural,
      ["vi"]        = NoPlurals,
      ["wa"]        = GreaterThanOneIsPlural,
      ["wo"]        = NoPlurals,
      ["yo"]        = NotOneIsPlural,
      ["zh"]        = GreaterThanOneIsPlural,
      //@formatter:on
    };

    /// <summary>
    /// The region is ignored, so an en-US culture looks up "en" and gets NotOneIsPlural. The
    /// dictionary is filled through indexer assignments, so a key listed twice keeps its last value
    /// and does not fail at type initialization.
    /// </summary>
    public static LocalePluralForms ForLocale(ILocale locale)
    {
      // The dictionary uses the default case-sensitive comparer, so it depends on culture language
      // names being lowercase like the keys.
      if (_map.TryGetValue(locale.Culture.TwoLetterISOLanguageName, out var forms))
        return forms;

      // Second lookup, for keys of three letters, when the two-letter name has no entry.
      if (_map.TryGetValue(locale.Culture.ThreeLetterISOLanguageName, out forms))
        return forms;

      // Unknown languages get the one/other rule, the same one Plural falls back to when form
      // counts disagree.
      return Default;
    }

    #endregion

    #region Construction

    /// <summary>
    /// numPlurals must equal the number of distinct indices getPlural can return, because Plural
    /// indexes its forms with GetPlural whenever the two counts match.
    /// </summary>
    internal LocalePluralForms(int numPlurals, Func<int, int> getPlural)
    {
      NumPlurals = numPlurals;
      _getPlural = getPlural;
    }

    #endregion

    #region Properties and Methods
    /// <summary>
    /// Returns the shared NotOneIsPlural instance rather than a new one.
    /// </summary>
    public static LocalePluralForms Default => NotOneIsPlural;

    public int NumPlurals { get; }

    /// <summary>
    /// The absolute value keeps the modulo tests non-negative, since C# % keeps the sign of the
    /// dividend. int.MinValue has no positive counterpart, so Math.Abs throws OverflowException for
    /// it.
    /// </summary>
    public int GetPlural(int value)
    {
      return _getPlural(System.Math.Abs(value));
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Diagnostic text only: it shows the form count but not the rule.
    /// </summary>
    public override string ToString()
    {
      return $"PluralFormsInfo(NumPlurals={NumPlurals})";
    }

    #endregion

    /// <summary>
    /// Set once in the constructor and called on every GetPlural.
    /// </summary>
    readonly Func<int, int> _getPlural;
  }
}
