#region Using

using Dalledor.Imaging;
using Dalledor;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Предварительная обработка яркостного изображения
    /// </summary>
    public sealed class PreProcessAlg
    {
        /// <summary>
        ///     Значения по умолчанию для <see cref="PreProcessAlg" />.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            ///     Значение по умолчанию параметра  <see cref="DiffBright2NeighboringPixels" />.
            /// </summary>
            public const int DiffBright2NeighboringPixels = 8;
        }

        /// <summary>
        ///     Разница яркости соседних пикселей, меньше которой они считаются равными, по умолчанию = 8
        /// </summary>
        public int DiffBright2NeighboringPixels { get; set; }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="PreProcessAlg" />.
        /// </summary>
        public PreProcessAlg() { SetDefaults(); }

        /// <summary>
        ///     Метод вернет для всех параметров параметры по умолчанию.
        /// </summary>
        public void SetDefaults() { DiffBright2NeighboringPixels = Defaults.DiffBright2NeighboringPixels; }

        /// <summary>
        ///     Удаление горизонтальных линий
        /// </summary>
        /// <param name="matrix">
        ///     Яркостное изо.р
        /// </param>
        /// <param name="erase">
        ///     Яркость закраски прямых
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///     Аргумент <paramref name="matrix" /> равен <see langword="null" />.
        /// </exception>
        public void RemoveStraightLines([NotNull] Matrix matrix, byte erase)
        {
            Argument.IsNotNull(matrix, nameof(matrix));

            byte[] data = matrix.Data;
            // A run of similar pixels counts as a line once it reaches half the matrix height, so
            // the threshold scales with image size.
            int halfHeight = matrix.Height / 2;

            int neighborCount = 0; // количество соседних пикселей
            int borderStartPixel = 0; // начало закрашиваемого участка
            // Reads the first byte, so an empty matrix throws here.
            byte previous = data[0]; // предыдущий элемент

            // The data is scanned as one flat row-major array, so runs continue across row ends
            // into the next row.
            for (int i = 1; i < data.Length; i++)
            {
                byte value = data[i];
                int diff = previous - value;

                // если пиксели "равны" по яркости, то увеличиваем счетчик
                // иначе, начинаем новую последовательность
                if (diff > -DiffBright2NeighboringPixels && diff < DiffBright2NeighboringPixels)
                {
                    neighborCount++;
                }
                else
                {
                    neighborCount = 0;
                    borderStartPixel = i;
                }

                previous = value;

                // если последовательность найдена, закрашиваем линию
                if (neighborCount >= halfHeight)
                {
                    // Paints only up to i-1; pixel i itself is left and becomes the start of the
                    // next painted stretch.
                    for (int k = borderStartPixel; k < i; k++)
                    {
                        data[k] = erase;
                    }

                    // neighborCount is not reset, so every following similar pixel paints one more
                    // byte until the run breaks.
                    borderStartPixel = i;
                }
            }
        }
    }
}
