using JetBrains.Annotations;
using Dalledor.Controls;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Represents a set of icons for styles.
    /// </summary>
    /// <remarks>
    ///     This is just a set of icons for the most popular color themes.
    /// </remarks>
    public class LogViewIconSet
    {
        /// <summary>
        /// Embedded resource names are this prefix, the icon name, a dash, the size and ".png".
        /// </summary>
        private const string Prefix = "Dalledor.Logs.Appenders.LogViewAppender.Icons.";

        /// <summary>
        /// Each listed size must exist as an embedded resource under the name pattern built from
        /// the prefix.
        /// </summary>
        [NotNull]
        private static IIconResource MakeIconResource([NotNull] string name, params int[] sizes) => IconResource.FromEmbeddedResources(
            source: typeof(LogViewIconSet).Assembly,
            icons: Prefix + name + "-{0}.png",
            iconSizes: sizes);

        /// <summary>
        /// Trace ships only in 16 and 24 pixel sizes; the others also have 32.
        /// </summary>
        [NotNull]
        private static LogViewIconSet CreateDefault() => new(
            copy: MakeIconResource("copy", sizes: new[] { 16, 24, 32 }),
            trace: MakeIconResource("trace", sizes: new[] { 16, 24 }),
            debug: MakeIconResource("debug", sizes: new[] { 16, 24, 32 }),
            info: MakeIconResource("info", sizes: new[] { 16, 24, 32 }),
            warning: MakeIconResource("warn", sizes: new[] { 16, 24, 32 }),
            error: MakeIconResource("error", sizes: new[] { 16, 24, 32 }),
            fatal: MakeIconResource("fatal", sizes: new[] { 16, 24, 32 }),
            exception: MakeIconResource("view-exception", sizes: new[] { 16, 24, 32 }));

        /// <summary>
        /// Instantiates the set of icon.
        /// </summary>
        /// <param name="copy">The icon for copy button.</param>
        /// <param name="trace">The icon for the trace level style.</param>
        /// <param name="debug">The icon for the debug level style.</param>
        /// <param name="info">The icon for the information level style.</param>
        /// <param name="warning">The icon for the warning level style.</param>
        /// <param name="error">The icon for the error level style.</param>
        /// <param name="fatal">The icon for the fatal level style.</param>
        /// <param name="exception">The icon for the button which opens a string version of an exception.</param>
        /// <remarks>
        ///     The icons can select different sizes for the style, but all they have to be square.
        ///     All the parameters are <see langword="null"/> by default.
        /// </remarks>
        public LogViewIconSet(
            IIconResource copy = null,
            IIconResource trace = null,
            IIconResource debug = null,
            IIconResource info = null,
            IIconResource warning = null,
            IIconResource error = null,
            IIconResource fatal = null,
            IIconResource exception = null)
        {
            // Any icon may stay null; styles built from the set then show no icon for that level.
            Copy = copy;
            Trace = trace;
            Debug = debug;
            Info = info;
            Warning = warning;
            Error = error;
            Fatal = fatal;
            Exception = exception;
        }
        
        /// <summary>
        /// The icon for copy button.
        /// </summary>
        [CanBeNull] public IIconResource Copy { get; }

        /// <summary>
        /// The icon for the trace level style.
        /// </summary>
        [CanBeNull] public IIconResource Trace { get; }

        /// <summary>
        /// The icon for the debug level style.
        /// </summary>
        [CanBeNull] public IIconResource Debug { get; }

        /// <summary>
        /// The icon for the information level style.
        /// </summary>
        [CanBeNull] public IIconResource Info { get; }

        /// <summary>
        /// The icon for the warning level style.
        /// </summary>
        [CanBeNull] public IIconResource Warning { get; }

        /// <summary>
        /// The icon for the error level style.
        /// </summary>
        [CanBeNull] public IIconResource Error { get; }

        /// <summary>
        /// The icon for the fatal level style.
        /// </summary>
        [CanBeNull] public IIconResource Fatal { get; }
        
        /// <summary>
        /// The icon for the button that opens a string version of an exception.
        /// </summary>
        [CanBeNull] public IIconResource Exception { get; }


        /// <summary>
        /// The default set of icons of the framework.
        /// </summary>
        [NotNull]
        public static LogViewIconSet Default { get; } = CreateDefault();
    }
}
