/*
 * Describes how images are taken through a list of camera presets, together with auto-adjustment
 * and brightness-limit settings. The serializer stores each preset as a child of a "Presets" node
 * through PresetParameters.Save and Load. The other settings go under "PresetConfiguration", each
 * as an element named after the setting with its value in a "Value" attribute. Load starts from
 * Defaults, overrides whatever those two nodes contain, and enforces the preset-count bounds only
 * when auto-adjustment is off. When no usable list remains, Load falls back to a single default
 * preset.
 */
namespace Recar2.Core
{
    using System;
    using System.Collections.Generic;
    using Dalledor;
    using Dalledor.AppServices;
    using Dalledor.Storage;
    using Dalledor.Verify;

    /// <summary>
    /// The class is not sealed, and its serializer is protected, so derived types can reach it.
    /// </summary>
    public class PresetImageSourceParameters
    {
        /// <summary>
        /// These bounds are checked only in Load. The constructor accepts a list of any size,
        /// including null.
        /// </summary>
        public const int MinPresetCount = 1;
        public const int MaxPresetCount = 20;
        public IReadOnlyList<PresetParameters> PresetParametersList { get; }
        public bool IsAutoAdjustment { get; }
        public TimeSpan AutoAdjustmentInterval { get; }
        public byte NumberOfActivePresets { get; }
        public ushort NumberOfCheckFrames { get; }
        public byte LowerLimitBrightness { get; }
        public byte UpperLimitBrightness { get; }

        public PresetImageSourceParameters(
            IReadOnlyList<PresetParameters> presets,
            bool isAutoAdjustment,
            TimeSpan autoAdjustmentInterval,
            byte numberOfActivePresets,
            ushort numberOfCheckFrames,
            byte lowerLimitBrightness,
            byte upperLimitBrightness)
        {
            // The list reference is stored as given, with no copy and no validation.
            this.PresetParametersList = presets;
            this.IsAutoAdjustment = isAutoAdjustment;
            this.AutoAdjustmentInterval = autoAdjustmentInterval;
            this.NumberOfActivePresets = numberOfActivePresets;
            this.NumberOfCheckFrames = numberOfCheckFrames;
            this.LowerLimitBrightness = lowerLimitBrightness;
            this.UpperLimitBrightness = upperLimitBrightness;
        }

        [NotNull]
        public static IParametersSerializer<PresetImageSourceParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults are: one default preset, auto-adjustment off, a 1-minute interval, 1 active
        /// preset, 1 check frame, and brightness limits spanning the full byte range 0 to 255.
        /// </summary>
        [NotNull]
        public static PresetImageSourceParameters Defaults { get; } = new(
            new List<PresetParameters>
            {
                PresetParameters.Defaults,
            }.AsReadOnly(),
            false,
            TimeSpan.FromMinutes(1),
            1,
            1,
            0,
            255);

        public static readonly string MaxPresetCountErrorMessage = $"Collection must contain at least {MinPresetCount} elements.";
        public static readonly string MinPresetCountErrorMessage = $"Collection must contain maximum {MaxPresetCount} elements.";

        protected class SerializerImpl : IParametersSerializer<PresetImageSourceParameters>
        {
            /// <summary>
            /// Every PresetConfiguration element keeps its value in this attribute, and
            /// PresetParameters uses the same name for its fields.
            /// </summary>
            private const string ValueAttributeName = "Value";

