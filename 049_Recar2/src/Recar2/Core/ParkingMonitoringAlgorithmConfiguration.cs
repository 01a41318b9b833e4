/*
 * Defines the "ParkingMonitoringAlgorithm" configuration and its four frame-count parameters. The
 * configuration class only hands the base SerializableConfiguration its name, serializer and
 * defaults. The parameters constructor raises any count below 1 to 1, both for defaults and for
 * values read from storage. Load reads each count by property name, falling back to a
 * DefaultValues constant when the key is absent, then passes the results through that constructor.
 * Save writes the same four keys.
 */
namespace Recar2.Core
{
    using System;
    using Dalledor.AppServices;
    using Dalledor.Storage;
    using Dalledor.Verify;

    public sealed class ParkingMonitoringAlgorithmConfiguration : SerializableConfiguration<ParkingMonitoringAlgorithmParameters>
    {
        public ParkingMonitoringAlgorithmConfiguration() : base(
            new ConfigurationName("ParkingMonitoringAlgorithm"),
            ParkingMonitoringAlgorithmParameters.Serializer,
            ParkingMonitoringAlgorithmParameters.Defaults)
        {
        }
    }

    public sealed class ParkingMonitoringAlgorithmParameters
    {
        /// <summary>
        /// This is expression-bodied, so every access builds a new instance. Serializer below does
        /// the same.
        /// </summary>
        public static ParkingMonitoringAlgorithmParameters Defaults => new(
            DefaultValues.FramesForEntry,
            DefaultValues.FramesWithPlateForEntry,
            DefaultValues.FramesForExit,
            DefaultValues.FramesWithoutPlateForExit);

        public static IParametersSerializer<ParkingMonitoringAlgorithmParameters> Serializer => new ParametersSerializer();
        public int FramesForEntry { get; }
        public int FramesWithPlateForEntry { get; }
        public int FramesForExit { get; }
        public int FramesWithoutPlateForExit { get; }

        public ParkingMonitoringAlgorithmParameters(
            int framesForEntry,
            int framesWithPlateForEntry,
            int framesForExit,
            int framesWithoutPlateForExit)
        {
            // Clamping to at least 1 means a stored 0 or -3 becomes 1, and a later Save writes 1
            // back. Larger values pass through unchanged, with no upper bound.
            this.FramesForEntry = Math.Max(framesForEntry, 1);
            this.FramesWithPlateForEntry = Math.Max(framesWithPlateForEntry, 1);
            this.FramesForExit = Math.Max(framesForExit, 1);
            this.FramesWithoutPlateForExit = Math.Max(framesWithoutPlateForExit, 1);
        }

        /// <summary>
        /// These constants feed both Defaults and the Load fallbacks, so the two always agree.
        /// </summary>
        private static class DefaultValues
        {
            public const int FramesForEntry = 2;
            public const int FramesWithPlateForEntry = 1;
            public const int FramesForExit = 2;
            public const int FramesWithoutPlateForExit = 1;
        }

        private sealed class ParametersSerializer : IParametersSerializer<ParkingMonitoringAlgorithmParameters>
        {
            public ParkingMonitoringAlgorithmParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // The fallbacks are taken from the constants rather than from Defaults, so no
                // throwaway instance is built for each read.
                var framesForEntry = reader.TryReadParameter(nameof(FramesForEntry), DefaultValues.FramesForEntry);
                var framesWithPlateForEntry = reader.TryReadParameter(nameof(FramesWithPlateForEntry), DefaultValues.FramesWithPlateForEntry);
                var framesForExit = reader.TryReadParameter(nameof(FramesForExit), DefaultValues.FramesForExit);
                var framesWithoutPlateForExit = reader.TryReadParameter(nameof(FramesWithoutPlateForExit), DefaultValues.FramesWithoutPlateForExit);

                // Going through the constructor applies the minimum-of-1 rule to loaded data as
                // well.
                return new(framesForEntry, framesWithPlateForEntry, framesForExit, framesWithoutPlateForExit);
            }

            public void Save(
                ParkingMonitoringAlgorithmParameters parameters,
                IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(FramesForEntry), parameters.FramesForEntry);
                writer.WriteParameter(nameof(FramesWithPlateForEntry), parameters.FramesWithPlateForEntry);
                writer.WriteParameter(nameof(FramesForExit), parameters.FramesForExit);
                writer.WriteParameter(nameof(FramesWithoutPlateForExit), parameters.FramesWithoutPlateForExit);
            }
        }
    }
}
