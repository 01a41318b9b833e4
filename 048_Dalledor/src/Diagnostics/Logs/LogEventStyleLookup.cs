/*
 * Maps each logging Level, by its integer value, to a predefined light or dark item style; levels
 * without an entry get the default style. Light and Dark are shared instances built once.
 */
using System.Runtime.Versioning;
using JetBrains.Annotations;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Presents factory of predefined styles for <see cref="LogEvent"/>.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class LogEventStyleLookup
        : LogLevelStyleLookup
    {
        /// <summary>
        /// Without an argument the light palette is used; Dark passes false.
        /// </summary>
        public LogEventStyleLookup(bool light = true)
        {
            var styles = light ? Styles.GetLight(LogViewIconSet.Default) : Styles.GetDark(LogViewIconSet.Default);
            SetDefaultStyle(styles.Default);
            // Keys come from Level.ToInt(), as does the item.Level that LogEventItemUpdater sets,
            // so item lookups hit these entries.
            SetStyle(Level.Fatal.ToInt(), styles.Fatal);
            SetStyle(Level.Error.ToInt(), styles.Error);
            SetStyle(Level.Warn.ToInt(), styles.Warning);
            SetStyle(Level.Info.ToInt(), styles.Info);
            SetStyle(Level.Debug.ToInt(), styles.Debug);
            SetStyle(Level.Trace.ToInt(), styles.Trace);
        }
        
        /// <summary>
        /// Predefined light style lookup.
        /// </summary>
        [NotNull] public static LogEventStyleLookup Light { get; } = new LogEventStyleLookup();
        
        /// <summary>
        /// Predefined dark style lookup.
        /// </summary>
        [NotNull] public static LogEventStyleLookup Dark { get; } = new LogEventStyleLookup(false);
    }
}