            public PresetImageSourceParameters Load(
                [NotNull] IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // The list stays null unless at least one stored preset is found. Null later means
                // "use the single default preset".
                List<PresetParameters> presets = null;
                bool isAutoAdjustment = Defaults.IsAutoAdjustment;
                TimeSpan autoAdjustmentInterval = Defaults.AutoAdjustmentInterval;
                byte numberOfActivePresets = Defaults.NumberOfActivePresets;
                ushort numberOfCheckFrames = Defaults.NumberOfCheckFrames;
                byte lowerLimitBrightness = Defaults.LowerLimitBrightness;
                byte upperLimitBrightness = Defaults.UpperLimitBrightness;

                // Each node is optional. If it is missing, the starting values from Defaults are
                // kept.
                var presetsStorage = reader.TryGetChildStorage("Presets");
                if (presetsStorage != null)
                {
                    foreach (var presetStorage in presetsStorage.GetChildStorages())
                    {
                        // The list is created inside the loop, so an empty "Presets" node leaves
                        // it null, exactly as if the node were absent.
                        presets ??= new List<PresetParameters>();
                        presets.Add(PresetParameters.Load(presetStorage));
                    }
                }

                var presetConfigurationStorage = reader.TryGetChildStorage("PresetConfiguration");
                if (presetConfigurationStorage != null)
                {
                    isAutoAdjustment = presetConfigurationStorage.TryReadParameter("IsAutoAdjustment", ValueAttributeName, isAutoAdjustment);
                    autoAdjustmentInterval = presetConfigurationStorage.TryReadParameter("AutoAdjustmentInterval", ValueAttributeName, autoAdjustmentInterval);
                    numberOfActivePresets = presetConfigurationStorage.TryReadParameter("NumberOfActivePresets", ValueAttributeName, numberOfActivePresets);
                    numberOfCheckFrames = presetConfigurationStorage.TryReadParameter("NumberOfCheckFrames", ValueAttributeName, numberOfCheckFrames);
                    lowerLimitBrightness = presetConfigurationStorage.TryReadParameter("LowerLimit", ValueAttributeName, lowerLimitBrightness);
                    upperLimitBrightness = presetConfigurationStorage.TryReadParameter("UpperLimit", ValueAttributeName, upperLimitBrightness);
                }

                // With auto-adjustment on, any count is kept, for example 25 presets. With it off,
                // a count outside 1 to 20 discards the whole list, so 21 stored presets load as
                // the single default preset. A non-null list always has at least one entry, so in
                // practice only the upper bound can trigger here.
                if (!isAutoAdjustment && presets != null)
                {
                    if (presets.Count < MinPresetCount || presets.Count > MaxPresetCount)
                    {
                        presets = null;
                    }
                }

                // The fallback is a new list on each load, not the list held by Defaults.
                var parameters = presets ?? new List<PresetParameters>
                {
                    PresetParameters.Defaults,
                };

                return new(parameters, isAutoAdjustment, autoAdjustmentInterval, numberOfActivePresets, numberOfCheckFrames, lowerLimitBrightness, upperLimitBrightness);
            }

            public void Save(
                [NotNull] PresetImageSourceParameters parameters,
                [NotNull] IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                // A null or empty list writes no "Presets" node, which reloads as one default
                // preset. Null entries are skipped, so fewer presets may be saved than the list
                // holds.
                if (parameters.PresetParametersList != null && parameters.PresetParametersList.Count > 0)
                {
                    var presetsStorage = writer.BeginChildObject("Presets");
                    foreach (var preset in parameters.PresetParametersList)
                    {
                        if (preset != null)
                        {
                            // Load reads every child of "Presets" through GetChildStorages,
                            // without checking this element name.
                            var presetStorage = presetsStorage.BeginChildObject("Preset");
                            preset.Save(presetStorage);
                            // Each child is closed before the next one begins, and the parent is
                            // closed only after the loop.
                            presetsStorage.EndChildObject(presetStorage);
                        }
                    }

                    writer.EndChildObject(presetsStorage);
                }

                // This node is always written, even when no presets were saved. The stored names
                // "LowerLimit" and "UpperLimit" differ from the property names and must match the
                // keys Load reads.
                var presetConfigurationStorage = writer.BeginChildObject("PresetConfiguration");
                presetConfigurationStorage.WriteParameter("IsAutoAdjustment", ValueAttributeName, parameters.IsAutoAdjustment);
                presetConfigurationStorage.WriteParameter("AutoAdjustmentInterval", ValueAttributeName, parameters.AutoAdjustmentInterval);
                presetConfigurationStorage.WriteParameter("NumberOfActivePresets", ValueAttributeName, parameters.NumberOfActivePresets);
                presetConfigurationStorage.WriteParameter("NumberOfCheckFrames", ValueAttributeName, parameters.NumberOfCheckFrames);
                presetConfigurationStorage.WriteParameter("LowerLimit", ValueAttributeName, parameters.LowerLimitBrightness);
                presetConfigurationStorage.WriteParameter("UpperLimit", ValueAttributeName, parameters.UpperLimitBrightness);

                writer.EndChildObject(presetConfigurationStorage);
            }
        }
    }
}
