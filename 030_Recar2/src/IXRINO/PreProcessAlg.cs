/*
 * Before recognition, paints over long runs of nearly equal brightness, such as frame lines, with
 * a chosen brightness, changing the matrix data in place.
 */
namespace Recar2.IXRINO
{
    using System;
    using Dalledor;
    using Dalledor.Imaging;
    using Dalledor.Setup;
    using Dalledor.Setup.Settings;
    using Dalledor.Verify;

    public sealed class PreProcessAlg
    {
        /// <summary>
        /// A setting from 0 to 255, defaulting to 8. Neighbouring pixels closer than this in
        /// brightness count as one line.
        /// </summary>
        [Setting("Минимальная разница яркости", Defaults.DiffBright2NeighboringPixels, 0, 255,
            Description = "Минимальная разница яркости соседних пикселей одной линии")]
        public int DiffBright2NeighboringPixels { get; set; }

        public PreProcessAlg()
        {
            this.SetDefaults();
        }

        public void SetDefaults()
        {
            DiffBright2NeighboringPixels = Defaults.DiffBright2NeighboringPixels;
        }

        public static class Defaults
        {
            public const int DiffBright2NeighboringPixels = 8;
        }

        /// <summary>
        /// Scans the data as one flat array, so a run continues across row ends; lastPosition marks
        /// where the current run started.
        /// </summary>
        public void PreProcessImage(Matrix matrix, byte maxBrightness)
        {
            Argument.IsNotNull(matrix, "matrix");

            var data = matrix.Data;
            int halfHeight = matrix.Height / 2;
            int lineSize = 0;
            int lastPosition = 0;
            byte lastByte = data[0];
            for (int i = 1; i < data.Length; i++)
            {
                byte b = data[i];
                if (Math.Abs(lastByte - b) < DiffBright2NeighboringPixels)
                {
                    lineSize++;
                }
                else
                {
                    lineSize = 0;
                    lastPosition = i;
                }
                lastByte = b;
                // Часть пикселей значима если найдена линия ее длина превышает половину
                // высоты распознавателя
                if (lineSize >= halfHeight)
                {
                    // закрашиваем рамку
                    for (int j = lastPosition; j < i; j++)
                    {
                        // With matrix height 20, halfHeight is 10. Ten similar steps after run
                        // start s paint s..s+9 and move lastPosition to s+10. lineSize is not
                        // reset, so each further similar pixel paints the one before it.
                        data[j] = maxBrightness;
                    }
                    // скорректируем последнее положение
                    lastPosition = i;
                }
            }
        }
    }
}
