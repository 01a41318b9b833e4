/*
 * Holds immutable vehicle detection settings counted in frames, plus a confidence threshold. The
 * constructor clamps inconsistent input instead of rejecting it, so Load can pass stored values
 * straight through. A nested serializer keys each value by its property name and falls back, per
 * missing key, to the matching value of Defaults.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class VehicleDetectionAlgorithmParameters
    {
        /// <summary>
        /// Через это кол-во кадров выполняется детект транспорта
        /// </summary>
        public int DetectEveryFrame { get; }

        /// <summary>
        /// Сколько кадров детектить, для обнаружения.
        /// </summary>
        public int MinimumDetectedFrames { get; }
        /// <summary>
        /// Сколько кадров детектить, для прерывания обнаружения.
        /// </summary>
        public int MaximumDetectedFrames { get; }

        /// <summary>
        /// Минимум кадров выполняется поиск, если транспорт не найден.
        /// </summary>
        public int MinimumLostFrames { get; }
        /// <summary>
        /// Максимум кадров выполняется поиск
        /// </summary>
        public int MaxLostFrames { get; }

        /// <summary>
        /// Точность детекта.
        /// </summary>
        public double MinimumThresholdСonfidence { get; }
        /// <summary>
        /// Minimums are capped at their maximums; for example, detected frames (4, 2) become
        /// minimum 2, maximum 2. Confidence is capped at 1.0 from above only, so 1.3 becomes 1.0
        /// while -0.2 is kept. DetectEveryFrame is stored unchecked, including zero or negative
        /// values.
        /// </summary>
        public VehicleDetectionAlgorithmParameters(
            int detectEveryFrame,
            int minimumDetectedFrames,
            int maximumDetectedFrames,
            int minimumLostFrames,
            int maxLostFrames,
            double minimumThresholdСonfidence)
        {
            DetectEveryFrame = detectEveryFrame;
            MinimumDetectedFrames = minimumDetectedFrames > maximumDetectedFrames ? maximumDetectedFrames : minimumDetectedFrames;
            MaximumDetectedFrames = maximumDetectedFrames;
            MinimumLostFrames = minimumLostFrames > maxLostFrames ? maxLostFrames : minimumLostFrames;
            MaxLostFrames = maxLostFrames;
            MinimumThresholdСonfidence = minimumThresholdСonfidence > 1.0 ? 1.0 : minimumThresholdСonfidence;
        }


        /// <summary>
        /// Only the confidence comes from the Default constants; the other numbers are literals.
        /// That constant is a float widened to double, so the stored confidence differs slightly
        /// from exactly 0.85.
        /// </summary>
        [NotNull]
        public static VehicleDetectionAlgorithmParameters Defaults { get; } =
            new VehicleDetectionAlgorithmParameters(1, 2, 2, 5, 5, Default.MinimumThresholdСonfidence);

        [NotNull]
        public static IParametersSerializer<VehicleDetectionAlgorithmParameters> Serializer { get; } = new SerializerImpl();

        private sealed class SerializerImpl : IParametersSerializer<VehicleDetectionAlgorithmParameters>
        {
            /// <summary>
            /// Reads each value separately, then builds the result through the constructor. Stored
            /// values with a minimum above its maximum, or a confidence above 1.0, are therefore
            /// clamped on load.
            /// </summary>
            public VehicleDetectionAlgorithmParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                var detectEveryFrame =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.DetectEveryFrame), Defaults.DetectEveryFrame);
                var minimumDetectedFrames =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumDetectedFrames), Defaults.MinimumDetectedFrames);
                var maximumDetectedFrames =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.MaximumDetectedFrames), Defaults.MaximumDetectedFrames);
                var minimumLostFrames =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumLostFrames), Defaults.MinimumLostFrames);
                var maxLostFrames =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.MaxLostFrames), Defaults.MaxLostFrames);
                var minimumThresholdСonfidence =
                    reader.TryReadParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumThresholdСonfidence), Defaults.MinimumThresholdСonfidence);
                return new VehicleDetectionAlgorithmParameters(detectEveryFrame, minimumDetectedFrames, maximumDetectedFrames, minimumLostFrames, maxLostFrames, minimumThresholdСonfidence);
            }

            /// <summary>
            /// Writes the already clamped property values, so saving a loaded object stores the
            /// corrected values.
            /// </summary>
            public void Save(VehicleDetectionAlgorithmParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.DetectEveryFrame), parameters.DetectEveryFrame);
                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumDetectedFrames), parameters.MinimumDetectedFrames);
                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.MaximumDetectedFrames), parameters.MaximumDetectedFrames);
                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumLostFrames), parameters.MinimumLostFrames);
                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.MaxLostFrames), parameters.MaxLostFrames);
                writer.WriteParameter(nameof(VehicleDetectionAlgorithmParameters.MinimumThresholdСonfidence), parameters.MinimumThresholdСonfidence);
            }
        }

        /// <summary>
        /// Defaults reads only the confidence constant from here; changing the other constants does
        /// not change Defaults.
        /// </summary>
        private static class Default
        {
            public const int DetectEveryFrame = 1;
            public const int MinimumDetectedFrames = 2;
            public const int MaximumDetectedFrames = 2;
            public const int MinimumLostFrames = 5;
            public const int MaxLostFrames = 5;
            public const float MinimumThresholdСonfidence = 0.85f;
        }
    }
}
