using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Represents supported range of movements by focus control.
    /// </summary>
    public class MoveOptions
    {
        /// <summary>
        /// Null in gives null out, letting callers pass the result of Element() directly for
        /// optional focus options.
        /// </summary>
        [return: NotNullIfNotNull("options")]
        internal static MoveOptions Parse(XElement options)
        {
            if (options == null)
            {
                return null;
            }

            // All three sub-elements are optional; each missing one is handed on as null to its
            // own parser.
            var absoluteElement = options.Element(Schema.Absolute);
            var relativeElement = options.Element(Schema.Relative);
            var continuousElement = options.Element(Schema.Continuous);

            // A device supporting only some movement kinds yields a MoveOptions with the remaining
            // properties left null rather than an error.
            return new MoveOptions(
                AbsoluteFocusOptions.Parse(absoluteElement),
                RelativeFocusOptions.Parse(relativeElement),
                ContinuousFocusOptions.Parse(continuousElement));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveOptions"/> class.
        /// </summary>
        /// <param name="absolute">Absolute focus control options.</param>
        /// <param name="relative">Relative focus control options.</param>
        /// <param name="continuous">Continuous focus control options.</param>
        public MoveOptions(AbsoluteFocusOptions absolute, RelativeFocusOptions relative, ContinuousFocusOptions continuous)
        {
            // Any of the three may be null; consumers must check before use.
            Absolute = absolute;
            Relative = relative;
            Continuous = continuous;
        }

        /// <summary>
        /// Absolute focus control options.
        /// </summary>
        public AbsoluteFocusOptions Absolute { get; }

        /// <summary>
        /// Relative focus control options.
        /// </summary>
        public RelativeFocusOptions Relative { get; }

        /// <summary>
        /// Continuous focus control options.
        /// </summary>
        public ContinuousFocusOptions Continuous { get; }

        private static class Schema
        {
            public static readonly XName Absolute = XName.Get("Absolute", "http://www.onvif.org/ver10/schema");
            public static readonly XName Relative = XName.Get("Relative", "http://www.onvif.org/ver10/schema");
            public static readonly XName Continuous = XName.Get("Continuous", "http://www.onvif.org/ver10/schema");
        }
    }
}
