/*
 * An immutable description of a stencil: its id, a localized name source, an optional group,
 * polarity, sample and a default weight.
 */
using Dalledor;
using Recar2.Algorithms;

namespace Recar2.Models
{
    public sealed class StencilDescription
    {
        internal StencilDescription(string id, Dalledor.Localization.IStringSource nameSource, string[] group, StencilPolarity polarity, string sample, double defaultWeight)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
            Verify.Argument.IsNotNull(nameSource, nameof(nameSource));
            // DefaultWeight is checked against the range 0 to 1, and the id must not be blank.
            Verify.Argument.IsInRange(0d, defaultWeight, 1d, nameof(defaultWeight));

            Id = id;
            NameSource = nameSource;
            Group = group;
            Polarity = polarity;
            Sample = sample;
            DefaultWeight = defaultWeight;
        }

        [NotNull]
        public string Id { get; }

        /// <summary>
        /// Read from NameSource on every access and not cached here.
        /// </summary>
        [CanBeNull]
        public string Name => NameSource.Value;

        [NotNull]
        public Dalledor.Localization.IStringSource NameSource { get; }

        [CanBeNull]
        public string[] Group { get; }

        public StencilPolarity Polarity { get; }

        [CanBeNull]
        public string Sample { get; }

        public double DefaultWeight { get; }

        public override string ToString()
        {
            // A null Name concatenates as empty, so an id X with no name gives "X, ".
            return Id + ", " + Name;
        }
    }
}
