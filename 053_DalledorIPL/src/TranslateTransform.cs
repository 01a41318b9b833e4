/*
 * Turns a percentage offset setting into a translation matrix. TranslateImageTransformParameters
 * keeps X and Y as percentages, and GetTransform pairs them as fractions with the source width and
 * height. TranslateImageTransform.GetMatrix evaluates both offsets against a
 * BoundsTransformContext and builds the matrix. The nested serializer stores IsEnabled as an
 * attribute and the offsets as parameters, using Defaults for missing entries.
 */
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает смещение в трансформированном растрированном изображении
    ///     и обеспечивает отображение координат.
    /// </summary>
    /// <remarks>
    ///     :: m(0, 2) = dx;
    ///     :: m(1, 2) = dy;
    /// </remarks>
    public class TranslateImageTransform : IAffineImageTransform
    {
        public TranslateImageTransform(ITransformValueSpecification<float> x, ITransformValueSpecification<float> y)
        {
            Verify.Argument.IsNotNull(x, nameof(x));
            Verify.Argument.IsNotNull(y, nameof(y));

            X = x;
            Y = y;
        }

        #region Properties

        /// <summary>
        ///     Предоставляет смещение по X.
        /// </summary>
        public ITransformValueSpecification<float> X { get; }

        /// <summary>
        ///     Предоставляет смещение по Y.
        /// </summary>
        public ITransformValueSpecification<float> Y { get; }

        #endregion
        
        #region	IAffineImageTransform implementation.

        public Matrix3x3? GetMatrix(BoundsTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // Both offsets are evaluated against the given context, so relative specifications
            // follow the sizes that context reports.
            float x = X.GetValue(context);
            float y = Y.GetValue(context);

            if (x == 0 && y == 0)
            {
                // A zero offset on both axes returns null rather than an identity matrix.
                return null;
            }

            return Matrix3x3.Translate(x, y);
        }
        #endregion
    }

    #endregion

    public class TranslateImageTransformParameters : IImageTransformParameters<TranslateImageTransform>
    {
        public TranslateImageTransformParameters(bool isEnabled, decimal x, decimal y)
        {
            IsEnabled = isEnabled;
            X = x;
            Y = y;
        }

        public string TransformName => "Translate";

        public bool IsEnabled { get; }

        public decimal X { get; }

        public decimal Y { get; }

        public TranslateImageTransform? GetTransform()
        {
            // Disabled settings, or zero on both axes, create no transform. A nonzero value on one
            // axis is enough to produce one.
            if (!IsEnabled || (X == 0 && Y == 0))
            {
                return null;
            }

            // Dividing by 100 turns each percentage into a fraction: X 10 and Y -5 give 0.1 paired
            // with RelativeTo.SourceWidth and -0.05 paired with RelativeTo.SourceHeight.
            return new TranslateImageTransform(new RelativeTransformValueSpecification((float) X / 100, RelativeTo.SourceWidth), new RelativeTransformValueSpecification((float) Y / 100, RelativeTo.SourceHeight));
        }

        #region	Serializer implementation.

        private sealed class SerializerImpl : Dalledor.AppServices.IParametersSerializer<TranslateImageTransformParameters>
        {
            public TranslateImageTransformParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // Each entry falls back to its value in Defaults, so a missing Y loads as 0.
                return new TranslateImageTransformParameters(reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled), reader.TryReadParameter("X", Defaults.X), reader.TryReadParameter("Y", Defaults.Y));
            }

            public void Save(TranslateImageTransformParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
                writer.WriteParameter("X", parameters.X);
                writer.WriteParameter("Y", parameters.Y);
            }
        }

        public static Dalledor.AppServices.IParametersSerializer<TranslateImageTransformParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults are disabled with zero offsets, which GetTransform would skip anyway.
        /// </summary>
        public static TranslateImageTransformParameters Defaults { get; } = new TranslateImageTransformParameters(false, 0, 0);

        #endregion
    }
}
