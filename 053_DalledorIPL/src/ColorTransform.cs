using Dalledor.Imaging;

namespace Dalledor.IPL
{
    /// <summary>
    /// Статический класс, содержащий методы для преобразований цвета над изображенями.
    /// </summary>
    public static class ColorTransform
    {
        /// <summary>
        /// Конвертация полутонового изображения в бинарное, для отображения.
        /// </summary>
        /// <param name="matrix">Полутоновая матрица.</param>
        /// <param name="threshold">Порог.</param>
        /// <param name="low">Цвет до порога.</param>
        /// <param name="high">Цвет после порога.</param>
        public static void Threshold(Matrix matrix, byte threshold, byte low, byte high)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            for (int i = 0; i < matrix.Data.Length; i++)
            {
                // The matrix is overwritten in place. Only values strictly above the threshold
                // become high, so a value equal to the threshold becomes low.
                matrix.Data[i] = matrix.Data[i] > threshold ? high : low;
            }
        }

        /// <summary>
        /// Конвертация полутонового изображения в бинарное.
        /// </summary>
        /// <param name="matrix">Полутоновая матрица.</param>
        /// <param name="threshold">Порог.</param>
        public static BinaryMatrix Threshold(Matrix matrix, byte threshold)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            BinaryMatrix result = new BinaryMatrix(matrix.Width, matrix.Height);
            for (int i = 0; i < matrix.Data.Length; i++)
            {
                // Only values strictly greater than threshold become true, so threshold = 255
                // always yields an all-false result.
                result.Data[i] = (matrix.Data[i] > threshold ? 1 : 0) != 0;
            }

            return result;
        }

        /// <summary>
        /// Конвертация полутонового изображения в бинарное.
        /// </summary>
        /// <param name="matrix">Полутоновая матрица.</param>
        /// <param name="matrixThresholds">Пороговая матрица.</param>
        public static BinaryMatrix Threshold(Matrix matrix, Matrix matrixThresholds)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Verify.Argument.IsNotNull(matrixThresholds, "matrixThresholds");
            // The threshold matrix supplies a separate threshold for each pixel, so its size must
            // match the image exactly.
            Verify.Argument.IsFalse(matrix.Width != matrixThresholds.Width || matrix.Height != matrixThresholds.Height,
                "matrixThresholds", "Размеры матриц не совпадают");

            BinaryMatrix result = new BinaryMatrix(matrix.Width, matrix.Height);
            for (int i = 0; i < matrix.Data.Length; i++)
            {
                // The comparison is strict, so a pixel equal to its own threshold becomes false.
                result.Data[i] = matrix.Data[i] > matrixThresholds.Data[i];
            }

            return result;
        }
    }
}
