using Dalledor.Primitives;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Описывает аффинное отображение координат трансформированного растрированного изображения
    ///     с указанием координат его центра.
    /// </summary>
    public class CenteredAffineTransform
    {
        #region Protected properties.

        /// <summary>
        ///     Предоставляет координату X точки центра трансформированного растрированного изображения.
        /// </summary>
        protected ITransformValueSpecification<float> CenterX { get; }

        /// <summary>
        ///     Предоставляет координату Y точки центра трансформированного растрированного изображения.
        /// </summary>
        protected ITransformValueSpecification<float> CenterY { get; }

        #endregion

        /// <summary>
        /// The centers are specifications evaluated on every GetMatrix call, so they track whatever
        /// bounds are current then. Null values throw here.
        /// </summary>
        public CenteredAffineTransform(ITransformValueSpecification<float> cx, ITransformValueSpecification<float> cy)
        {
            Verify.Argument.IsNotNull(cx, nameof(cx));
            Verify.Argument.IsNotNull(cy, nameof(cy));

            CenterX = cx;
            CenterY = cy;
        }
    }

    #endregion
}
