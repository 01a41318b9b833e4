using System.Drawing;
using Dalledor.Imaging;

namespace Dalledor.IPL
{

    /// <summary>
    ///     Представляет матрицу бинарных значений.
    /// </summary>
    public sealed class BinaryMatrix : BaseMatrix<bool>
    {

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="BinaryMatrix" />.
        /// </summary>
        public BinaryMatrix()
        {
        }
        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="BinaryMatrix" />.
        /// </summary>
        public BinaryMatrix(int width, int height)
            : base(width, height)
        {
        }
        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="BinaryMatrix" />.
        /// </summary>
        public BinaryMatrix(int width, int height, bool[] data)
            : base(width, height, data)
        {
        }

        /// <summary>
        ///     Создает новый объект, являющийся копией данной матрицы.
        /// </summary>
        public BinaryMatrix Clone(Rectangle rect)
        {
            // The copy has this matrix's full size, not the rectangle's; only the area inside rect
            // is copied in.
            BinaryMatrix ret = new BinaryMatrix(_width, _height);
            CopyTo(ret, rect);
            return ret;
        }

        /// <summary>
        /// Преобразует матрицу в матрицу содержащую значения яркости
        /// </summary>
        /// <param name="low">Значение яркости для false</param>
        /// <param name="high">Значение яркости для true</param>
        public Matrix ToMatrix(byte low, byte high)
        {
            // Each call builds a new Matrix: true becomes high and false low, so ToMatrix(0, 255)
            // gives a black and white mask.
            Matrix matrix = new Matrix(Width, Height);
            for (int i = 0; i < Data.Length; i++)
            {
                matrix.Data[i] = (Data[i] ? high : low);
            }
            return matrix;
        }
    }
}
