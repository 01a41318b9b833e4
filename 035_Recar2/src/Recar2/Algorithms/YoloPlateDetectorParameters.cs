/*
 * Holds a confidence threshold and an IoU threshold for YOLO plate detection, checking each
 * against bounds kept in the public Minimum and Maximum classes. The serializer stores each
 * threshold as a "Value" entry under its own name. Load passes the stored values through the
 * constructor, so an out-of-range value is rejected there rather than clamped.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class YoloPlateDetectorParameters
    {
        public float ConfidenceThreshold { get; }
        public float IouThreshold { get; }

        public YoloPlateDetectorParameters(float confidenceThreshold, float iouThreshold)
        {
            // The bounds are read at construction time. Minimum fields have no initializer, so
            // they start at 0, and the maximums start at 1. Because these fields are mutable
            // statics rather than constants, changing them affects only later constructions.
            Argument.IsInRange(Minimum.ConfidenceThreshold, confidenceThreshold, Maximum.ConfidenceThreshold, nameof(confidenceThreshold));
            Argument.IsInRange(Minimum.IouThreshold, iouThreshold, Maximum.IouThreshold, nameof(iouThreshold));

            ConfidenceThreshold = confidenceThreshold;
            IouThreshold = iouThreshold;
        }

        [NotNull]
        public static IParametersSerializer<YoloPlateDetectorParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Both values lie inside the initial 0..1 bounds.
        /// </summary>
        [NotNull]
        public static YoloPlateDetectorParameters Defaults { get; } = new(0.5f, 0.1f);

        public static class Maximum
        {
            public static float ConfidenceThreshold = 1.0f;
            public static float IouThreshold = 1.0f;
        }

        public static class Minimum
        {
            public static float ConfidenceThreshold;
            public static float IouThreshold;
        }

        private sealed class SerializerImpl : IParametersSerializer<YoloPlateDetectorParameters>
        {
            public YoloPlateDetectorParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                // The key strings are written literally and do not all match the property names;
                // for example, the IoU key is "IOUThreshold". Load and Save must keep identical
                // strings for stored values to round-trip.
                var confidenceThreshold = reader.TryReadParameter("ConfidenceThreshold", "Value",
                                                                  Defaults.ConfidenceThreshold);
                var iouThreshold = reader.TryReadParameter("IOUThreshold", "Value", Defaults.IouThreshold);

                return new YoloPlateDetectorParameters(confidenceThreshold, iouThreshold);
            }

            /// <summary>
            /// Writes the validated property values under the same key and "Value" pairs that Load
            /// reads.
            /// </summary>
            public void Save(YoloPlateDetectorParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter("ConfidenceThreshold", "Value", parameters.ConfidenceThreshold);
                writer.WriteParameter("IOUThreshold", "Value", parameters.IouThreshold);
            }
        }
    }
}
