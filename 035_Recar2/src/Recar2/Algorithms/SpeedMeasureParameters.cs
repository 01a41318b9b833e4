/*
 * Holds an immutable set of speed-measurement settings. These are the four corners of a
 * quadrilateral, given as separate X and Y coordinates, plus the real-world width and length of
 * that area, an enable flag and a measurement mode. Static preset instances supply fallback
 * values. A nested serializer reads and writes each property under a key equal to the property's
 * name. Load fills every missing key from the defaults instance its serializer was built with, so
 * GetSerializer lets callers choose which preset fills the gaps. Save writes all twelve values
 * under the same keys that Load reads.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class SpeedMeasureParameters
    {
        /// <summary>
        /// Returns the shared Serializer only when the argument is the very Defaults instance; this
        /// is a reference check, not a value comparison. Any other object gets a new serializer
        /// bound to it. Passing DefaultsFast or DefaultsTablet therefore creates a new serializer,
        /// even though both hold the same values as Defaults.
        /// </summary>
        public static IParametersSerializer<SpeedMeasureParameters> GetSerializer(SpeedMeasureParameters defaults)
        {
            // A null defaults object is rejected here, before the reference check.
            Argument.IsNotNull(defaults, nameof(defaults));

            if(ReferenceEquals(defaults, Defaults))
            {
                return Serializer;
            }
            return new SerializerImpl(defaults);
        }

        /// <summary>
        /// Stores the arguments as given, with no validation, so corners in any order and zero or
        /// negative area sizes are accepted. The X values come first and the Y values second, each
        /// in the order left-upper, right-upper, right-down, left-down.
        /// </summary>
        public SpeedMeasureParameters(
            float leftUpperPointX,
            float rightUpperPointX,
            float rightDownPointX,
            float leftDownPointX,
            float leftUpperPointY,
            float rightUpperPointY,
            float rightDownPointY,
            float leftDownPointY,
            float widthRealArea,
            float lengthRealArea,
            bool isEnabled,
            SpeedMeasureModeEnum speedMeasureMode)
        {
            LeftDownPointX = leftDownPointX;
            LeftUpperPointX = leftUpperPointX;
            RightDownPointX = rightDownPointX;
            RightUpperPointX = rightUpperPointX;
            LeftDownPointY = leftDownPointY;
            LeftUpperPointY = leftUpperPointY;
            RightDownPointY = rightDownPointY;
            RightUpperPointY = rightUpperPointY;
            WidthRealArea = widthRealArea;
            LengthRealArea = lengthRealArea;
            IsEnabled = isEnabled;
            SpeedMeasureMode = speedMeasureMode;
        }

        public float LeftUpperPointX { get; }
        public float RightUpperPointX { get; }
        public float RightDownPointX { get; }
        public float LeftDownPointX { get; }

        public float LeftUpperPointY { get; }
        public float RightUpperPointY { get; }
        public float RightDownPointY { get; }
        public float LeftDownPointY { get; }

        public float WidthRealArea { get; }
        public float LengthRealArea { get; }

        public bool IsEnabled { get; }

        public SpeedMeasureModeEnum SpeedMeasureMode { get; }

        /// <summary>
        /// Traced through the constructor, the corners are left-upper (0,0), right-upper (1,0),
        /// right-down (1,1) and left-down (0,1). This gives a unit square with a 1 by 1 real area,
        /// measurement disabled and mode InQuadrilateral.
        /// </summary>
        [NotNull]
        public static SpeedMeasureParameters Defaults { get; } =
            new SpeedMeasureParameters(0f, 1f, 1f, 0f, 0f, 0f, 1f, 1f, 1f, 1f, false, SpeedMeasureModeEnum.InQuadrilateral);

        /// <summary>
        /// Copies every value from Defaults and names the mode explicitly; the values equal those
        /// of Defaults. This relies on Defaults being set first, which holds because static
        /// initializers run in textual order.
        /// </summary>
        [NotNull]
        public static SpeedMeasureParameters DefaultsFast { get; } =
            new SpeedMeasureParameters(Defaults.LeftUpperPointX, Defaults.RightUpperPointX, Defaults.RightDownPointX, Defaults.LeftDownPointX,
                                       Defaults.LeftUpperPointY, Defaults.RightUpperPointY, Defaults.RightDownPointY, Defaults.LeftDownPointY,
                                       Defaults.WidthRealArea, Defaults.LengthRealArea, Defaults.IsEnabled, SpeedMeasureModeEnum.InQuadrilateral);

        /// <summary>
        /// Copies all values, including the mode, from Defaults, so it is a separate instance with
        /// identical values.
        /// </summary>
        [NotNull]
        public static SpeedMeasureParameters DefaultsTablet { get; } =
            new SpeedMeasureParameters(Defaults.LeftUpperPointX, Defaults.RightUpperPointX, Defaults.RightDownPointX, Defaults.LeftDownPointX,
                                       Defaults.LeftUpperPointY, Defaults.RightUpperPointY, Defaults.RightDownPointY, Defaults.LeftDownPointY,
                                       Defaults.WidthRealArea, Defaults.LengthRealArea, Defaults.IsEnabled, Defaults.SpeedMeasureMode);

        /// <summary>
        /// Must stay below Defaults. If it were initialized first, it would receive a null Defaults
        /// and fail the constructor's argument check.
        /// </summary>
        [NotNull]
        public static IParametersSerializer<SpeedMeasureParameters> Serializer { get; } = new SerializerImpl(Defaults);

        /// <summary>
        /// Keeps the fallback object whose values stand in for each key that the reader lacks.
        /// </summary>
        private sealed class SerializerImpl : IParametersSerializer<SpeedMeasureParameters>
        {
            public SerializerImpl(SpeedMeasureParameters defaults)
            {
                Argument.IsNotNull(defaults, nameof(defaults));

                Defaults = defaults;
            }

            [NotNull]
            private SpeedMeasureParameters Defaults { get; }

            /// <summary>
            /// Each read uses the property name as its key and the matching default as its
            /// fallback. The arguments follow the constructor's parameter order, so reordering
            /// these lines would silently swap coordinates.
            /// </summary>
            public SpeedMeasureParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, nameof(reader));

                return new SpeedMeasureParameters(
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.LeftUpperPointX), Defaults.LeftUpperPointX),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.RightUpperPointX), Defaults.RightUpperPointX),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.RightDownPointX), Defaults.RightDownPointX),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.LeftDownPointX), Defaults.LeftDownPointX),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.LeftUpperPointY), Defaults.LeftUpperPointY),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.RightUpperPointY), Defaults.RightUpperPointY),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.RightDownPointY), Defaults.RightDownPointY),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.LeftDownPointY), Defaults.LeftDownPointY),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.WidthRealArea), Defaults.WidthRealArea),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.LengthRealArea), Defaults.LengthRealArea),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.IsEnabled), Defaults.IsEnabled),
                    reader.TryReadParameter(nameof(SpeedMeasureParameters.SpeedMeasureMode), Defaults.SpeedMeasureMode));
            }

            /// <summary>
            /// Writes one entry per property, using the names that Load reads back; the bound
            /// defaults play no part here.
            /// </summary>
            public void Save(SpeedMeasureParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, nameof(parameters));
                Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(SpeedMeasureParameters.LeftUpperPointX), parameters.LeftUpperPointX);
                writer.WriteParameter(nameof(SpeedMeasureParameters.RightUpperPointX), parameters.RightUpperPointX);
                writer.WriteParameter(nameof(SpeedMeasureParameters.RightDownPointX), parameters.RightDownPointX);
                writer.WriteParameter(nameof(SpeedMeasureParameters.LeftDownPointX), parameters.LeftDownPointX);
                writer.WriteParameter(nameof(SpeedMeasureParameters.LeftUpperPointY), parameters.LeftUpperPointY);
                writer.WriteParameter(nameof(SpeedMeasureParameters.RightUpperPointY), parameters.RightUpperPointY);
                writer.WriteParameter(nameof(SpeedMeasureParameters.RightDownPointY), parameters.RightDownPointY);
                writer.WriteParameter(nameof(SpeedMeasureParameters.LeftDownPointY), parameters.LeftDownPointY);
                writer.WriteParameter(nameof(SpeedMeasureParameters.WidthRealArea), parameters.WidthRealArea);
                writer.WriteParameter(nameof(SpeedMeasureParameters.LengthRealArea), parameters.LengthRealArea);
                writer.WriteParameter(nameof(SpeedMeasureParameters.IsEnabled), parameters.IsEnabled);
                writer.WriteParameter(nameof(SpeedMeasureParameters.SpeedMeasureMode), parameters.SpeedMeasureMode);
            }
        }
    }
}
