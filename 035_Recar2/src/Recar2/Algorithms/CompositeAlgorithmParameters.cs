/*
 * Holds the immutable top-level switches of the plate recognition pipeline and reads and writes
 * them through key-value storage. Every instance passes through the constructor, the Defaults
 * included. There, Validate narrows each value to what the process bitness supports. On a 32-bit
 * process the classification flags become false, YOLO localization and non-Standard recognition
 * are replaced, and vehicle detection becomes motion detection. SerializerImpl.Load reads each key
 * with a Defaults fallback, infers the recognition method when none was stored, and builds through
 * the same constructor. Save writes the same keys, so a saved instance reloads without taking the
 * inference branch.
 */
using System;
using System.Linq;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms
{
    public class CompositeAlgorithmParameters
    {
        /// <summary>
        /// These are raw starting values. Defaults passes them through the validating constructor,
        /// so on a 32-bit process the effective defaults can differ from these.
        /// </summary>
        private static class Default
        {
            public const bool IsVehicleTypeClassificationEnabled = false;

            public const bool IsSpecialTransportClassificationEnabled = false;

            public const int AllowedUnrecognizedSymbolCount = 2;

            public const bool UsePlateSizeSpecifiedLimitsInRecognitionStage = false;

            public const RecognitionMethod RecognitionMethod = Algorithms.RecognitionMethod.LPRNet;

            public const bool IsInvertingColorsOnLPRNet = false;

            public const QuadWarpType QuadWarp = QuadWarpType.FastQuadWarp;

            public const ConfidenceCalcType ConfidenceCalc = ConfidenceCalcType.Multiplied;

            /// <summary>
            /// These two are static readonly rather than const because their types cannot be
            /// compile-time constants. The constructor null-checks both.
            /// </summary>
            public static readonly ProcessingStrategy ProcessingStrategy = ProcessingStrategy.YoloLocalization;

            public static readonly VehicleDetectionStrategy VehicleDetectionStrategy =
                VehicleDetectionStrategy.CombineVehicleDetection;
        }

        /// <summary>
        /// Declared before Defaults, so it is initialized first. SerializerImpl reads Defaults only
        /// inside its methods, never while being constructed.
        /// </summary>
        [NotNull]
        public static IParametersSerializer<CompositeAlgorithmParameters> Serializer { get; } =
            new SerializerImpl();

        /// <summary>
        /// Built through the validating constructor, so it reflects the current process. On 32-bit,
        /// for example, RecognitionMethod LPRNet becomes Standard, a YOLO localization becomes
        /// PreLocalization, and detection becomes MotionDetectionStrategy. Load uses these
        /// validated values as its fallbacks.
        /// </summary>
        [NotNull]
        public static CompositeAlgorithmParameters Defaults { get; } =
            new CompositeAlgorithmParameters(
                Default.IsVehicleTypeClassificationEnabled,
                Default.IsSpecialTransportClassificationEnabled,
                Default.ProcessingStrategy,
                Default.VehicleDetectionStrategy,
                Default.AllowedUnrecognizedSymbolCount,
                Default.UsePlateSizeSpecifiedLimitsInRecognitionStage,
                Default.RecognitionMethod,
                Default.IsInvertingColorsOnLPRNet,
                Default.QuadWarp,
                Default.ConfidenceCalc);

        [NotNull]
        public ProcessingStrategy ProcessingStrategy { get; }

        [NotNull]
        public VehicleDetectionStrategy VehicleDetectionStrategy { get; }

        public bool IsVehicleTypeClassificationEnabled { get; }

        public bool IsSpecialTransportClassificationEnabled { get; }

        /// <summary>
        /// Stored under the key MaxAllowedUnrecognizedChars and kept exactly as given by the
        /// constructor.
        /// </summary>
        public int AllowedUnrecognizedSymbolCount { get; }

        public bool UsePlateSizeSpecifiedLimitsInRecognitionStage { get; }

        public RecognitionMethod RecognitionMethod { get; }

        public bool IsInvertingColorsOnLPRNet { get; }

        public QuadWarpType QuadWarpType { get; }

        public ConfidenceCalcType ConfidenceCalcType { get; }

        /// <summary>
        /// Null strategies throw before any property is set. The classification flags, strategies
        /// and recognition method are narrowed by Validate. The symbol count, size-limit flag,
        /// inversion flag, warp type and confidence type are stored unchanged.
        /// </summary>
        public CompositeAlgorithmParameters(
            bool isVehicleTypeClassificationEnabled,
            bool isSpecialTransportClassificationEnabled,
            ProcessingStrategy processingStrategy,
            VehicleDetectionStrategy vehicleDetectionStrategy,
            int allowedUnrecognizedSymbolCount,
            bool usePlateSizeSpecifiedLimitsInRecognitionStage,
            RecognitionMethod recognitionMethod,
            bool isInvertingColorsOnLprNet,
            QuadWarpType quadWarpType,
            ConfidenceCalcType confidenceCalcType)
        {
            Verify.Argument.IsNotNull(processingStrategy, nameof(processingStrategy));
            Verify.Argument.IsNotNull(vehicleDetectionStrategy, nameof(vehicleDetectionStrategy));
            // Is64BitProcessRequires is a logical AND with the bitness. True becomes false on a
            // 32-bit process, and false stays false everywhere.
            this.IsVehicleTypeClassificationEnabled = Validate.Is64BitProcessRequires(isVehicleTypeClassificationEnabled);
            this.IsSpecialTransportClassificationEnabled = Validate.Is64BitProcessRequires(isSpecialTransportClassificationEnabled);
            // Validate rebuilds the strategy with a checked localization and the same
            // ImageResizing, so the stored object is a new instance, not the argument.
            this.ProcessingStrategy = Validate.ProcessingStrategy(processingStrategy);
            this.VehicleDetectionStrategy = Validate.DetectionStrategy(vehicleDetectionStrategy);
            this.AllowedUnrecognizedSymbolCount = allowedUnrecognizedSymbolCount;
            this.UsePlateSizeSpecifiedLimitsInRecognitionStage = usePlateSizeSpecifiedLimitsInRecognitionStage;
            this.RecognitionMethod = Validate.RecognitionMethod(recognitionMethod);
            this.IsInvertingColorsOnLPRNet = isInvertingColorsOnLprNet;
            this.QuadWarpType = quadWarpType;
            this.ConfidenceCalcType = confidenceCalcType;
        }

        private sealed class SerializerImpl : IParametersSerializer<CompositeAlgorithmParameters>
        {
            /// <summary>
            /// Each key is read on its own with a Defaults fallback, so storage missing some keys
            /// still loads. The result goes through the constructor, which validates the read
            /// values again for this process.
            /// </summary>
            public CompositeAlgorithmParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                var isVehicleTypeClassificationEnabled = reader.TryReadParameter(nameof(IsVehicleTypeClassificationEnabled),
                    Defaults.IsVehicleTypeClassificationEnabled);

                var isSpecialTransportClassificationEnabled = reader.TryReadParameter(nameof(IsSpecialTransportClassificationEnabled),
                    Defaults.IsSpecialTransportClassificationEnabled);

                // ProcessingStrategy is a nested child object. If the whole child is absent, the
                // default strategy is used as a unit. If the child is present but lacks one key,
                // only that field falls back.
                var processingStrategyReader = reader.TryGetChildStorage(nameof(ProcessingStrategy));

                var processingStrategy = processingStrategyReader is null ? 
                    Defaults.ProcessingStrategy : 
                    new ProcessingStrategy(
                        processingStrategyReader.TryReadParameter(nameof(ProcessingStrategy.Localization), Defaults.ProcessingStrategy.Localization),
                        processingStrategyReader.TryReadParameter(nameof(ProcessingStrategy.ImageResizing), Defaults.ProcessingStrategy.ImageResizing));

                // Only the detection type enum is stored, under the VehicleDetectionStrategy key.
                // It is wrapped into a new VehicleDetectionStrategy when the result is built.
                var vehicleDetectionType = reader.TryReadParameter(nameof(VehicleDetectionStrategy),
                    Defaults.VehicleDetectionStrategy.VehicleDetectionType);

                var allowedInvalid = reader.TryReadParameter("MaxAllowedUnrecognizedChars",
                    Defaults.AllowedUnrecognizedSymbolCount);

                var usePlateSizeSpecifiedLimitsInRecognitionStage = reader.TryReadParameter(nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage),
                    Defaults.UsePlateSizeSpecifiedLimitsInRecognitionStage);

                RecognitionMethod recognitionMethod;
                // When no RecognitionMethod was saved, it is inferred from localization. Any
                // localization but YOLO also overrides the detection type read above with motion
                // detection.
                if (reader.TryReadParameter(nameof(RecognitionMethod), out RecognitionMethod readRecognitionMethod))
                {
                    recognitionMethod = readRecognitionMethod;
                }
                else
                {
                    // Example: stored localization PreLocalization with no RecognitionMethod key
                    // gives Standard and MotionDetectionStrategy, replacing whatever detection
                    // type was read. YoloLocalization gives LPRNet and keeps the read detection
                    // type.
                    switch (processingStrategy.Localization)
                    {
                        default:
                        {
                            recognitionMethod = Algorithms.RecognitionMethod.Standard;
                            vehicleDetectionType = Algorithms.VehicleDetectionType.MotionDetectionStrategy;
                            break;
                        }
                        case LocalizationStrategy.YoloLocalization:
                        {
                            recognitionMethod = Algorithms.RecognitionMethod.LPRNet;
                            break;
                        }
                    }
                }

                // This literal key equals the property name, so it matches what Save writes
                // through nameof.
                var invertingColorForLprNet = reader.TryReadParameter("IsInvertingColorsOnLPRNet", Defaults.IsInvertingColorsOnLPRNet);

                // The fallbacks here are literal values equal to Default.QuadWarp and
                // Default.ConfidenceCalc, not values taken from Defaults. A change to either
                // default must be made in both places.
                var quadWarpType = reader.TryReadParameter("QuadWarpType", QuadWarpType.FastQuadWarp);
                var confidenceCalcType = reader.TryReadParameter("ConfidenceCalcType", ConfidenceCalcType.Multiplied);

                return new CompositeAlgorithmParameters(
                    isVehicleTypeClassificationEnabled,
                    isSpecialTransportClassificationEnabled,
                    processingStrategy,
                    new VehicleDetectionStrategy(vehicleDetectionType),
                    allowedInvalid,
                    usePlateSizeSpecifiedLimitsInRecognitionStage,
                    recognitionMethod,
                    invertingColorForLprNet,
                    quadWarpType,
                    confidenceCalcType);
            }

            /// <summary>
            /// Writes the same keys Load reads, RecognitionMethod included. Values are written as
            /// held, so they were already validated for the bitness of the process that built them.
            /// </summary>
            public void Save(CompositeAlgorithmParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(IsVehicleTypeClassificationEnabled), parameters.IsVehicleTypeClassificationEnabled);

                writer.WriteParameter(nameof(IsSpecialTransportClassificationEnabled), parameters.IsSpecialTransportClassificationEnabled);

                // Opens a nested object for the strategy's two fields and closes it through the
                // parent before any further top-level key is written. This matches the child
                // storage that Load looks up.
                var processingStrategyWriter = writer.BeginChildObject(nameof(ProcessingStrategy));
                processingStrategyWriter.WriteParameter(nameof(ProcessingStrategy.Localization), parameters.ProcessingStrategy.Localization);
                processingStrategyWriter.WriteParameter(nameof(ProcessingStrategy.ImageResizing), parameters.ProcessingStrategy.ImageResizing);
                writer.EndChildObject(processingStrategyWriter);

                writer.WriteParameter(nameof(VehicleDetectionStrategy), parameters.VehicleDetectionStrategy.VehicleDetectionType);

                // The key differs from the property name; Load reads the same literal.
                writer.WriteParameter("MaxAllowedUnrecognizedChars", parameters.AllowedUnrecognizedSymbolCount);

                writer.WriteParameter(nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage), parameters.UsePlateSizeSpecifiedLimitsInRecognitionStage);

                writer.WriteParameter(nameof(RecognitionMethod), parameters.RecognitionMethod);

                writer.WriteParameter(nameof(IsInvertingColorsOnLPRNet), parameters.IsInvertingColorsOnLPRNet);

                writer.WriteParameter(nameof(QuadWarpType), parameters.QuadWarpType);

                writer.WriteParameter(nameof(ConfidenceCalcType), parameters.ConfidenceCalcType);
            }
        }

        /// <summary>
        /// Each method maps a value to one the current process can run. Membership is tested
        /// against Enum.GetValues, so an undefined number cast to the enum is also replaced.
        /// </summary>
        private static class Validate
        {
            /// <summary>
            /// On 64-bit, any defined method passes and an undefined one becomes LPRNet.
            /// </summary>
            public static RecognitionMethod RecognitionMethod(RecognitionMethod current)
            {
                if (Environment.Is64BitProcess)
                {
                    var recognitionMethods = Enum
                        .GetValues(typeof(RecognitionMethod))
                        .Cast<RecognitionMethod>();

                    return recognitionMethods.Contains(current) ?
                        current :
                        Algorithms.RecognitionMethod.LPRNet;
                }

                // On 32 bit only Standard is kept. Any other value, LPRNet included, returns
                // Standard.
                var availableMethods = Enum
                    .GetValues(typeof(RecognitionMethod))
                    .Cast<RecognitionMethod>()
                    .Where(method => method == Algorithms.RecognitionMethod.Standard);

                return availableMethods.Contains(current)
                    ? current
                    : Algorithms.RecognitionMethod.Standard;
            }

            public static ProcessingStrategy ProcessingStrategy(ProcessingStrategy current) =>
                new ProcessingStrategy(Localization(current.Localization), current.ImageResizing);

            /// <summary>
            /// On 64-bit, any defined localization passes and an undefined one falls back to the
            /// localization of Default.ProcessingStrategy.
            /// </summary>
            public static LocalizationStrategy Localization(LocalizationStrategy current)
            {
                if (Environment.Is64BitProcess)
                {
                    var localizationStrategies = Enum
                        .GetValues(typeof(LocalizationStrategy))
                        .Cast<LocalizationStrategy>();

                    return localizationStrategies.Contains(current) ?
                        current :
                        Default.ProcessingStrategy.Localization;
                }

                // On 32 bit YOLO localization is excluded, and an excluded or undefined value
                // falls back to PreLocalization, the standard localization.
                var available = Enum
                    .GetValues(typeof(LocalizationStrategy))
                    .Cast<LocalizationStrategy>()
                    .Where(s => s != Algorithms.LocalizationStrategy.YoloLocalization);

                return available.Contains(current)
                    ? current
                    : Algorithms.LocalizationStrategy.PreLocalization;
            }

            /// <summary>
            /// Cached when Validate is first used. The other methods query
            /// Environment.Is64BitProcess directly, which gives the same answer for the life of the
            /// process.
            /// </summary>
            private static readonly bool Is64BitProcess = Environment.Is64BitProcess;

            public static bool Is64BitProcessRequires(bool current) => Is64BitProcess && current;

            public static VehicleDetectionStrategy DetectionStrategy(VehicleDetectionStrategy current) =>
                new VehicleDetectionStrategy(Detection(current.VehicleDetectionType));

            /// <summary>
            /// On 64-bit, a defined type passes and an undefined one becomes the default detection
            /// type. On 32-bit, every input, defined or not, becomes MotionDetectionStrategy.
            /// </summary>
            public static VehicleDetectionType Detection(VehicleDetectionType current)
            {
                if (Environment.Is64BitProcess)
                {
                    var localizationStrategies = Enum
                        .GetValues(typeof(VehicleDetectionType))
                        .Cast<VehicleDetectionType>();

                    return localizationStrategies.Contains(current) ?
                        current :
                        Default.VehicleDetectionStrategy.VehicleDetectionType;
                }

                return Algorithms.VehicleDetectionType.MotionDetectionStrategy;
            }
        }
    }
}
