using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Recar2.Algorithms.Settings;
using System.Collections.Generic;

namespace Recar2.Core
{
    /// <summary>
    /// Exposes the four entry/exit frame-count settings and maps them to and from an immutable
    /// ParkingMonitoringAlgorithmParameters snapshot.
    /// </summary>
    public sealed class ParkingMonitoringAlgorithmSettings :
        AlgorithmSettingsBase<ParkingMonitoringAlgorithmParameters>, IAlgorithmSettings
    {
        // Config parameters setting metadata
        private sealed class Metadata
        {
            // Ctor
            public Metadata(ParkingMonitoringAlgorithmParameters defaults)
            {
                // Every setting below takes its initial value from these defaults, so a null here
                // would fail on the first property read.
                Argument.IsNotNull(defaults, nameof(defaults));

                // Количество кадров для обнаружения въезда
                FramesForEntry = new IntegerSetting(
                    "FramesForEntry",
                    "Количество кадров на обнаружения въезда.",
                    formatString: "{0}",
                    min: 1, max: 100, defaults.FramesForEntry, safeMode: true)
                {
                    Description = "Количество кадров на обнаружения въезда.",
                };

                // Количество кадров с номером для обнаружения въезда
                FramesWithPlateForEntry = new IntegerSetting(
                    "FramesWithPlateForEntry",
                    "Количество кадров с номером для обнаружения въезда.",
                    formatString: "{0}",
                    min: 1, max: 100, defaults.FramesWithPlateForEntry, safeMode: true)
                {
                    Description = "Количество кадров с номером для обнаружения въезда.",
                };

                // Количество кадров для обнаружения выезда
                FramesForExit = new IntegerSetting(
                    "FramesForExit",
                    "Количество кадров на обнаружения выезда.",
                    formatString: "{0}",
                    min: 1, max: 100, defaults.FramesForExit, safeMode: true)
                {
                    Description = "Количество кадров на обнаружения выезда.",
                };

                // Количество кадров без номера для обнаружения выезда
                FramesWithoutPlateForExit = new IntegerSetting(
                    "FramesWithoutPlateForExit",
                    "Количество кадров без номера для обнаружения выезда.",
                    formatString: "{0}",
                    min: 1, max: 100, defaults.FramesWithoutPlateForExit, safeMode: true)
                {
                    Description = "Количество кадров без номера для обнаружения выезда.",
                };
            }

            // Количество кадров для обнаружения въезда
            public IntegerSetting FramesForEntry { get; }

            // Количество кадров с номером для обнаружения въезда
            public IntegerSetting FramesWithPlateForEntry { get; }

            // Количество кадров для обнаружения выезда
            public IntegerSetting FramesForExit { get; }

            // Количество кадров без номера для обнаружения выезда
            public IntegerSetting FramesWithoutPlateForExit { get; }
        }

        // Ctor
        public ParkingMonitoringAlgorithmSettings()
        {
            // Defaults always come from ParkingMonitoringAlgorithmParameters.Defaults, unlike the
            // other settings classes, which take defaults from their callers.
            var meta = new Metadata(ParkingMonitoringAlgorithmParameters.Defaults);

            // Each assignment both stores the setting in its property and returns it into the
            // array, so Settings and the properties share the same instances; a value changed
            // through either is seen by both.
            Settings = new[]
            {
                FramesForEntry = meta.FramesForEntry,
                FramesWithPlateForEntry = meta.FramesWithPlateForEntry,
                FramesForExit = meta.FramesForExit,
                FramesWithoutPlateForExit = meta.FramesWithoutPlateForExit,
            };
        }

        // Количество кадров для обнаружения въезда
        public IntegerSetting FramesForEntry { get; }

        // Количество кадров с номером для обнаружения въезда
        public IntegerSetting FramesWithPlateForEntry { get; }

        // Количество кадров для обнаружения выезда
        public IntegerSetting FramesForExit { get; }

        // Количество кадров без номера для обнаружения выезда
        public IntegerSetting FramesWithoutPlateForExit { get; }

        // Alghorithm Settings
        public IReadOnlyList<ISetting> Settings { get; }

        // Fetches from given ParkingMonitoringAlgorithmParameters
        public override void Fetch(ParkingMonitoringAlgorithmParameters parameters)
        {
            // There is no null check on parameters here, so a null argument throws on this first
            // read rather than through Argument.IsNotNull as in the other settings classes.
            FramesForEntry.Value = parameters.FramesForEntry;
            FramesWithPlateForEntry.Value = parameters.FramesWithPlateForEntry;
            FramesForExit.Value = parameters.FramesForExit;
            // Fetch assigns one value per property, and GetSnapshot passes the same four values
            // positionally in the same order; adding a setting means updating the Metadata, the
            // Settings array, Fetch and GetSnapshot together.
            FramesWithoutPlateForExit.Value = parameters.FramesWithoutPlateForExit;
        }

        // Returns snapshot of current ParkingMonitoringAlgorithmParameters
        public override ParkingMonitoringAlgorithmParameters GetSnapshot() => new(
            FramesForEntry.Value,
            FramesWithPlateForEntry.Value,
            FramesForExit.Value,
            FramesWithoutPlateForExit.Value
        );
    }
}
