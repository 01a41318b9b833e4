using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using System;

namespace Recar2.Core
{
    /// <summary>
    ///   Video source process unit default settings.
    /// </summary>
    public sealed class ProcessUnitSettings : AlgorithmSettingsBase<ProcessUnitParameters>
    {
        // Config parameters setting metadata
        private sealed class Metadata
        {
            // Ctor
            public Metadata(ProcessUnitParameters defaults)
            {
                // Defaults here depend on the VideoChannelMode preset chosen by the caller, so
                // different presets give different initial values.
                Argument.IsNotNull(defaults, nameof(defaults));

                // Алгоритм детекции движения
                MotionDetectMethod =
                    new EnumSetting<MotionDetectMethod>(
                        nameof(MotionDetectMethod),
                        nameof(MotionDetectMethod),
                        defaults.MotionDetectMethod
                    );

                // Интервал времени в течении которого запоминается
                // последнее решение (для блокирования последующих решений)
                DecisionKeepTimeout = new TimeSpanSetting(
                    nameof(DecisionKeepTimeout),
                    nameof(DecisionKeepTimeout),
                    (SettingCategory)null,
                    false,
                    "{0}",
                    Minimum.DecisionKeepTimeout,
                    Maximum.DecisionKeepTimeout,
                    defaults.DecisionKeepTimeout);

                // Длина очереди кадров
                // (кол-во первых кадров в очереди дополняется последующими)
                FrameQueueSize = new IntegerSetting(
                        nameof(FrameQueueSize),
                        nameof(FrameQueueSize),
                        (SettingCategory)null,
                        false,
                        "{0}",
                        0, 99,
                        defaults.FrameQueueSize
                    );

                // Makes the setting for the copy-frame flag described on the property.
                IsCopyImagesInMotionsFrames = new BooleanSetting(
                    nameof(IsCopyImagesInMotionsFrames),
                    nameof(IsCopyImagesInMotionsFrames),
                    defaults.IsCopyImagesInMotionsFrames);

                // Включается ли алгоритм сравнения кадров в области ТС
                BlockByPrevDecisionMode = new EnumSetting<BlockByPrevDecisionMode>
                    (
                        nameof(BlockByPrevDecisionMode),
                        nameof(BlockByPrevDecisionMode),
                        defaults.BlockByPrevDecisionMode
                    );

                // BlockUp, BlockDown and BlockUndefined are independent flags, one per movement
                // direction, so any combination of them can be set.
                BlockUp = new BooleanSetting(
                    nameof(BlockUp),
                    nameof(BlockUp),
                    defaults.BlockUp);

                BlockDown = new BooleanSetting(
                    nameof(BlockDown),
                    nameof(BlockDown),
                    defaults.BlockDown);

                BlockUndefined = new BooleanSetting(
                    nameof(BlockUndefined),
                    nameof(BlockUndefined),
                    defaults.BlockUndefined);

                // Frozen Objects block settings
                FrozenBlockEnabled = new BooleanSetting(
                    nameof(FrozenBlockEnabled),
                    nameof(FrozenBlockEnabled),
                    defaults.FrozenBlockEnabled);

                // The range is 0 to 999 inclusive.
                FrozenCounter = new IntegerSetting(
                    nameof(FrozenCounter),
                    nameof(FrozenCounter),
                    (SettingCategory)null,
                    "{0}",
                    0, 999,
                    defaults.FrozenCounter);

                // The range is 0.0 to 1.0, and 0.1 is passed as the step, which suggests a
                // fraction of overlap: for example, 0.3 falls on the third step above zero.
                FrozenPlateZoneIntersection = new DoubleSetting(
                    nameof(FrozenPlateZoneIntersection),
                    nameof(FrozenPlateZoneIntersection),
                    (string)null,
                    0.0, 1.0, 0.1,
                    defaults.FrozenPlateZoneIntersection);
            }

            // Алгоритм детекции движения
            public EnumSetting<MotionDetectMethod> MotionDetectMethod { get; }

            // Интервал времени в течении которого запоминается последнее решение
            // (для блокирования последующих решений)
            public TimeSpanSetting DecisionKeepTimeout { get; }

            // Длина очереди кадров
            // (кол-во первых кадров в очереди дополняется последующими)
            public IntegerSetting FrameQueueSize { get; }

            // Делать копию кадра. Если полученное решение однотипное с предыдушим решением,
            // то флаг сбрасывается и в результат записывается первый кадр с движением.
            // В противном случае записывается кадр с открывания шлагбаума
            public BooleanSetting IsCopyImagesInMotionsFrames { get; }

            // Включается ли алгоритм сравнения кадров в области ТС
            public EnumSetting<BlockByPrevDecisionMode> BlockByPrevDecisionMode { get; }

            // Запрещает повторку по направлению вверх
            public BooleanSetting BlockUp { get; }

            // Запрещает повторку по направлению вниз
            public BooleanSetting BlockDown { get; }

            // Запрещает повторку с неопределённым направлением
            public BooleanSetting BlockUndefined { get; }

            /// <summary>
            /// Turns frozen-object suppression on or off.
            /// </summary>
            public BooleanSetting FrozenBlockEnabled { get; }

            /// <summary>
            /// Counter used by frozen-object suppression, bounded to 0–999 in Metadata.
            /// </summary>
            public IntegerSetting FrozenCounter { get; }

            /// <summary>
            /// Intersection fraction used by frozen-object suppression, bounded to 0.0–1.0 in
            /// Metadata.
            /// </summary>
            public DoubleSetting FrozenPlateZoneIntersection { get; }
        }

