/*
 * Turns a percentage scale setting into a scaling matrix about a centre point.
 * ScaleImageTransformParameters keeps ScaleX and ScaleY as percentages, and GetTransform converts
 * them to factors paired with the midpoint of the current bounds. ScaleImageTransform.GetMatrix
 * evaluates all four values against a BoundsTransformContext to build the matrix. The nested
 * serializer stores IsEnabled as an attribute and both scales as parameters, falling back to
 * Defaults for missing entries.
 */
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает масштабирование изображения и обеспечивает отображение координат.
    /// </summary>
    /// <remarks>
    ///     ::m(0, 0) = scale_x;
    ///     ::m(1, 1) = scale_y;
    ///     ::m(0, 2) = cx - scale_x * cx;
    ///     ::m(1, 2) = cy - scale_y * cy;
    /// </remarks>
    public class ScaleImageTransform : CenteredAffineTransform, IAffineImageTransform
    {
        public ScaleImageTransform(ITransformValueSpecification<float> scaleX, ITransformValueSpecification<float> scaleY, ITransformValueSpecification<float> cx, ITransformValueSpecification<float> cy) : base(cx, cy)
        {
            Verify.Argument.IsNotNull(scaleX, nameof(scaleX));
            Verify.Argument.IsNotNull(scaleY, nameof(scaleY));

            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        #region Properties

        /// <summary>
        ///     Предоставляет масштаб по X.
        /// </summary>
        public ITransformValueSpecification<float> ScaleX { get; }

        /// <summary>
        ///     Предоставляет масштаб по Y.
        /// </summary>
        public ITransformValueSpecification<float> ScaleY { get; }

        #endregion
        
        #region IAffineImageTransform implementation.

        public Matrix3x3? GetMatrix(BoundsTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // Both factors are evaluated from the context on every call. The remarks show the
            // translation terms cx - scale_x * cx and cy - scale_y * cy, which keep the centre
            // point fixed while everything around it scales.
            float sx = ScaleX.GetValue(context);
            float sy = ScaleY.GetValue(context);
            if (sx == 1 && sy == 1)
            {
                // Only a factor of exactly 1 on both axes counts as no scaling. In that case null
                // is returned instead of an identity matrix.
                return null;
            }

            return Matrix3x3.Scale(sx, sy, CenterX.GetValue(context), CenterY.GetValue(context));
        }

        #endregion
    }

    #endregion

    public class ScaleImageTransformParameters : IImageTransformParameters<ScaleImageTransform>
    {
        public ScaleImageTransformParameters(bool isEnabled, decimal scaleX, decimal scaleY)
        {
            IsEnabled = isEnabled;
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public string TransformName => "Scale";

        public bool IsEnabled { get; }

        public decimal ScaleX { get; }

        public decimal ScaleY { get; }

        public ScaleImageTransform? GetTransform()
        {
            // 100 percent on both axes is the identity, so no transform is created. A single axis
            // at 100 still produces a transform.
            if (!IsEnabled || (ScaleX == 100 && ScaleY == 100))
            {
                return null;
            }

            // Dividing by 100 turns a percentage into a factor: ScaleX 150 and ScaleY 50 give 1.5
            // and 0.5, centred on the midpoint of the current bounds. A value of 0 percent is not
            // rejected here and yields a factor of 0.
            return new ScaleImageTransform(TransformValueSpecification.Create<float>((float) ScaleX / 100), TransformValueSpecification.Create<float>((float) ScaleY / 100), TransformValueSpecification.CenterX, TransformValueSpecification.CenterY);
        }

        #region	Serializer implementation.

        private sealed class SerializerImpl : Dalledor.AppServices.IParametersSerializer<ScaleImageTransformParameters>
        {
            public ScaleImageTransformParameters Load(Storage.IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // Each entry falls back to its value in Defaults, so a stored record without
                // ScaleY loads with ScaleY 100.
                return new ScaleImageTransformParameters(reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled), reader.TryReadParameter("ScaleX", Defaults.ScaleX), reader.TryReadParameter("ScaleY", Defaults.ScaleY));
            }

            public void Save(ScaleImageTransformParameters parameters, Storage.IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
                writer.WriteParameter("ScaleX", parameters.ScaleX);
                writer.WriteParameter("ScaleY", parameters.ScaleY);
            }
        }

        public static Dalledor.AppServices.IParametersSerializer<ScaleImageTransformParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults are disabled at 100 percent on both axes, which GetTransform would also treat
        /// as no scaling.
        /// </summary>
        public static ScaleImageTransformParameters Defaults { get; } = new ScaleImageTransformParameters(false, 100, 100);

        #endregion
    }
}
