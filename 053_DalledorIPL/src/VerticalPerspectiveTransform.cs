using Dalledor.IPL.Primitives;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает вертикальную перспективу в трансформированном растрированном изображении
    ///     и обеспечивает отображение координат.
    /// </summary>
    ///  <remarks>
    ///      ::m(1, 0) = m12 = dx * (vp - 1) / (2.0 * h);
    ///      ::m(1, 1) = m22 = vp;
    ///      ::m(1, 2) = m23 = dx * h * (1 - vp) / 2;
    ///      ::m(2, 1) = m32 = (vp - 1) / h;
    ///      Coordinates transformation equations (transform coordinates from input to output):
    ///          x' = (a11 * x + a12 * y + a13) / (a31 * x + a32 * y + 1);
    ///          y' = (a21 * x + a22 * y + a23) / (a31 * x + a32 * y + 1); 
    ///      Back coordinates transformation equations (transform coordinates from output to input):
    ///          x = (A11 * x' + A12 * y' + A13) / (A31 * x' + A32 * y' + 1);
    ///          y = (A21 * x' + A22 * y' + A23) / (A31 * x' + A32 * y' + 1); 
    /// </remarks>
    public class VerticalPerspectiveTransform : ISpatialImageTransform
    {
        /// <summary>
        /// Builds the forward and inverse vertical perspective maps from the current bounds and
        /// pushes them onto the context. A vp of exactly 1 pushes nothing.
        /// </summary>
        public void Prepare(SpatialTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // vp is read against the bounds left by earlier transforms, so the order in which
            // transforms are prepared affects the result.
            float vp = Vp.GetValue(context.BoundsTransformContext);
            if (vp == 1)
            {
                return;
            }

            TransformedImageBounds currentBounds = context.Bounds;
            // Both matrices take the last pixel index (width - 1, height - 1) as the extent, not
            // the pixel count.
            PerspectiveTransformDefinition transform = PerspectiveTransformDefinition.Vertical(currentBounds.Width - 1, currentBounds.Height - 1, vp);
            PerspectiveTransformDefinition inverseTransform = PerspectiveTransformDefinition.VerticalInverse(currentBounds.Width - 1, currentBounds.Height - 1, vp);
            // Only vp above 1 widens the output. A vp below 1 keeps the current width and narrows
            // the image inside it.
            if (vp > 1)
            {
                // The new width is scaled and rounded to the nearest integer. For example, width
                // 200 with vp 1.5 gives (int)300.5 = 300.
                currentBounds = new TransformedImageBounds(currentBounds.X, currentBounds.Y, (int)(currentBounds.Width * vp + 0.5f), currentBounds.Height);
            }

            // The modifier gets the inverse map, because it takes output coordinates back to input
            // coordinates.
            context.PushTransform(
                currentBounds,
                new PerspectiveCoordTransformer(transform, inverseTransform),
                new PerpectiveTransformedImageMapModifier(context, inverseTransform));
        }

        public VerticalPerspectiveTransform(ITransformValueSpecification<float> vp)
        {
            Verify.Argument.IsNotNull(vp, nameof(vp));

            Vp = vp;
        }

        #region Properties

        /// <summary>
        ///     Предоставляет параметр вертикальной перспективы.
        /// </summary>
        public ITransformValueSpecification<float> Vp { get; }

        #endregion
    }

    #endregion // CS
}
