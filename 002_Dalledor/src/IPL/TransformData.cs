namespace Dalledor.IPL
{
    /// <summary>
    /// Данные преобразования: матрица позиций и разрешение матрицы.
    /// </summary>
    public sealed class TransformData
    {
        /// <summary>
        /// Структура для описания позиции (координаты дробные).
        /// </summary>
        public readonly struct Point
        {
            /// <summary>
            /// Позиция по оси X (дробное значение).
            /// </summary>
            public readonly double X;

            /// <summary>
            /// Позиция по оси Y (дробное значение).
            /// </summary>
            public readonly double Y;

            /// <summary>
            /// Инициализирует новый экземпляр указанными координатами.
            /// </summary>
            /// <param name="x">Позиция по оси X.</param>
            /// <param name="y">Позиция по оси Y.</param>
            public Point(double x, double y)
            {
                X = x;
                Y = y;
            }

            public override string ToString()
            {
                return string.Format("X={0}, Y={1}", X, Y);
            }
        }

        /// <summary>
        /// Позиции.
        /// </summary>
        public Point[] Data { get; }

        /// <summary>
        /// Ширина.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Высота.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Возвращает ссылку на точку с указанными координатами.
        /// </summary>
        /// <param name="x">Позиция по оси X.</param>
        /// <param name="y">Позиция по оси Y.</param>
        /// <returns>Ссылка на точку с указанными координатами.</returns>
        public ref Point this[int x, int y] { get => ref Data[y * Width + x]; }

        /// <summary>
        /// Инициализирует новый экземпляр, заполняя позиции координатами пикселей.
        /// </summary>
        /// <param name="width">Ширина.</param>
        /// <param name="height">Высота.</param>
        public TransformData(int width, int height)
        {
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));

            Width = width;
            Height = height;

            // Stored row-major, one point per output pixel, with point (x, y) at y * Width + x. A
            // zero width or height gives an empty array.
            Data = new TransformData.Point[width * height];

            // Each point starts at its own pixel, so an unmodified transform copies the image:
            // zero fractions make SRB 65536 and the other weights 0.
            InitialFillMatrix();
        }

        private void InitialFillMatrix()
        {
            int index = 0;
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    // Callers replace individual points in place through the ref indexer.
                    Data[index] = new TransformData.Point(x, y);
                    index++;
                }
            }
        }
    }
}
