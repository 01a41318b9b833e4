namespace Dalledor.IPL.Algorithms;

using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

/// <summary>
/// Методы преобразования.
/// </summary>
public static class ColorTransform
{
    /// <summary>
    /// Пороговое преобразование.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="threshold">Значение порога.</param>
    /// <param name="low">Значение для выполнения преобразования (на входе меньше порога), например 0.</param>
    /// <param name="high">Значение для выполнения преобразования (на входе больше порога), например 255.</param>
    public static void Threshold(BaseMatrix<byte> matrix, byte threshold, byte low, byte high)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        for (int i = 0; i < matrix.Data.Length; i++)
        {
            // The matrix is overwritten in place. A value equal to threshold counts as below and
            // becomes low.
            matrix.Data[i] = matrix.Data[i] > threshold ? high : low;
        }
    }

    /// <summary>
    /// Двухуровневое пороговое преобразование.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="threshold">Значение порога.</param>
    /// <returns>
    /// Результат выполнения - двухуровневое бинарное изображение.
    /// </returns>
    public static BinaryMatrix Threshold(BaseMatrix<byte> matrix, byte threshold)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var bm = new BinaryMatrix(matrix.Width, matrix.Height);
        for (int i = 0; i < matrix.Data.Length; i++)
        {
            // Strictly greater: pixels equal to threshold become false. Data is assumed to be in
            // the same order in both matrices.
            bm.Data[i] = matrix.Data[i] > threshold;
        }

        return bm;
    }

    /// <summary>
    /// Двухуровневое пороговое преобразование с использованием заданной матрицы порогов.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="matrixThresholds">Матрица порогов.</param>
    /// <returns>Результат выполнения - бинарная матрица.</returns>
    public static BinaryMatrix Threshold(BaseMatrix<byte> matrix, BaseMatrix<byte> matrixThresholds)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsNotNull(matrixThresholds, nameof(matrixThresholds));
        // The sizes must match because thresholds are compared to pixels at the same flat index.
        Verify.Argument.IsFalse(matrix.Width != matrixThresholds.Width || matrix.Height != matrixThresholds.Height, nameof(matrixThresholds), "Размеры матриц не совпадают");

        var bm = new BinaryMatrix(matrix.Width, matrix.Height);
        for (int i = 0; i < matrix.Data.Length; i++)
        {
            bm.Data[i] = matrix.Data[i] > matrixThresholds.Data[i];
        }

        return bm;
    }
}
