using Dalledor.IPL.Primitives;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Gradient.
    /// </summary>
    public sealed class HVGradient
    {
        /// <summary>
        ///     Инициализирует экземпляр типа <see cref="HVGradient"/>.
        /// </summary>
        /// <param name="horizontal">Горизонтальный градиент.</param>
        /// <param name="vertical">Вертикальный градиент.</param>
        public HVGradient(BaseMatrix<double> horizontal, BaseMatrix<double> vertical)
        {
            Argument.IsNotNull(horizontal, nameof(horizontal));
            Argument.IsNotNull(vertical, nameof(vertical));
            // Only the total lengths are compared. Width and Height are taken from the horizontal
            // matrix, so both matrices must share one shape for a flat index to mean the same
            // pixel.
            Argument.IsTrue(horizontal.Data.Length == vertical.Data.Length, nameof(horizontal));

            Height = horizontal.Height;
            Width = horizontal.Width;

            Horizontal = horizontal;
            Vertical = vertical;
        }

        /// <summary>
        ///     Получает высоту векторного поля
        /// </summary>
        public int Height { get; }

        /// <summary>
        ///     Получает ширину векторного поля
        /// </summary>
        public int Width { get; }

        /// <summary>
        ///     Горизонтальный градиент.
        /// </summary>
        public BaseMatrix<double> Horizontal { get; }

        /// <summary>
        ///     Вертикальный градиент.
        /// </summary>
        public BaseMatrix<double> Vertical { get; }
    }
}
