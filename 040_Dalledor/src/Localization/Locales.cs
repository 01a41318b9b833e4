/*
 * Keeps one Locale per culture and attaches translation sources to it from assemblies, from
 * directories of Locale(culture).xml files, or from callers directly. Locales are created on first
 * request through GetLocale and are never removed, so Known grows as sources arrive. Each assembly
 * is scanned only once, but directory loading keeps no record, so each call adds a source for
 * every matching file it finds.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Dalledor.Localization
{
  public static class Locales
  {
    #region Static Members

    static readonly HashSet<Assembly> _processedAssemblies = new HashSet<Assembly>();

    static readonly ConcurrentDictionary<CultureInfo, Locale> _locales = new ConcurrentDictionary<CultureInfo, Locale>();

    public static AssemblyLocaleLoadResult LoadFromAssembly(Assembly assembly)
    {
      Verify.Argument.IsNotNull(assembly, nameof(assembly));

      lock (_processedAssemblies)
      {
        // HashSet.Add returns false for an assembly already recorded, and the lock keeps two
        // threads from scanning the same assembly at once.
        if (!_processedAssemblies.Add(assembly))
          return AssemblyLocaleLoadResult.AlreadyChecked;

        bool hasAnyLocales = false;
        foreach (var assemblyResources in AssemblyResourceLocaleSource.FindAll(assembly))
        {
          var locale = GetLocale(assemblyResources.CultureInfo);
          locale.AddSource(assemblyResources);
          hasAnyLocales = true;
        }

        // FilesUpdated means at least one resource source was attached.
        return hasAnyLocales ? AssemblyLocaleLoadResult.FilesUpdated : AssemblyLocaleLoadResult.NoFilesFound;
      }
    }

    public static void LoadFromDirectory(string path)
    {
      Verify.Argument.IsNeitherNullNorWhitespace(path, nameof(path));

      var resources = XmlFileLocaleSource.FindAll(path, SearchOption.AllDirectories);
      foreach (XmlFileLocaleSource resource in resources)
      {
        var locale = GetLocale(resource.CultureInfo);
        locale.AddSource(resource);
      }
    }

    public static void AddLocaleSource(CultureInfo culture, ILocaleSource localeSource)
    {
      Verify.Argument.IsNotNull(culture, nameof(culture));
      Verify.Argument.IsNotNull(localeSource, nameof(localeSource));

      GetLocale(culture).AddSource(localeSource);
    }

    static Locale GetLocale(CultureInfo culture)
    {
      // Under contention ConcurrentDictionary may run the factory more than once, but it stores a
      // single Locale per culture that every caller shares.
      return _locales.GetOrAdd(culture, c => new Locale(c));
    }

    #endregion

    #region Properties

    public static ILocale Default => GetLocale(CultureInfo.GetCultureInfo("ru-ru"));

    public static ILocale Fallback => GetLocale(CultureInfo.GetCultureInfo("en-US"));

    /// <summary>
    /// A live view over the dictionary, so enumerating it later also shows locales added since.
    /// </summary>
    public static IEnumerable<ILocale> Known => _locales.Values;

    #endregion
  }
}
