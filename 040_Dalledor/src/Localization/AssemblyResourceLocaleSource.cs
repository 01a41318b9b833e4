/*
 * Finds embedded XML locale resources in an assembly by name pattern and loads their strings into
 * a locale load context. FindAll scans resource names and turns each match with a known culture
 * into a source. Load later opens that resource and hands the stream to XmlLocaleFile with this
 * source's priority.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Dalledor.Localization
{
    /// <summary>
    /// <para>Provides locale strings from embedded resource, which resource name
    /// matches specific format:</para>
    /// <para><code>[&lt;assemblyName&gt;.]Locale(&lt;culture&gt;).xml</code></para>
    /// <para><example>Dalledor.Framework.Locale(en-US).xml</example></para>
    /// </summary>
    public class AssemblyResourceLocaleSource : ILocaleSource
    {
        /// <summary>
        /// Gets locale load priority for this source. By default 1 is returned.
        /// </summary>
        public int Priority => 1;

        /// <summary>
        /// Requires a dot before "Locale", then a culture of two or more word characters with up to
        /// two hyphenated parts, e.g. "App.Locale(en-US).xml" captures "en-US".
        /// </summary>
        private static readonly Regex _localeResourceName
            = new Regex(@"\.Locale\((?<culture>\w{2,}(-\w{2,}){0,2})\)\.xml$",
                RegexOptions.Compiled);

        /// <summary>
        /// Finds all Locale resources in given assembly and creates
        /// an enumeration of <see cref="AssemblyResourceLocaleSource"/> of each.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static IEnumerable<AssemblyResourceLocaleSource> FindAll([NotNull] Assembly assembly)
        {
            // As this is an iterator method, this check and the scan run only when enumeration
            // starts, not when FindAll is called.
            Verify.Argument.IsNotNull(assembly, nameof(assembly));

            string[] names = assembly.GetManifestResourceNames();
            foreach (string resourceName in names)
            {
                var match = _localeResourceName.Match(resourceName);
                if (!match.Success)
                    continue;
                CultureInfo culture;
                string cultureValue = match.Groups["culture"].Value;
                try
                {
                    culture = CultureInfo.GetCultureInfo(cultureValue);
                }
                catch (CultureNotFoundException)
                {
                    // Names whose culture is not recognized are skipped instead of failing the
                    // whole scan.
                    continue;
                }

                yield return new AssemblyResourceLocaleSource(culture, assembly, resourceName);
            }
        }


        public AssemblyResourceLocaleSource(
            [NotNull] CultureInfo cultureInfo,
            [NotNull] Assembly assembly,
            [NotNull] string resourceName)
        {
            Verify.Argument.IsNotNull(cultureInfo, nameof(cultureInfo));
            Verify.Argument.IsNotNull(assembly, nameof(assembly));
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            CultureInfo = cultureInfo;
            Assembly = assembly;
            ResourceName = resourceName;
        }


        [NotNull]
        public CultureInfo CultureInfo { get; }
        [NotNull]
        public Assembly Assembly { get; }
        [NotNull]
        public string ResourceName { get; }


        public void Load(ILocaleLoadContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // A missing resource stream loads nothing and raises no error; the using declaration
            // disposes the stream after parsing.
            using var stream = Assembly.GetManifestResourceStream(ResourceName);
            if (stream != null)
            {
                // With Locale's load context, priority 1 lets these strings replace priority-0
                // entries for the same id, while equal priorities keep whichever value was set
                // first.
                XmlLocaleFile.Load(stream, context, Priority);
            }
        }
    }
}
