/*
 * Holds a vertical perspective setting as a percentage and turns it into a
 * VerticalPerspectiveTransform with a constant factor. The nested serializer stores IsEnabled as
 * an attribute and Vp as a parameter, taking missing values from Defaults.
 */
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает параметры вертикальной перспективы растрированного изображения и обеспечивает
    ///     сериализацию.
    /// </summary>
    public class VerticalPerspectiveTransformParameters : IImageTransformParameters<VerticalPerspectiveTransform>
    {
        public VerticalPerspectiveTransformParameters(bool isEnabled, decimal vp)
        {
            // Vp must be positive. Load passes stored values straight to this constructor, so a
            // stored zero or negative Vp is rejected on loading as well.
            Verify.Argument.IsPositive(vp, nameof(vp));

            IsEnabled = isEnabled;
            Vp = vp;
        }

        #region Properties

        public bool IsEnabled { get; }

        public decimal Vp { get; }

        public string TransformName => "VerticalPerspective";

        #endregion

        public VerticalPerspectiveTransform? GetTransform()
        {
            // 100 percent is the identity and produces no transform.
            // VerticalPerspectiveTransform.Prepare also returns early when the factor is exactly
            // 1.
            if (!IsEnabled || Vp == 100)
            {
                return null;
            }

            // Vp 150 gives a factor of 1.5, for which Prepare widens the bounds to (int)(width *
            // 1.5 + 0.5), so width 400 becomes 600. Vp 80 gives 0.8 and keeps the width.
            return new VerticalPerspectiveTransform(new ConstantTransformValueSpecification<float>((float) Vp / 100));
        }

        #region Serializer implementation.

        private sealed class SerializerImpl : IParametersSerializer<VerticalPerspectiveTransformParameters>
        {
            public VerticalPerspectiveTransformParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // IsEnabled is read as an attribute and Vp as a parameter, with Defaults supplying
                // either one when it is absent.
                return new VerticalPerspectiveTransformParameters(reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled), reader.TryReadParameter("Vp", Defaults.Vp));
            }

            public void Save(VerticalPerspectiveTransformParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
                writer.WriteParameter("Vp", parameters.Vp);
            }
        }

        [NotNull] public static IParametersSerializer<VerticalPerspectiveTransformParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults must also pass the positivity check, so they use 100, which is disabled and has
        /// no effect.
        /// </summary>
        [NotNull] public static VerticalPerspectiveTransformParameters Defaults { get; } = new VerticalPerspectiveTransformParameters(false, 100);

        #endregion
    }

    #endregion
}
