using System;
using System.Runtime.Versioning;
using JetBrains.Annotations;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Appender that forwards every event to a log view sink.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class LogViewAppender
        : Appender
    {
        /// <summary>
        /// Creates a log view appender with a default sink.
        /// </summary>
        /// <param name="maxLogSize">
        ///     The maximum number of stored items in the log view, zero or negative value for infinite.
        /// </param>
        /// <param name="name">The name of the appender instance.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="maxLogSize"/> is negative.
        /// </exception>
        public LogViewAppender(int maxLogSize = 1000, string name = "<default>")
            : base(name)
        {
            // Zero is allowed and gives a shared sink with no buffer, but only if this call is the
            // one that creates the shared sink; otherwise the size is ignored.
            Argument.IsNotNegative(maxLogSize, nameof(maxLogSize));
            _sink = LogViewSink<LogEvent>.GetSharedInstance(maxLogSize);
        }

        /// <summary>
        /// Creates a log view appender with a specified sink.
        /// </summary>
        /// <param name="logViewSink">
        ///     The target sink where the appender posts informations.
        /// </param>
        /// <param name="name">The name of the appender instance.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="logViewSink"/> is <see langword="null"/>.
        /// </exception>
        public LogViewAppender([NotNull] LogViewSink<LogEvent> logViewSink, string name = "<default>")
            : base(name)
        {
            // Lets several appenders or views use a private sink instead of the shared one.
            Argument.IsNotNull(logViewSink, nameof(logViewSink));
            _sink = logViewSink;            
        }

        /// <summary>
        /// Not readonly because Dispose clears it; appending after disposal then fails on the null
        /// sink.
        /// </summary>
        private LogViewSink<LogEvent> _sink;

        /// <inheritdoc/>
        /// <exception cref="ObjectDisposedException">
        ///     The appender has been disposed.
        /// </exception>
        protected override void Append([NotNull] LogEvent logEvent) => _sink.Post(logEvent);

        /// <summary>
        /// The appender name.
        /// </summary>
        public override string ToString() => Name;

        protected override void Dispose(bool disposing)
        {
            // Only the reference is dropped; the sink itself and its receivers are left alive.
            if (disposing) _sink = null;
            base.Dispose(disposing);
        }
    }
}
