using Dalledor.Imaging;

namespace Dalledor.IPL
{

    /// <summary>
    ///     Представляет матрицу ID для выделенных объектов.
    /// </summary>
    public sealed class LabelMatrix : BaseMatrix<int>
    {

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="LabelMatrix" />.
        /// </summary>
        public LabelMatrix()
        {
        }
        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="LabelMatrix" />.
        /// </summary>
        public LabelMatrix(int width, int height)
            : base(width, height)
        {
        }
        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="LabelMatrix" />.
        /// </summary>
        public LabelMatrix(int width, int height, int[] data)
            : base(width, height, data)
        {
        }
    }
}
