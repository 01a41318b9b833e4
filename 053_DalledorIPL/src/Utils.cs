/*
 * Converts whole frames between an RGB ColorMatrix and a YIQ matrix element by element. The
 * destination is first resized to the source's dimensions, so the flat data arrays line up index
 * for index. Non-critical exceptions are logged instead of thrown, so a failed conversion can
 * leave the destination partly written.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    internal static class Utils
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(Utils));

        /// <summary>
        /// Преобразование в пространство YIQ
        /// </summary>
        /// <param name="rgbMatrix">Матрица RGB цветов.</param>
        /// <param name="yiqMatrix">Матрица YIQ цветов.</param>
        public static void RGBtoYIQ(ColorMatrix rgbMatrix, BaseMatrix<ColorYIQ> yiqMatrix)
        {
            try
            {
                // Resizing first lets the loop index both arrays with the same i.
                yiqMatrix.Resize(rgbMatrix.Width, rgbMatrix.Height);
                var rgbColors = rgbMatrix.Data;
                var yiqColors = yiqMatrix.Data;
                for (int i = 0; i < rgbColors.Length; i++)
                    yiqColors[i] = (ColorYIQ)rgbColors[i];
            }
            catch (System.Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка преобразования RGBtoYIQ.", e);
            }
        }

        /// <summary>
        /// Преобразование из пространства YIQ
        /// </summary>
        /// <param name="yiqMatrix">Матрица YIQ цветов.</param>
        /// <param name="rgbMatrix">Матрица RGB цветов.</param>
        public static void YIQtoRGB(BaseMatrix<ColorYIQ> yiqMatrix, ColorMatrix rgbMatrix)
        {
            try
            {
                rgbMatrix.Resize(yiqMatrix.Width, yiqMatrix.Height);
                var rgbColors = rgbMatrix.Data;
                var yiqColors = yiqMatrix.Data;
                // The YIQ-to-RGB cast clamps each channel to 0..255 and truncates, while the
                // forward conversion rounds Y, so a round trip may lose a level.
                for (int i = 0; i < yiqColors.Length; i++)
                    rgbColors[i] = (Color24)yiqColors[i];
            }
            catch (System.Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка преобразования YIQtoRGB.", e);
            }
        }

    }
}
