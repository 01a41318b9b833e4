using Dalledor.Imaging;
using Dalledor.Primitives;
using System;

namespace Dalledor.IPL
{
    /// <summary>
    /// Двумерная дискретная маска линейного пространственного фильтра.
    /// </summary>
    public sealed class Filter : Primitives.DoubleMatrix
    {
        /// <summary>
        /// Минимальный размер маски фильтра.
        /// </summary>
        public const int MinFilterSize = 1;

        /// <summary>
        /// Максимальный размер маски фильтра.
        /// </summary>
        public const int MaxFilterSize = 17;

        /// <summary>
        /// Инициализирует новый экземпляр класса Filter.
        /// </summary>
        public Filter() : this(1, 1)
        {

        }

        /// <summary>
        /// Инициализирует новый экземпляр класса Filter.
        /// </summary>
        public Filter(int width, int height) : base(width, height)
        {
            // Both sides of the mask must lie in [1, 17] and be odd, so that the mask has a centre
            // pixel.
            if (width < MinFilterSize || width > Filter.MaxFilterSize ||
            height < Filter.MinFilterSize || height > MaxFilterSize)
            {
                throw new ArgumentOutOfRangeException("width, height", "Размеры маски фильтра должны быть " +
                    "в пределах [" + MinFilterSize + "," + MaxFilterSize + "]");
            }

            // Here the message and the parameter name are passed in the reverse order to the
            // overload below.
            if ((width % 2) == 0)
                throw new ArgumentException("width", "Значение width должно быть нечетным.");

            if ((height % 2) == 0)
                throw new ArgumentException("height", "Значение height должно быть нечетным.");
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса Filter.
        /// </summary>
        public Filter(int width, int height, double[] data) :
        base(width, height, data)
        {
            // The base constructor receives data before this check runs, so a null array reaches
            // the base first.
            Verify.Argument.IsNotNull(data, "data");

            if (width < MinFilterSize || width > Filter.MaxFilterSize ||
            height < Filter.MinFilterSize || height > MaxFilterSize)
            {
                throw new ArgumentOutOfRangeException("width, height", "Размеры маски фильтра должны быть " +
                    "в пределах [" + MinFilterSize + "," + MaxFilterSize + "]");
            }

            if ((width % 2) == 0)
                throw new ArgumentException("Значение width должно быть нечетным", "width");

            if ((height % 2) == 0)
                throw new ArgumentException("Значение height должно быть нечетным", "height");
        }

        /// <summary>
        /// Создает копию экземпляра Filter.
        /// </summary>
        /// <returns>Копия экземпляра Filter типа Filter.</returns>
        public new Filter Clone(Rectangle rect)
        {
            // The copy keeps the full Width and Height. Only the region given by rect is copied
            // in, and the rest keeps the new filter's initial contents.
            Filter filter = new Filter(Width, Height);
            CopyTo(filter, rect);

            return filter;
        }
    }
}
