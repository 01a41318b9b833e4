/*
 * Finds locale XML files in a directory tree and loads one of them into a locale load context.
 * FindAll keeps only files named like Locale(culture).xml whose culture the runtime recognizes and
 * makes one source per file. Load later opens that file, parses it and hands the document to
 * XmlLocaleFile with the fixed Priority.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Dalledor.Localization
{
  public class XmlFileLocaleSource : ILocaleSource
  {
    #region Fields
    /// <summary>
    /// Matches whole file names, ignoring case, such as Locale(ru-RU).xml, whose culture group is
    /// "ru-RU"; a first part of two or more word characters may be followed by up to two hyphenated
    /// parts.
    /// </summary>
    static readonly Regex _fileNamePattern = new Regex(@"^Locale\((?<culture>\w{2,}(-\w{2,}){0,2})\)\.xml$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly ILog Log = LogManager.GetLog(typeof(XmlFileLocaleSource));
    #endregion

    #region Properties
    /// <summary>
    /// Passed unchanged with every string this source sets.
    /// </summary>
    public int Priority => 2;
    #endregion

    #region Methods

    public static IEnumerable<XmlFileLocaleSource> FindAll(string path, SearchOption searchOption = SearchOption.AllDirectories)
    {
      Verify.Argument.IsNeitherNullNorWhitespace(path, nameof(path));

      // The method is an iterator, so nothing is checked or enumerated until the caller iterates,
      // and a missing directory yields no sources.
      if (Directory.Exists(path))
      {
        foreach (var filePath in Directory.EnumerateFiles(path, "*.xml", searchOption))
        {
          var fileName = Path.GetFileName(filePath);

          var fileNameMatch = _fileNamePattern.Match(fileName);
          if (!fileNameMatch.Success)
            continue;

          var culture = (CultureInfo?)null;
          var cultureName = fileNameMatch.Groups["culture"].Value;
          try
          {
            culture = CultureInfo.GetCultureInfo(cultureName);
          }
          catch (CultureNotFoundException)
          {
            // Names that fit the pattern but are not cultures known to the runtime are skipped.
            continue;
          }

          yield return new XmlFileLocaleSource(culture, filePath);
        }
      }
    }
    #endregion

    #region Construction

    public XmlFileLocaleSource(CultureInfo cultureInfo, string fileName)
    {
      Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

      CultureInfo = cultureInfo;
      FileName = fileName;
    }

    #endregion

    #region Properties and Methods

    public CultureInfo CultureInfo { get; }

    public string FileName { get; }

    public void Load(ILocaleLoadContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      XDocument? document = null;

      // A file that vanishes between discovery and loading is ignored without a log entry. Parse
      // failures are logged inside, and other I/O errors reach the caller.
      try
      {
        using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          try
          {
            document = XDocument.Load(stream);
          }
          catch (Exception ex) when (!ex.IsCritical())
          {
            Log.Error($"Failed to load locale from file '{FileName}'", ex);
          }
        }
      }
      catch (DirectoryNotFoundException)
      {
      }
      catch (FileNotFoundException)
      {
      }

      if (document != null)
        XmlLocaleFile.Load(document, context, Priority);
    }

    #endregion
  }
}
