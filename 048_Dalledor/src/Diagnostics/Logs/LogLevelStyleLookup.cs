using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Versioning;
using JetBrains.Annotations;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Represents the base implementation of styles for specific severity level.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public abstract class LogLevelStyleLookup
        : LogView.ILogItemStyleLookup
    {
        // ReSharper disable once InconsistentNaming
        private LogView.LogItemStyle _defaultStyle;
        /// <summary>
        /// Keyed by the int form of the level, one style per level; setting a level twice keeps the
        /// last style.
        /// </summary>
        [NotNull] private readonly Dictionary<int, LogView.LogItemStyle> _styleTable = new();

        /// <summary>
        /// Instantiates the style lookup.
        /// </summary>
        protected LogLevelStyleLookup()
        {
        }

        /// <summary>
        /// Sets the default style.
        /// </summary>
        /// <param name="style">
        ///     The default style.
        /// </param>
        protected void SetDefaultStyle([CanBeNull] LogView.LogItemStyle style) => _defaultStyle = style;

        /// <summary>
        /// Sets the style for the specified severity.
        /// </summary>
        /// <param name="level">
        ///     A severity level as <see langword="int"/>.
        /// </param>
        /// <param name="style">
        ///     A log item style.
        /// </param>
        protected void SetStyle(int level, [CanBeNull] LogView.LogItemStyle style)
        {
            // Passing null removes the entry, so that level falls back to the default style rather
            // than to a null style.
            if (style != null) _styleTable[level] = style;
            else _styleTable.Remove(level);
        }

        /// <inheritdoc/>
        public LogView.LogItemStyle GetStyle(LogView.LogItem item) => item is null || !_styleTable.TryGetValue(item.Level, out var itemStyle)
            ? _defaultStyle
            : itemStyle;

        /// <summary>
        /// Presents colors for specific severity level and the default style as well.
        /// </summary>
        protected class Styles
        {
            /// <summary>
            /// Default and the level styles share one icon set; passing a null set gives styles
            /// with no icons.
            /// </summary>
            public static Styles GetLight(LogViewIconSet iconSet) => new(
                new LogView.LogItemStyle(Color.White, Color.Black),
                new LogView.LogItemStyle(Color.DarkRed, Color.White, iconSet?.Fatal),
                new LogView.LogItemStyle(Color.White, Color.Red, iconSet?.Error),
                new LogView.LogItemStyle(Color.LightYellow, Color.Black, iconSet?.Warning),
                new LogView.LogItemStyle(Color.White, Color.Black, iconSet?.Info),
                new LogView.LogItemStyle(Color.FromArgb(210, 230, 255), Color.Black, iconSet?.Debug),
                new LogView.LogItemStyle(Color.White, Color.Black, iconSet?.Trace));

            /// <summary>
            /// Dark counterparts of the light styles; Fatal keeps the same dark red background in
            /// both themes.
            /// </summary>
            public static Styles GetDark(LogViewIconSet iconSet) => new(
                new LogView.LogItemStyle(Color.Black, Color.White),
                new LogView.LogItemStyle(Color.DarkRed, Color.White, iconSet?.Fatal),
                new LogView.LogItemStyle(Color.Black, Color.FromArgb(255, 80, 80), iconSet?.Error),
                new LogView.LogItemStyle(Color.FromArgb(66, 56, 31), Color.FromArgb(255, 255, 161), iconSet?.Warning),
                new LogView.LogItemStyle(Color.Black, Color.White, iconSet?.Info),
                new LogView.LogItemStyle(Color.FromArgb(45, 45, 75), Color.White, iconSet?.Debug),
                new LogView.LogItemStyle(Color.Black, Color.White, iconSet?.Trace));
            
            /// <summary>
            /// Arguments are in severity order after the default; they are positional and all of
            /// the same type, so swapping two compiles silently.
            /// </summary>
            public Styles(
                LogView.LogItemStyle @default,
                LogView.LogItemStyle fatal,
                LogView.LogItemStyle error,
                LogView.LogItemStyle warning,
                LogView.LogItemStyle info,
                LogView.LogItemStyle debug,
                LogView.LogItemStyle trace)
            {
                Default = @default;
                Fatal = fatal;
                Error = error;
                Warning = warning;
                Info = info;
                Debug = debug;
                Trace = trace;
            }

            /// <summary>
            /// The style for items which don't match with any levels.
            /// </summary>
            public LogView.LogItemStyle Default { get; }

            /// <summary>
            /// The style for items related to <see cref="Level.Fatal"/> event.
            /// </summary>
            public LogView.LogItemStyle Fatal { get; }

            /// <summary>
            /// The style for items related to <see cref="Level.Error"/> event.
            /// </summary>
            public LogView.LogItemStyle Error { get; }

            /// <summary>
            /// The style for items related to <see cref="Level.Warn"/> event.
            /// </summary>
            public LogView.LogItemStyle Warning { get; }
            
            /// <summary>
            /// The style for items related to <see cref="Level.Info"/> event.
            /// </summary>
            public LogView.LogItemStyle Info { get; }

            /// <summary>
            /// The style for items related to <see cref="Level.Debug"/> event.
            /// </summary>
            public LogView.LogItemStyle Debug { get; }

            /// <summary>
            /// The style for items related to <see cref="Level.Trace"/> event.
            /// </summary>
            public LogView.LogItemStyle Trace { get; }
        }
    }
}
