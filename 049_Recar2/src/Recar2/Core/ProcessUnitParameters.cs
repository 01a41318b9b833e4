/*
 * Holds the processing settings: motion detection method, decision keep timeout, frame queue size,
 * image copying, blocking by previous decision, and the frozen-block group. There are two default
 * sets, chosen by video channel mode. The serializer reads and writes each setting by property
 * name, with fallbacks taken from the general default set.
 */
namespace Recar2.Core
{
    using System;
    using Dalledor.AppServices;
    using Dalledor;
    using Dalledor.Storage;
    using Dalledor.Verify;
    using Recar2.Algorithms;

    public sealed class ProcessUnitParameters
    {
        /// <summary>
        /// Tablet mode gets TabletDefaults, and every other mode gets Defaults.
        /// </summary>
        public static ProcessUnitParameters GetDefaults(VideoChannelMode defaultPreset)
        {
            return defaultPreset == VideoChannelMode.Tablet ? TabletDefaults : Defaults;
        }

        public MotionDetectMethod MotionDetectMethod { get; }
        public TimeSpan DecisionKeepTimeout { get; }
        public int FrameQueueSize { get; }
        public bool IsCopyImagesInMotionsFrames { get; }
        public BlockByPrevDecisionMode BlockByPrevDecisionMode { get; }
        public bool BlockUp { get; }
        public bool BlockDown { get; }
        public bool BlockUndefined { get; }

        /// <summary>
        /// In the defaults, this group is disabled, with a counter of 20 and an intersection of
        /// 0.5.
        /// </summary>
        public bool FrozenBlockEnabled { get; }
        public int FrozenCounter { get; }
        public double FrozenPlateZoneIntersection { get; }

        public ProcessUnitParameters(
            MotionDetectMethod motionDetectMethod,
            TimeSpan decisionKeepTimeout,
            int frameQueueSize,
            bool isCopyImagesInMotionsFrames,
            BlockByPrevDecisionMode blockByPrevDecisionMode,
            bool blockUp,
            bool blockDown,
            bool blockUndefined,
            bool frozenBlockEnabled,
            int frozenCounter,
            double frozenPlateZoneIntersection)
        {
            this.MotionDetectMethod = motionDetectMethod;
            this.DecisionKeepTimeout = decisionKeepTimeout;
            this.FrameQueueSize = frameQueueSize;
            this.IsCopyImagesInMotionsFrames = isCopyImagesInMotionsFrames;
            this.BlockByPrevDecisionMode = blockByPrevDecisionMode;
            this.BlockUp = blockUp;
            this.BlockDown = blockDown;
            this.BlockUndefined = blockUndefined;
            this.FrozenBlockEnabled = frozenBlockEnabled;
            this.FrozenCounter = frozenCounter;
            this.FrozenPlateZoneIntersection = frozenPlateZoneIntersection;
        }

        [NotNull]
        public static IParametersSerializer<ProcessUnitParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Static field initializers run in declaration order, and TabletDefaults copies values
        /// from this field. If TabletDefaults were placed above Defaults, it would read a null
        /// Defaults, and type initialization would throw.
        /// </summary>
        [NotNull]
        private static readonly ProcessUnitParameters Defaults = new(
            MotionDetectMethod.VideoProcessing,
            TimeSpan.FromSeconds(5),
            10,
            false,
            BlockByPrevDecisionMode.First,
            false,
            false,
            false,
            false,
            20,
            0.5);

        /// <summary>
        /// This differs from Defaults only in using ExternalPlugin motion detection. The 5-second
        /// timeout is repeated here rather than copied from Defaults.
        /// </summary>
        [NotNull]
        private static readonly ProcessUnitParameters TabletDefaults = new(
             MotionDetectMethod.ExternalPlugin,
             TimeSpan.FromSeconds(5),
             Defaults.FrameQueueSize,
             Defaults.IsCopyImagesInMotionsFrames,
             Defaults.BlockByPrevDecisionMode,
             Defaults.BlockUp,
             Defaults.BlockDown,
             Defaults.BlockUndefined,
             Defaults.FrozenBlockEnabled,
             Defaults.FrozenCounter,
             Defaults.FrozenPlateZoneIntersection);

        private sealed class SerializerImpl : IParametersSerializer<ProcessUnitParameters>
        {
            /// <summary>
            /// The fallbacks always come from Defaults, not TabletDefaults, so a tablet
            /// configuration missing the MotionDetectMethod key loads VideoProcessing instead of
            /// ExternalPlugin.
            /// </summary>
            public ProcessUnitParameters Load([NotNull] IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // The arguments are positional, and several adjacent ones are bools, so reordering
                // them would still compile but would swap settings. Keep them in constructor
                // order.
                return new ProcessUnitParameters(
                    reader.TryReadParameter(nameof(MotionDetectMethod), Defaults.MotionDetectMethod),
                    reader.TryReadParameter(nameof(DecisionKeepTimeout), Defaults.DecisionKeepTimeout),
                    reader.TryReadParameter(nameof(FrameQueueSize), Defaults.FrameQueueSize),
                    reader.TryReadParameter(nameof(IsCopyImagesInMotionsFrames), Defaults.IsCopyImagesInMotionsFrames),
                    reader.TryReadParameter(nameof(BlockByPrevDecisionMode), Defaults.BlockByPrevDecisionMode),
                    reader.TryReadParameter(nameof(BlockUp), Defaults.BlockUp),
                    reader.TryReadParameter(nameof(BlockDown), Defaults.BlockDown),
                    reader.TryReadParameter(nameof(BlockUndefined), Defaults.BlockUndefined),
                    reader.TryReadParameter(nameof(FrozenBlockEnabled), Defaults.FrozenBlockEnabled),
                    reader.TryReadParameter(nameof(FrozenCounter), Defaults.FrozenCounter),
                    reader.TryReadParameter(nameof(FrozenPlateZoneIntersection), Defaults.FrozenPlateZoneIntersection));
            }

            public void Save([NotNull] ProcessUnitParameters parameters, [NotNull] IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                // Save writes the same eleven nameof keys that Load reads, so renaming a property
                // orphans its stored value.
                writer.WriteParameter(nameof(MotionDetectMethod), parameters.MotionDetectMethod);
                writer.WriteParameter(nameof(DecisionKeepTimeout), parameters.DecisionKeepTimeout);
                writer.WriteParameter(nameof(FrameQueueSize), parameters.FrameQueueSize);
                writer.WriteParameter(nameof(IsCopyImagesInMotionsFrames), parameters.IsCopyImagesInMotionsFrames);
                writer.WriteParameter(nameof(BlockByPrevDecisionMode), parameters.BlockByPrevDecisionMode);
                writer.WriteParameter(nameof(BlockUp), parameters.BlockUp);
                writer.WriteParameter(nameof(BlockDown), parameters.BlockDown);
                writer.WriteParameter(nameof(BlockUndefined), parameters.BlockUndefined);
                writer.WriteParameter(nameof(FrozenBlockEnabled), parameters.FrozenBlockEnabled);
                writer.WriteParameter(nameof(FrozenCounter), parameters.FrozenCounter);
                writer.WriteParameter(nameof(FrozenPlateZoneIntersection), parameters.FrozenPlateZoneIntersection);
            }
        }
    }
}
