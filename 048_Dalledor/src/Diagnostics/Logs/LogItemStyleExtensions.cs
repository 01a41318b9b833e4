using System;
using System.Drawing;
using System.Runtime.Versioning;
using JetBrains.Annotations;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Extensions for deriving log item styles.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class LogItemStyleExtensions
    {
        /// <summary>
        /// Copies the source style and assigns the host for substrings.
        /// </summary>
        /// <param name="style">
        ///     The source style.
        /// </param>
        /// <param name="substringColorLookup">
        ///     The host for substrings. Note that the color returned in type of <see cref="Color"/> are copied by style on construction.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     The source style is <see langword="null"/>.
        /// </exception>
        /// <returns>
        ///     The new style if the specified host is not <see langword="null"/>, else the source style itself.
        /// </returns>
        [NotNull]
        public static LogView.LogItemStyle WithSubstringColorLookup(
            [NotNull] this LogView.LogItemStyle style,
            [CanBeNull] Func<string, Color> substringColorLookup)
        {
            // A null style throws even when the lookup is null, so the argument check is never
            // skipped.
            Argument.IsNotNull(style, nameof(style));
            // A null lookup returns the same instance rather than a copy, so callers must not rely
            // on getting a new object.
            return substringColorLookup == null ? style : new LogView.LogItemStyle(style, substringColorLookup);
        }
    }
}
