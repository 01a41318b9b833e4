/*
 * Holds an immutable set of eight tuning values for the motion detection algorithm, a shared
 * Defaults instance, and a serializer that moves the set to and from object storage. Load builds a
 * new instance from eight keyed reads. Each read is given the matching Defaults value, and the
 * results go through the constructor, so stored values meet the same check as values passed in
 * directly. Save writes the same eight keys, so the key strings in both methods must stay
 * identical for a save followed by a load to give back the same values.
 */
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    //*******************************************************************************
    /// <summary>
    /// Параметры алгоритма выделения фона.
    /// </summary>
    //*******************************************************************************
    public class MotionDetectionAlgParameters
    {
        //*******************************************************************************
        public static IParametersSerializer<MotionDetectionAlgParameters> Serializer { get; } =
            new SerializerImpl();

        //*******************************************************************************
        public static MotionDetectionAlgParameters Defaults { get; } =
            new MotionDetectionAlgParameters(
                200,
                3f,
                0.5,
                3,
                1.2,
                7,
                0.05,
                0.95);

        //*******************************************************************************
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="kM">
        /// Количество кадров, по которым рассчитывается оценка фона.
        /// </param>
        /// <param name="aMotion">
        /// Пороговое расстояние для выделения объекта.
        /// </param>
        /// <param name="inertiaCoefficient">
        /// Коэффициент инерционности.
        /// </param>
        /// <param name="inertiaFramesCount">
        /// Количество кадров, между которые действует инерциия.
        /// </param>
        /// <param name="aM">
        /// Количество сегментов фона для выделения маркантных областей.
        /// </param>
        //*******************************************************************************
        public MotionDetectionAlgParameters(
            int kM,
            double aMotion,
            double inertiaCoefficient,
            int inertiaFramesCount,
            double aM,
            int specialPointThresholdAddition,
            double coefMinThreshold,
            double coefMaxThreshold)
        {
            // Only InertiaFramesCount is checked. Every other argument is stored exactly as given,
            // including a negative KM or a CoefMinThreshold above CoefMaxThreshold, so callers and
            // Load must supply sensible values themselves.
            Argument.IsNotNegative(inertiaFramesCount, nameof(inertiaFramesCount));
            // All properties are get-only and set only here, so an instance never changes after
            // construction. That lets the single shared Defaults object be handed to every caller
            // without copying.
            KM = kM;
            AMotion = aMotion;
            InertiaCoefficient = inertiaCoefficient;
            InertiaFramesCount = inertiaFramesCount;
            AM = aM;
            SpecialPointThresholdAddition = specialPointThresholdAddition;
            // The two threshold coefficients are kept as separate values with no ordering enforced
            // between them. The defaults give 0.05 for the minimum and 0.95 for the maximum.
            CoefMinThreshold = coefMinThreshold;
            CoefMaxThreshold = coefMaxThreshold;
        }

        //*******************************************************************************
        /// <summary>
        /// Количество кадров, по которым рассчитывается оценка фона.
        /// </summary>
        //*******************************************************************************
        public int KM { get; }
        //*******************************************************************************
        /// <summary>
        /// Пороговое расстояние для выделения объекта.
        /// </summary>
        //*******************************************************************************
        public double AMotion { get; }
        //*******************************************************************************
        /// <summary>
        /// Коэффициент инерционности.
        /// </summary>
        //*******************************************************************************
        public double InertiaCoefficient { get; }
        //*******************************************************************************
        /// <summary>
        /// Количество кадров, между которые действует инерциия.
        /// </summary>
        //*******************************************************************************
        public int InertiaFramesCount { get; }
        //*******************************************************************************
        /// <summary>
        /// Количество сегментов фона для выделения маркантных областей.
        /// </summary>
        //*******************************************************************************
        public double AM { get; }

        //*******************************************************************************
        /// <summary>
        /// Добавка к порогу при вычислении специальных точек.
        /// </summary>
        //*******************************************************************************
        public int SpecialPointThresholdAddition { get; }

        //*******************************************************************************
        /// <summary>
        /// Минимальная пороговый коэффициент
        /// </summary>
        //*******************************************************************************
        public double CoefMinThreshold { get; }

        //*******************************************************************************
        /// <summary>
        /// Максимальная пороговый коэффициент
        /// </summary>
        //*******************************************************************************
        public double CoefMaxThreshold { get; }

        //*******************************************************************************
        /// <summary>
        /// Сериализация параметров алгоритма.
        /// </summary>
        //*******************************************************************************
        private sealed class SerializerImpl : IParametersSerializer<MotionDetectionAlgParameters>
        {
            //*******************************************************************************
            public MotionDetectionAlgParameters Load(IObjectStorageReader reader)
            {
                // SerializerImpl has no fields and Load reads no instance state, so the one static
                // Serializer instance can serve every caller.
                Argument.IsNotNull(reader, nameof(reader));
                // Arguments follow constructor order, and each default comes from the Defaults
                // property of the same name, so its type matches the constructor parameter it
                // feeds. For example, Defaults.KM is an int and feeds kM. Defaults.AMotion is a
                // double even though Defaults was built with 3f, because that float widens to 3.0
                // when passed to the double parameter.
                return new MotionDetectionAlgParameters(
                    reader.TryReadParameter("KM", Defaults.KM),
                    reader.TryReadParameter("AMotion", Defaults.AMotion),
                    reader.TryReadParameter("InertiaCoefficient", Defaults.InertiaCoefficient),
                    reader.TryReadParameter("InertiaFramesCount", Defaults.InertiaFramesCount),
                    reader.TryReadParameter("AM", Defaults.AM),
                    reader.TryReadParameter("SpecialPointThresholdAddition", Defaults.SpecialPointThresholdAddition),
                    reader.TryReadParameter("CoefMinThreshold", Defaults.CoefMinThreshold),
                    reader.TryReadParameter("CoefMaxThreshold", Defaults.CoefMaxThreshold));
            }

            //*******************************************************************************
            public void Save(MotionDetectionAlgParameters parameters, IObjectStorageWriter writer)
            {
                // Both inputs are checked up front, before any WriteParameter call reaches the
                // writer.
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));
                // Keys and their order mirror Load. If a key is renamed here without the same
                // change in Load, Load will no longer ask for the value written under that key.
                writer.WriteParameter("KM", parameters.KM);
                writer.WriteParameter("AMotion", parameters.AMotion);
                writer.WriteParameter("InertiaCoefficient", parameters.InertiaCoefficient);
                // InertiaFramesCount is written as the int held by the instance, which is the same
                // type Load expects when it reads the value back with an int default.
                writer.WriteParameter("InertiaFramesCount", parameters.InertiaFramesCount);
                writer.WriteParameter("AM", parameters.AM);
                writer.WriteParameter("SpecialPointThresholdAddition", parameters.SpecialPointThresholdAddition);
                // The minimum and maximum coefficients are written independently, so a stored pair
                // is read back as-is with no check between them.
                writer.WriteParameter("CoefMinThreshold", parameters.CoefMinThreshold);
                writer.WriteParameter("CoefMaxThreshold", parameters.CoefMaxThreshold);
            }
        }
    }
}
