using System;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    /// <summary>
    /// Represents a matrix of binary data.
    /// </summary>
    [Serializable]
    public sealed class BinaryMatrix : BaseMatrix<bool>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryMatrix"/> class.
        /// </summary>
        public BinaryMatrix()
            : this(0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryMatrix"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        /// <param name="data">Data</param>
        public BinaryMatrix(int width, int height, bool[] data = null)
            : base(width, height, data ?? new bool[width * height])
        {
        }

        /// <inheritdoc/>
        protected override BaseMatrix<bool> CreateObjectCore(int width, int height) => new BinaryMatrix(width, height);

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        public new BinaryMatrix Clone() => (BinaryMatrix)base.Clone();

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        /// <param name="rect">Прямоугольник.</param>
        public new BinaryMatrix Clone(Rectangle rect) => (BinaryMatrix)base.Clone(rect);

        /// <summary>
        /// Converts matrix data of <see cref="bool"/> type to <see cref="byte"/> format.
        /// </summary>
        public void CopyTo<T>(BaseMatrix<T> destination, T @false, T @true) where T : unmanaged
        {
            Verify.Argument.IsNotNull(destination, nameof(destination));

            destination.Resize(Width, Height);

            for (int i = 0; i < Data.Length; i++)
            {
                destination.Data[i] = Data[i] ? @true : @false;
            }
        }
    }
}
