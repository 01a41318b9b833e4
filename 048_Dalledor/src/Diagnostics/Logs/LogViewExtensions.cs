using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Windows.Forms;
using JetBrains.Annotations;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Provides a set of extension to attach the <see cref="LogView"/> to <see cref="Logging"/> system.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class LogViewExtensions
    {
        /// <summary>
        /// Day-first timestamp with hundredths of a second, followed by the message.
        /// </summary>
        private const string DEFAULT_ITEM_FORMAT = "[{0:dd.MM.yyyy HH:mm:ss.ff}] {1}";

        [SupportedOSPlatform("windows")]
        private sealed class FilterUIImpl : FilterUIBase
        {
            /// <summary>
            /// Kept as fields so UpdateUI can sync the check states with the filter.
            /// </summary>
            private readonly ToolStripButton _adv, _fatal, _error, _warn, _info, _debug, _trace;

            public FilterUIImpl([NotNull] ConfigurableFilter filter)
            {
                Argument.IsNotNull(filter, nameof(filter));
                Filter = filter;
                Items = new ToolStripItem[]
                {
                    _adv = CreateAdvancedFilterSetupButton(),
                    new ToolStripSeparator(),
                    _fatal = CreateFatalButton(),
                    _error = CreateErrorButton(),
                    _warn = CreateWarningButton(),
                    _info = CreateInfoButton(),
                    _debug = CreateDebugButton(),
                    _trace = CreateTraceButton()
                };
                Filter.Changed += OnFilterChanged;
                // Sync the buttons to the filter before the CheckedChanged handlers are attached,
                // so the initial sync does not write back to the filter.
                UpdateUI();
                _adv.Click += (_, _) => Filter.ShowSetupForm(_adv.Owner);
                // Button changes set the filter, the filter raises Changed, and UpdateUI sets the
                // same values again; this stops because setting an unchanged Checked value raises
                // no further event.
                _fatal.CheckedChanged += (s, _) => filter.Fatal = ((ToolStripButton)s).Checked;
                _error.CheckedChanged += (s, _) => filter.Error = ((ToolStripButton)s).Checked;
                _warn.CheckedChanged += (s, _) => filter.Warning = ((ToolStripButton)s).Checked;
                _info.CheckedChanged += (s, _) => filter.Info = ((ToolStripButton)s).Checked;
                _debug.CheckedChanged += (s, _) => filter.Debug = ((ToolStripButton)s).Checked;
                _trace.CheckedChanged += (s, _) => filter.Trace = ((ToolStripButton)s).Checked;
            }

            private ConfigurableFilter Filter { get; }
            
            public override IReadOnlyList<ToolStripItem> Items { get; }

            private void UpdateUI()
            {
                _fatal.Checked = Filter.Fatal;
                _error.Checked = Filter.Error;
                _warn.Checked = Filter.Warning;
                _info.Checked = Filter.Info;
                _debug.Checked = Filter.Debug;
                _trace.Checked = Filter.Trace;
            }

            private void OnFilterChanged([CanBeNull] object sender, EventArgs e) => UpdateUI();

            protected override void Dispose(bool disposing)
            {
                // Unsubscribe so a long-lived filter does not keep this disposed UI alive.
                if (disposing) Filter.Changed -= OnFilterChanged;
                base.Dispose(disposing);
            }
        }

        [SupportedOSPlatform("windows")]
        private sealed class FilterUIBuilderImpl : FilterUIBuilderBase<ConfigurableFilter>
        {
            protected override LogViewToolStrip.IFilterUI Create(ConfigurableFilter filter) => new FilterUIImpl(filter);
        }


        /// <summary>
        /// The DTO for the <see cref="LogView"/> and <see cref="Logging"/> system extension.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private sealed class FilterImpl
            : LogView.ILogEventFilter<LogEvent>
        {
            /// <summary>
            /// The type initializer registers the toolbar builder before the first FilterImpl is
            /// created, so any view attached here gets level buttons.
            /// </summary>
            static FilterImpl() => LogViewToolStrip.RegisterUIBuilder(typeof(ConfigurableFilter), new FilterUIBuilderImpl());
            
            public event EventHandler Updated;
            
            public FilterImpl()
            {
                // ReSharper disable once ConvertToLocalFunction
                // ReSharper disable once RedundantCast
                EventHandler raise = (object _, EventArgs e) => Updated?.Invoke(this, e);
                FilterObject = new ConfigurableFilter();
                FilterObject.Changed += raise;
            }

            [NotNull] public ConfigurableFilter FilterObject { get; }

            [NotNull]
            object LogView.ILogEventFilter.FilterObject => FilterObject;

            /// <summary>
            /// Only an explicit Deny hides an event; any other result shows it.
            /// </summary>
            public bool Filter([NotNull] LogEvent logEvent) => FilterObject.Filter(logEvent) is not FilterResult.Deny;
        }


        /// <summary>
        /// Attaches the <see cref="LogView"/> to the <see cref="Logging"/> system.
        /// </summary>
        /// <param name="sink">
        ///     The target sink for new receiver. <see langword="null"/> for the shared instance.
        /// </param>
        /// <param name="itemTextFormat">
        ///     The displayed item text of the format.
        ///     The first format item is a timestamp as <see cref="DateTime"/>, the second is an event message,
        ///     the third is an exception and the fourth is a logger name.
        /// </param>
        /// <param name="useDarkTheme">
        ///     <see langword="true"/> for a dark style of log items, <see langword="false"/> for the light style.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     The <see cref="LogView"/> is <see langword="null"/>.
        /// </exception>
        public static void AttachToDalledorLogs(
            [NotNull] this LogView logView,
            LogViewSink<LogEvent> sink = null,
            [NotNull] string itemTextFormat = DEFAULT_ITEM_FORMAT,
            bool useDarkTheme = false)
        {
            Argument.IsNotNull(logView, nameof(logView));
            Argument.IsNeitherNullNorWhitespace(itemTextFormat, nameof(itemTextFormat));
            // Each attach makes a new receiver with its own filter, so calling it twice on one
            // view adds two receivers.
            var dispatch = logView.CreateReceiver(new LogEventItemUpdater(itemTextFormat), new FilterImpl());
            // The shared sink is created here with the default buffer size if none exists yet.
            sink ??= LogViewSink<LogEvent>.GetSharedInstance();
            sink.AddReceiver(dispatch);
            // The lookups are shared singletons, so every view using a theme sees the same style
            // objects.
            logView.LogItemStyleLookup = useDarkTheme ? LogEventStyleLookup.Dark : LogEventStyleLookup.Light;
        }
        
    }
}
