using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Параметры обнаружения автомобиля по колесу.
    /// </summary>
    public class VehicleDetectorParameters
    {
        /// <summary>
        /// Bounds for configuring the settings. Threshold spans −1..1 and both frame counts span
        /// 0..1000.
        /// </summary>
        public static class Minimum
        {
            public static double Threshold = -1.0;
            public static int DetectedFrameCount = 0;
            public static int NonDetectedFrameCount = 0;
        }

        public static class Maximum
        {
            public static double Threshold = 1.0;
            public static int DetectedFrameCount = 1000;
            public static int NonDetectedFrameCount = 1000;
        }

        /// <summary>
        ///     Serializer parameter class.
        /// </summary>
        public static IParametersSerializer<VehicleDetectorParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        ///     Default parameter class.
        /// </summary>
        public static VehicleDetectorParameters Defaults { get; } =
            new VehicleDetectorParameters(
                threshold: -0.15,
                detectedFrameCount: 2,
                nonDetectedFrameCount: 4
            );

        /// <summary>
        ///     Инициализирует экземпляр типа <see cref="VehicleDetectorParameters"/>.
        /// </summary>
        /// <param name="threshold">Уровень срабатывания.</param>
        /// <param name="detectedFrameCount">Количество кадров с объектом.</param>
        /// <param name="nonDetectedFrameCount">Количество кадров без объекта.</param>
        public VehicleDetectorParameters(double threshold, int detectedFrameCount, int nonDetectedFrameCount)
        {
            Threshold = threshold;
            DetectedFrameCount = detectedFrameCount;
            NonDetectedFrameCount = nonDetectedFrameCount;
        }

        /// <summary>
        ///     Пороговый уровень обнаружения колеса.
        /// </summary>
        public double Threshold { get; }

        /// <summary>
        ///     Количество кадров подряд с обнаруженным объектом.
        /// </summary>
        public int DetectedFrameCount { get; }

        /// <summary>
        ///     Количество кадров подряд без обнаруженного объекта.
        /// </summary>
        public int NonDetectedFrameCount { get; }

        /// <summary>
        ///     Класс сериализации параметров фазы.
        /// </summary>
        private sealed class SerializerImpl : IParametersSerializer<VehicleDetectorParameters>
        {
            /// <summary>
            ///     Загружает значения параметров фазы.
            /// </summary>
            /// <param name="reader">Читатель хранилища параметров.</param>
            /// <returns>Значения параметров фазы.</returns>
            public VehicleDetectorParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // A key missing from storage falls back to the default for that setting. Keys come
                // from nameof, so renaming a property changes its stored key.
                var parameters = new VehicleDetectorParameters(
                    reader.TryReadParameter(nameof(Threshold), Defaults.Threshold),
                    reader.TryReadParameter(nameof(DetectedFrameCount), Defaults.DetectedFrameCount),
                    reader.TryReadParameter(nameof(NonDetectedFrameCount), Defaults.NonDetectedFrameCount)
                );
                return parameters;
            }

            /// <summary>
            ///     Сохраняет значения параметров фазы.
            /// </summary>
            /// <param name="parameters">Значения параметров фазы.</param>
            /// <param name="writer">Писатель хранилища параметров.</param>
            public void Save(VehicleDetectorParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(Threshold), parameters.Threshold);
                writer.WriteParameter(nameof(DetectedFrameCount), parameters.DetectedFrameCount);
                writer.WriteParameter(nameof(NonDetectedFrameCount), parameters.NonDetectedFrameCount);
            }
        }
    }
}
