using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    /// <summary>
    /// Represents a matrix of integer labels.
    /// </summary>
    public sealed class LabelMatrix : BaseMatrix<int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelMatrix"/> class.
        /// </summary>
        public LabelMatrix()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelMatrix"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        public LabelMatrix(int width, int height)
            : base(width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelMatrix"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        /// <param name="data">Данные матрицы.</param>
        public LabelMatrix(int width, int height, int[] data)
            : base(width, height, data)
        {
        }

        /// <inheritdoc/>
        protected override BaseMatrix<int> CreateObjectCore(int width, int height) => new LabelMatrix(width, height);
    }
}