        /// <summary>
        /// Public bounds for DecisionKeepTimeout, which Metadata passes to the setting as its
        /// range.
        /// </summary>
        public static class Minimum
        {
            /// <summary>
            /// A zero timeout is within range.
            /// </summary>
            public static readonly TimeSpan DecisionKeepTimeout = TimeSpan.FromSeconds(0);
        }

        /// <summary>
        /// Upper bound for DecisionKeepTimeout.
        /// </summary>
        public static class Maximum
        {
            /// <summary>
            /// The maximum is one hour; a longer value falls outside the setting's range.
            /// </summary>
            public static readonly TimeSpan DecisionKeepTimeout = TimeSpan.FromHours(1);
        }

        // Ctor
        public ProcessUnitSettings(VideoChannelMode defaultPreset)
        {
            // The preset only chooses the initial values; the set of settings is the same for
            // every preset.
            var meta = new Metadata(ProcessUnitParameters.GetDefaults(defaultPreset));

            // The array order here sets the order of Settings; the properties receive the same
            // instances.
            Settings = new ISetting[]
            {
                MotionDetectMethod = meta.MotionDetectMethod,
                DecisionKeepTimeout = meta.DecisionKeepTimeout,
                FrameQueueSize = meta.FrameQueueSize,
                IsCopyImagesInMotionsFrames = meta.IsCopyImagesInMotionsFrames,
                BlockByPrevDecisionMode = meta.BlockByPrevDecisionMode,
                BlockUp = meta.BlockUp,
                BlockDown = meta.BlockDown,
                BlockUndefined = meta.BlockUndefined,
                FrozenBlockEnabled = meta.FrozenBlockEnabled,
                FrozenCounter = meta.FrozenCounter,
                FrozenPlateZoneIntersection = meta.FrozenPlateZoneIntersection,
            };
        }

        // Алгоритм детекции движения
        public EnumSetting<MotionDetectMethod> MotionDetectMethod { get; }

        // Интервал времени в течении которого запоминается последнее решение
        // (для блокирования последующих решений)
        public TimeSpanSetting DecisionKeepTimeout { get; }

        // Длина очереди кадров
        // (кол-во первых кадров в очереди дополняется последующими)
        public IntegerSetting FrameQueueSize { get; }

        // Делать копию кадра. Если полученное решение однотипное с предыдушим решением,
        // то флаг сбрасывается и в результат записывается первый кадр с движением.
        // В противном случае записывается кадр с открывания шлагбаума
        public BooleanSetting IsCopyImagesInMotionsFrames { get; }

        // Включается ли алгоритм сравнения кадров в области ТС
        public EnumSetting<BlockByPrevDecisionMode> BlockByPrevDecisionMode { get; }

        // Запрещает повторку по направлению вверх
        public BooleanSetting BlockUp { get; }

        // Запрещает повторку по направлению вниз
        public BooleanSetting BlockDown { get; }

        // Запрещает повторку с неопределённым направлением
        public BooleanSetting BlockUndefined { get; }

        /// <summary>
        /// Turns frozen-object suppression on or off.
        /// </summary>
        public BooleanSetting FrozenBlockEnabled { get; }

        /// <summary>
        /// Counter for frozen-object suppression, bounded to 0–999.
        /// </summary>
        public IntegerSetting FrozenCounter { get; }

        /// <summary>
        /// Intersection fraction for frozen-object suppression, bounded to 0.0–1.0.
        /// </summary>
        public DoubleSetting FrozenPlateZoneIntersection { get; }

        /// <summary>
        /// Copies every value from parameters into the matching setting.
        /// </summary>
        public override void Fetch(ProcessUnitParameters parameters)
        {
            // Nothing checks that parameters is non-null here, so a null argument throws on this
            // first read.
            MotionDetectMethod.Value = parameters.MotionDetectMethod;
            DecisionKeepTimeout.Value = parameters.DecisionKeepTimeout;
            FrameQueueSize.Value = parameters.FrameQueueSize;
            IsCopyImagesInMotionsFrames.Value = parameters.IsCopyImagesInMotionsFrames;
            BlockByPrevDecisionMode.Value = parameters.BlockByPrevDecisionMode;
            BlockUp.Value = parameters.BlockUp;
            BlockDown.Value = parameters.BlockDown;
            BlockUndefined.Value = parameters.BlockUndefined;
            FrozenBlockEnabled.Value = parameters.FrozenBlockEnabled;
            FrozenCounter.Value = parameters.FrozenCounter;
            // All eleven fields are copied; GetSnapshot must stay in step with this list.
            FrozenPlateZoneIntersection.Value = parameters.FrozenPlateZoneIntersection;
        }

        /// <summary>
        /// The constructor arguments are positional and must follow the same order as the
        /// ProcessUnitParameters constructor; several neighbours share a type (the three block
        /// flags and the frozen flag), so a mix-up still compiles.
        /// </summary>
        public override ProcessUnitParameters GetSnapshot() => new ProcessUnitParameters
        (
            MotionDetectMethod.Value,
            DecisionKeepTimeout.Value,
            FrameQueueSize.Value,
            IsCopyImagesInMotionsFrames.Value,
            BlockByPrevDecisionMode.Value,
            BlockUp.Value,
            BlockDown.Value,
            BlockUndefined.Value,
            FrozenBlockEnabled.Value,
            FrozenCounter.Value,
            FrozenPlateZoneIntersection.Value
        );
    }
}
