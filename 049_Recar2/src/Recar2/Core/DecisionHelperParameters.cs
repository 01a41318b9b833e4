/*
 * Holds three read-only settings and a serializer that converts them to and from storage, one
 * entry per setting keyed by the property name. Load passes each value from Defaults as the
 * fallback to TryReadParameter. Save writes the same three keys in the same order.
 */
namespace Recar2.Core
{
    using Dalledor;
    using Dalledor.AppServices;
    using Dalledor.Storage;
    using Dalledor.Verify;

    public sealed class DecisionHelperParameters
    {
        public bool IgnoreMovementDirection { get; }
        public int DecisionHistoryLength { get; }
        public bool KnownPlateListEnabled { get; }

        public DecisionHelperParameters(
            bool ignoreMovementDirection,
            int decisionHistoryLength,
            bool knownPlateListEnabled)
        {
            IgnoreMovementDirection = ignoreMovementDirection;
            DecisionHistoryLength = decisionHistoryLength;
            KnownPlateListEnabled = knownPlateListEnabled;
        }

        /// <summary>
        /// Defaults are: movement direction ignored, history length 1000, known-plate list off.
        /// Load uses these values as its fallbacks, so changing them also changes what an older
        /// stored configuration without those keys loads as.
        /// </summary>
        [NotNull]
        public static DecisionHelperParameters Defaults { get; } = new DecisionHelperParameters(
            ignoreMovementDirection: true,
            decisionHistoryLength: 1000,
            knownPlateListEnabled: false);

        /// <summary>
        /// A single instance is created once and shared; SerializerImpl keeps no state between
        /// calls.
        /// </summary>
        public static IParametersSerializer<DecisionHelperParameters> Serializer { get; } = new SerializerImpl();

        private sealed class SerializerImpl : IParametersSerializer<DecisionHelperParameters>
        {
            public DecisionHelperParameters Load(
                [NotNull] IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // Keys come from nameof on the properties, so renaming a property changes its
                // stored key, and values saved under the old name would fall back to Defaults. The
                // three arguments are positional and must stay in constructor order.
                return new DecisionHelperParameters(
                    reader.TryReadParameter(nameof(IgnoreMovementDirection), Defaults.IgnoreMovementDirection),
                    reader.TryReadParameter(nameof(DecisionHistoryLength), Defaults.DecisionHistoryLength),
                    reader.TryReadParameter(nameof(KnownPlateListEnabled), Defaults.KnownPlateListEnabled));
            }

            public void Save(
                [NotNull] DecisionHelperParameters parameters,
                [NotNull] IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                // These keys must match the ones Load reads.
                writer.WriteParameter(nameof(IgnoreMovementDirection), parameters.IgnoreMovementDirection);
                writer.WriteParameter(nameof(DecisionHistoryLength), parameters.DecisionHistoryLength);
                writer.WriteParameter(nameof(KnownPlateListEnabled), parameters.KnownPlateListEnabled);
            }
        }
    }
}
