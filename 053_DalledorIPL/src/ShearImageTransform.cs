/*
 * Turns a percentage shear setting into a shear matrix about a centre point.
 * ShearImageTransformParameters keeps ShearX and ShearY as percentages, and GetTransform divides
 * them into factors paired with the midpoint of the current bounds. ShearImageTransform.GetMatrix
 * evaluates the factors and centre against a BoundsTransformContext and builds the matrix. The
 * nested serializer stores IsEnabled as an attribute and both factors as parameters, with Defaults
 * filling in missing entries.
 */
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает скос в трансформированном растрированном изображении
    ///     и обеспечивает отображение координат.
    /// </summary>
    /// <remarks>
    ///     :: m(0, 0) = 1;
    ///     :: m(0, 1) = shx;
    ///     :: m(1, 0) = shy;
    ///     :: m(1, 1) = 1;
    ///     :: m(0, 2) = cx - shx * cy;
    ///     :: m(1, 2) = cy - shy * cx;
    /// </remarks>
    public class ShearImageTransform : CenteredAffineTransform, IAffineImageTransform
    {
        public ShearImageTransform(ITransformValueSpecification<float> shearX, ITransformValueSpecification<float> shearY, ITransformValueSpecification<float> cx, ITransformValueSpecification<float> cy) : base(cx, cy)
        {
            Verify.Argument.IsNotNull(shearX, nameof(shearX));
            Verify.Argument.IsNotNull(shearY, nameof(shearY));

            ShearX = shearX;
            ShearY = shearY;
        }

        #region Properties

        /// <summary>
        ///     Предоставляет скос по X.
        /// </summary>
        public ITransformValueSpecification<float> ShearX { get; }

        /// <summary>
        ///     Предоставляет скос по Y.
        /// </summary>
        public ITransformValueSpecification<float> ShearY { get; }

        #endregion
        
        #region IAffineImageTransform implementation.

        public Matrix3x3? GetMatrix(BoundsTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // Both factors and the centre are read from the context on each call, so the matrix
            // follows the current bounds. The remarks list the translation terms that place the
            // shear around cx and cy.
            float shx = ShearX.GetValue(context);
            float shy = ShearY.GetValue(context);
            if (shx == 0 && shy == 0)
            {
                // A shear of zero on both axes returns null rather than an identity matrix. Only
                // one axis at zero still produces a matrix.
                return null;
            }

            return Matrix3x3.Shear(shx, shy, CenterX.GetValue(context), CenterY.GetValue(context));
        }

        #endregion
    }

    #endregion

    public class ShearImageTransformParameters : IImageTransformParameters<ShearImageTransform>
    {
        public ShearImageTransformParameters(bool isEnabled, decimal shearX, decimal shearY)
        {
            IsEnabled = isEnabled;
            ShearX = shearX;
            ShearY = shearY;
        }

        public string TransformName => "Shear";

        #region	Properties

        public bool IsEnabled { get; }
        public decimal ShearX { get; }
        public decimal ShearY { get; }

        #endregion

        public ShearImageTransform? GetTransform()
        {
            // Disabled settings, or zero on both axes, create no transform.
            if (!IsEnabled || (ShearX == 0 && ShearY == 0))
            {
                return null;
            }

            // Dividing by 100 turns a percentage into a factor: ShearX 25 and ShearY -10 give 0.25
            // and -0.1. The centre comes from the shared CenterX and CenterY specifications.
            return new ShearImageTransform(TransformValueSpecification.Create<float>((float) ShearX / 100), TransformValueSpecification.Create<float>((float) ShearY / 100), TransformValueSpecification.CenterX, TransformValueSpecification.CenterY);
        }

        private sealed class SerializerImpl : Dalledor.AppServices.IParametersSerializer<ShearImageTransformParameters>
        {
            public ShearImageTransformParameters Load(Storage.IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // IsEnabled is read as an attribute and the two factors as parameters, each
                // defaulting to its value in Defaults when absent. Save writes the same three
                // names.
                return new ShearImageTransformParameters(reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled), reader.TryReadParameter("ShearX", Defaults.ShearX), reader.TryReadParameter("ShearY", Defaults.ShearY));
            }

            public void Save(ShearImageTransformParameters parameters, Storage.IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
                writer.WriteParameter("ShearX", parameters.ShearX);
                writer.WriteParameter("ShearY", parameters.ShearY);
            }
        }

        public static Dalledor.AppServices.IParametersSerializer<ShearImageTransformParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults are disabled with zero shear, which GetTransform would also skip.
        /// </summary>
        public static ShearImageTransformParameters Defaults { get; } = new ShearImageTransformParameters(false, 0, 0);
    }
}
