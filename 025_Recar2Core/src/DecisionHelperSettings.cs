using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Recar2.Algorithms.Settings;

namespace Recar2.Core
{
    /// <summary>
    ///   Settings for decision helper algorithm
    /// </summary>
    public sealed class DecisionHelperSettings :
        AlgorithmSettingsBase<DecisionHelperParameters>
    {
        // Config parameters setting metadata
        private class Metadata
        {
            // Ctor
            public Metadata(DecisionHelperParameters defaults)
            {
                // The defaults object supplies the initial value of each setting, so it must be
                // non-null before any of them is built.
                Argument.IsNotNull(defaults, nameof(defaults));

                // The setting key comes from nameof, so renaming the property also renames the key
                // under which the value is stored.
                IgnoreMovementDirection =
                    new BooleanSetting(
                        nameof(IgnoreMovementDirection),
                        "Не учитывать информацию о направлении движения при сверке решений",
                        defaults.IgnoreMovementDirection)
                    {
                        Description = "Не учитывать информацию о направлении движения при сверке решений."
                    };

                // The range is 0 to 2000 inclusive; in safe mode a value outside it is clamped
                // to the nearer bound.
                DecisionHistoryLength =
                    new IntegerSetting(
                        nameof(DecisionHistoryLength),
                        "Максимальный размер списка принятых решений.",
                        formatString: "{0}",
                        min: 0, max: 2000, defaults.DecisionHistoryLength, safeMode: true)
                    {
                        Description = "Максимальный размер списка принятых решений."
                    };

                // The key is taken from nameof here as well, so it follows the property name.
                KnownPlateListEnabled =
                    new BooleanSetting(
                        nameof(KnownPlateListEnabled),
                        "Использовать натурлист",
                        defaults.KnownPlateListEnabled)
                    {
                        Description = "Использовать натурлист."
                    };
            }

            // Не учитывать информацию о направлении движения при сверке решений
            public BooleanSetting IgnoreMovementDirection { get; }

            // Максимальный размер списка принятых решений,
            // используется, если IgnoreMovementDirection == false
            public IntegerSetting DecisionHistoryLength { get; }

            // Использовать натурлист
            public BooleanSetting KnownPlateListEnabled { get; }
        }

        // Ctor
        public DecisionHelperSettings(DecisionHelperParameters defaults)
        {
            // Checked here as well as in Metadata, so a null argument is reported against this
            // constructor's own parameter.
            Argument.IsNotNull(defaults, nameof(defaults));

            var meta = new Metadata(defaults);

            // The properties and the Settings list refer to the same setting objects, so an edit
            // made through either is visible in both.
            Settings = new ISetting[]
            {
                IgnoreMovementDirection = meta.IgnoreMovementDirection,
                DecisionHistoryLength = meta.DecisionHistoryLength,
                KnownPlateListEnabled = meta.KnownPlateListEnabled,
            };
        }

        // Не учитывать информацию о направлении движения при сверке решений
        public BooleanSetting IgnoreMovementDirection { get; }

        // Максимальный размер списка принятых решений,
        // используется, если IgnoreMovementDirection == false
        public IntegerSetting DecisionHistoryLength { get; }

        // Включен ли режим натурлиста
        public BooleanSetting KnownPlateListEnabled { get; }

        // Загружает значения из переданных параметров
        public override void Fetch(DecisionHelperParameters parameters)
        {
            // Fetch overwrites all three values; there is no partial update.
            Argument.IsNotNull(parameters, nameof(parameters));

            IgnoreMovementDirection.Value = parameters.IgnoreMovementDirection;
            DecisionHistoryLength.Value = parameters.DecisionHistoryLength;
            // GetSnapshot reads these three values back in the same positional order: direction
            // flag, history length, then known-plate flag.
            KnownPlateListEnabled.Value = parameters.KnownPlateListEnabled;
        }

        // Делает снимок текущих параметров
        public override DecisionHelperParameters GetSnapshot() =>
            new(
                IgnoreMovementDirection.Value,
                DecisionHistoryLength.Value,
                KnownPlateListEnabled.Value);
    }
}
