using System;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    /// <summary>
    /// Вспомогательный класс для работы с цветовыми моделями изображений.
    /// </summary>
    internal static class Utils
    {
        private static readonly Dalledor.Diagnostics.Logs.ILog Log = Dalledor.Diagnostics.Logs.LogManager.GetLog(typeof(Utils));

        /// <summary>
        /// Преобразует цветную матрицу RGB в матрицу YIQ.
        /// </summary>
        /// <param name="rgbMatrix">Матрица RGB.</param>
        /// <param name="yiqMatrix">Матрица YIQ.</param>
        public static void RGBtoYIQ(ColorMatrix rgbMatrix, BaseMatrix<ColorYIQ> yiqMatrix)
        {
            // The output is resized to the source size first, so both arrays can be walked with
            // one index.
            try
            {
                yiqMatrix.Resize(((BaseMatrix<Color24>)rgbMatrix).Width, ((BaseMatrix<Color24>)rgbMatrix).Height);

                Color24[] data1 = ((BaseMatrix<Color24>)rgbMatrix).Data;
                ColorYIQ[] data2 = yiqMatrix.Data;
                for (int index = 0; index < data1.Length; ++index)
                    data2[index] = (ColorYIQ)data1[index];
            }
            catch (Exception e) when (e.IsCritical() == false)
            {
                // Non-critical exceptions are logged and not rethrown, so the caller sees no error
                // and the output may be only partly converted. Exceptions for which IsCritical
                // returns true propagate.
                Log.Error("Ошибка преобразования RGBtoYIQ.", e);
            }
        }

        /// <summary>
        /// Преобразует матрицу YIQ в цветную матрицу RGB.
        /// </summary>
        /// <param name="yiqMatrix">Матрица YIQ.</param>
        /// <param name="rgbMatrix">Матрица RGB.</param>
        public static void YIQtoRGB(BaseMatrix<ColorYIQ> yiqMatrix, ColorMatrix rgbMatrix)
        {
            // Mirrors RGBtoYIQ: the RGB matrix is resized to the YIQ size, then filled element by
            // element.
            try
            {
                ((BaseMatrix<Color24>)rgbMatrix).Resize(yiqMatrix.Width, yiqMatrix.Height);

                Color24[] data1 = ((BaseMatrix<Color24>)rgbMatrix).Data;
                ColorYIQ[] data2 = yiqMatrix.Data;

                for (int index = 0; index < data2.Length; ++index)
                    data1[index] = (Color24)data2[index];
            }
            catch (Exception e) when (e.IsCritical() == false)
            {
                // Handled as in RGBtoYIQ: logged and not rethrown.
                Log.Error("Ошибка преобразования YIQtoRGB.", e);
            }
        }
    }
}
