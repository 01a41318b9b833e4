using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    /// <summary>
    /// Represents a matrix of double values.
    /// </summary>
    public class DoubleMatrix : BaseMatrix<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleMatrix"/> class.
        /// </summary>
        public DoubleMatrix()
            : this(0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleMatrix"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        public DoubleMatrix(int width, int height)
            : base(width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleMatrix"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        public DoubleMatrix(int width, int height, double[] data)
            : base(width, height, data)
        {
        }

        /// <inheritdoc/>
        protected override BaseMatrix<double> CreateObjectCore(int width, int height) => new DoubleMatrix(width, height);

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        public new DoubleMatrix Clone() => (DoubleMatrix)base.Clone();

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        /// <param name="rect">Прямоугольник.</param>
        public new DoubleMatrix Clone(Rectangle rect) => (DoubleMatrix)base.Clone(rect);
    }
}
