/*
 * Builds name and version strings from assembly info. The name is "Product: Title". The short
 * version is Major.Minor, plus Build when it is nonzero and a configuration suffix. The full
 * version prefers the informational version and collapses stray dashes. The full name joins the
 * name, the full version and an optional commit time.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Verify;
using System;
using System.Globalization;
using System.Text;

namespace Recar2.Core
{
    public static class AssemblyInfoExtensions
    {
        /// <summary>
        /// Формирует имя используемое в качестве названия для сервисов, контролов, etc
        /// </summary>
        public static string GetApplicationName(this AssemblyInfo info)
        {
            Argument.IsNotNull(info, nameof(info));
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", info.Product, info.Title);
        }

        public static string GetApplicationFullName(this AssemblyInfo info)
        {
            var sb = new StringBuilder();
            // For example, product P, title T and full version 1.2-Debug give "P: T-1.2-Debug".
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}-{1}", info.GetApplicationName(), info.GetApplicationFullVersion());
            if (info.CommitDate != null)
            {
                // The commit time is written as day.month.year with a 24-hour clock, using
                // invariant culture.
                sb.AppendFormat(CultureInfo.InvariantCulture, "-{0:dd.MM.yyyy HH:mm:ss}", info.CommitDate.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Формирует версию, описывающую приложение в случае, если от версионирования требуется меньше точности, чем результат <see cref="AssemblyInfo.Version"/>
        /// </summary>
        public static string GetApplicationVersion(this AssemblyInfo info)
        {
            Argument.IsNotNull(info, nameof(info));            

            var version = info.Version;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}.{1}", version.Major, version.Minor);
            if (version.Build != 0)
            {
                sb.AppendFormat(".{0}", version.Build);
            }

            // A configuration that is exactly two single quotes counts as empty and adds no
            // suffix.
            if (!string.IsNullOrWhiteSpace(info.Configuration) && !info.Configuration.Equals("''", StringComparison.Ordinal))
            {
                sb.AppendFormat("-{0}", info.Configuration);
            }

            return sb.ToString();
        }

        public static string GetApplicationFullVersion(this AssemblyInfo info)
        {
            // The replacements tidy joined parts, for example "1.2--Debug" becomes "1.2-Debug" and
            // "1.2-''-x" becomes "1.2-x".
            return (info.InformationalVersion ?? info.GetApplicationVersion())
            .Replace("--", "-")
            .Replace("-''-", "-");
        }

    }
}
