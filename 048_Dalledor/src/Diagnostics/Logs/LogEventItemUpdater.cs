using System;
using System.Globalization;
using System.Runtime.Versioning;
using System.Windows.Forms;
using JetBrains.Annotations;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Implementation of <see cref="LogView.ILogItemUpdater{T}"/> for <see cref="LogEvent"/>.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal sealed class LogEventItemUpdater
        : LogView.ILogItemUpdater<LogEvent>
    {
        /// <summary>
        /// Instantiates the updater for the specified <paramref name="itemTextFormat"/>.
        /// </summary>
        /// <param name="itemTextFormat">
        ///     The displayed text or a format for displayed text assembly indeed, where {0} means a timestamp, {1} an event message,
        ///     {2} an exception and {3} a logger name.
        /// </param>
        /// <exception cref="ArgumentException">
        ///     <paramref name="itemTextFormat"/> is <see langword="null"/> or empty or white space.
        /// </exception>
        public LogEventItemUpdater([NotNull] string itemTextFormat)
        {
            // The format is checked here and again inside the formatter, so a bad format fails at
            // construction rather than at first paint.
            Argument.IsNeitherNullNorWhitespace(itemTextFormat, nameof(itemTextFormat));
            ItemTextFormat = itemTextFormat;
            // One formatter instance is built per updater and shared by every item it fills, so
            // items hold no copy of the format string.
            TextFormatter = new ItemTextFormatterImpl(itemTextFormat);
        }

        /// <summary>
        /// The text formatter assigned to new items those data are copied by the updater.
        /// </summary>
        [NotNull]
        private LogView.ILogItemTextFormatter TextFormatter { get; }

        /// <summary>
        /// The formatter for an item displayed text.
        /// </summary>
        [NotNull]
        public string ItemTextFormat { get; }

        /// <summary>
        /// Fatal and Error share the error icon, and Debug, Info and Trace share the info icon; any
        /// other level gets no tooltip icon.
        /// </summary>
        private static ToolTipIcon EventLevelToToolTipIcon(Level level)
        {
            if (level == Level.Fatal) return ToolTipIcon.Error;
            if (level == Level.Error) return ToolTipIcon.Error;
            if (level == Level.Warn) return ToolTipIcon.Warning;
            if (level == Level.Debug) return ToolTipIcon.Info;
            if (level == Level.Info) return ToolTipIcon.Info;
            if (level == Level.Trace) return ToolTipIcon.Info;
            return ToolTipIcon.None;
        }

        /// <inheritdoc/>
        public void CopyEventData([NotNull] LogEvent logEvent, [NotNull] LogView.LogItem item)
        {
            // ReSharper disable once PossibleNullReferenceException
            item.Tag = logEvent;
            // The formatter reads the event back from Tag, so Tag must be set before any text is
            // requested.
            item.TextFormatter = TextFormatter;
            item.Timestamp = logEvent.Timestamp;
            // The item keeps the level as an int; style lookups key on this same value, so both
            // sides must use ToInt.
            item.Level = logEvent.Level.ToInt();
            item.ToolTipIcon = EventLevelToToolTipIcon(logEvent.Level);
            item.Exception = logEvent.Exception;
        }


        /// <summary>
        /// Text is built on demand from the event in Tag rather than stored on the item.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private sealed class ItemTextFormatterImpl
            : LogView.ILogItemTextFormatter
        {
            public ItemTextFormatterImpl([NotNull] string itemTextFormat)
            {
                Argument.IsNeitherNullNorWhitespace(itemTextFormat, nameof(itemTextFormat));
                ItemTextFormat = itemTextFormat;
            }

            [NotNull]
            private string ItemTextFormat { get; }

            /// <summary>
            /// Invariant culture keeps timestamps and numbers identical on every machine. A format
            /// that references an index above 3 throws FormatException here, when the text is
            /// requested rather than when it is set.
            /// </summary>
            private LogView.LogItemString GetDisplayedText([NotNull] LogEvent logEvent) =>
                new(string.Format(CultureInfo.InvariantCulture, ItemTextFormat, logEvent.Timestamp, logEvent.Message, logEvent.Exception, logEvent.LoggerName));

            private static LogView.LogItemString GetMessageText([NotNull] LogEvent logEvent) =>
                new(logEvent.Message?.ToString());

            /// <summary>
            /// With an exception the title reads as the level, a colon and the exception type name,
            /// otherwise just the level.
            /// </summary>
            private static LogView.LogItemString GetToolTipTitleText([NotNull] LogEvent logEvent) =>
                new(logEvent.Exception != null ? logEvent.Level + ": " + logEvent.Exception.GetType().Name : logEvent.Level.ToString());

            /// <inheritdoc/>
            public LogView.LogItemString Format(LogView.LogItem item, LogView.LogItemText text) =>
                // ReSharper disable once PossibleNullReferenceException
                item.Tag is not LogEvent logEvent
                    ? default
                    : text switch
                {
                    LogView.LogItemText.DisplayedText => GetDisplayedText(logEvent),
                    LogView.LogItemText.MessageText => GetMessageText(logEvent),
                    LogView.LogItemText.ToolTipTitleText => GetToolTipTitleText(logEvent),
                    _ => default
                };
        }
    }
}
