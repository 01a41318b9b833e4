/*
 * Mirrors ReconnectionFeatureParameters as five editable settings. The constructor creates each
 * setting from shared static metadata. Fetch copies a parameters object into the settings, and
 * GetParameters builds a new parameters object from the current values. Metadata fixes each
 * setting's name, takes its default from ReconnectionFeatureParameters.Defaults and sets bounds on
 * the three timeouts.
 */
using System;
using Dalledor;
using Dalledor.Setup.Settings;
using Recar2.Core;

namespace Recar2
{
    internal sealed class VideoSourceSettings
    {
        public IRestrictedSetting<bool> CyclicReconnection { get; }

        public IIntervalSetting<TimeSpan> CyclicReconnectionTimeout { get; }

        public IRestrictedSetting<bool> Reconnection { get; }

        public IIntervalSetting<TimeSpan> UpdateMatrixTimeout { get; }

        public IIntervalSetting<TimeSpan> ReconnectionTimeout { get; }

        /// <summary>
        /// Each instance gets its own setting objects, while the metadata they are built from is
        /// shared by all instances.
        /// </summary>
        public VideoSourceSettings()
        {
            CyclicReconnection = new BooleanSetting(Metadata.CyclicReconnection);
            CyclicReconnectionTimeout = new TimeSpanSetting(Metadata.CyclicReconnectionTimeout);
            Reconnection = new BooleanSetting(Metadata.Reconnection);
            UpdateMatrixTimeout = new TimeSpanSetting(Metadata.UpdateMatrixTimeout);
            ReconnectionTimeout = new TimeSpanSetting(Metadata.ReconnectionTimeout);
        }

        /// <summary>
        /// Overwrites all five current values with those from parameters; a null argument throws on
        /// the first read.
        /// </summary>
        public void Fetch(ReconnectionFeatureParameters parameters)
        {
            CyclicReconnection.Value = parameters.CyclicReconnection;
            CyclicReconnectionTimeout.Value = parameters.CyclicReconnectionTimeout;
            Reconnection.Value = parameters.Reconnection;
            UpdateMatrixTimeout.Value = parameters.UpdateMatrixTimeout;
            ReconnectionTimeout.Value = parameters.ReconnectionTimeout;
        }

        /// <summary>
        /// Arguments are positional and must follow the parameter order of the
        /// ReconnectionFeatureParameters constructor. A swap between the two flags or among the
        /// three timeouts would still compile.
        /// </summary>
        public ReconnectionFeatureParameters GetParameters()
        {
            return new ReconnectionFeatureParameters(
                CyclicReconnection.Value,
                CyclicReconnectionTimeout.Value,
                Reconnection.Value,
                UpdateMatrixTimeout.Value,
                ReconnectionTimeout.Value
            );
        }

        /// <summary>
        /// Filled once by the static constructor, on first use of Metadata, which is when the first
        /// VideoSourceSettings is constructed.
        /// </summary>
        private static class Metadata
        {
            public static RestrictedSettingMetadata<bool> CyclicReconnection { get; }

            public static IntervalSettingMetadata<TimeSpan> CyclicReconnectionTimeout { get; }

            public static RestrictedSettingMetadata<bool> Reconnection { get; }

            public static IntervalSettingMetadata<TimeSpan> UpdateMatrixTimeout { get; }

            public static IntervalSettingMetadata<TimeSpan> ReconnectionTimeout { get; }

            static Metadata()
            {
                // Boolean settings declare only a name and a default, with no bounds.
                CyclicReconnection = new RestrictedSettingMetadata<bool>
                {
                    Name = "CyclicReconnection",
                    DefaultValue = ReconnectionFeatureParameters.Defaults.CyclicReconnection
                };

                // The cyclic reconnection timeout is bounded in minutes, from 1 to 999 minutes,
                // unlike the other two timeouts, which use seconds.
                CyclicReconnectionTimeout = new IntervalSettingMetadata<TimeSpan>
                {
                    Name = "CyclicReconnectionTimeout",
                    FormatString = string.Empty,
                    DefaultValue = ReconnectionFeatureParameters.Defaults.CyclicReconnectionTimeout,
                    MinimumValue = TimeSpan.FromMinutes(1),
                    MaximumValue = TimeSpan.FromMinutes(999)
                };

                Reconnection = new RestrictedSettingMetadata<bool>
                {
                    Name = "Reconnection",
                    DefaultValue = ReconnectionFeatureParameters.Defaults.Reconnection
                };

                // Bounded from 1 to 999 seconds, the same range as ReconnectionTimeout below.
                UpdateMatrixTimeout = new IntervalSettingMetadata<TimeSpan>
                {
                    Name = "UpdateMatrixTimeout",
                    FormatString = string.Empty,
                    DefaultValue = ReconnectionFeatureParameters.Defaults.UpdateMatrixTimeout,
                    MinimumValue = TimeSpan.FromSeconds(1),
                    MaximumValue = TimeSpan.FromSeconds(999)
                };

                ReconnectionTimeout = new IntervalSettingMetadata<TimeSpan>
                {
                    Name = "ReconnectionTimeout",
                    FormatString = string.Empty,
                    DefaultValue = ReconnectionFeatureParameters.Defaults.ReconnectionTimeout,
                    MinimumValue = TimeSpan.FromSeconds(1),
                    MaximumValue = TimeSpan.FromSeconds(999)
                };
            }
        }
    }
}
