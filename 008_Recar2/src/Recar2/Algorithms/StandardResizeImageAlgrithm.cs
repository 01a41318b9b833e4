/*
 * Works out the scales that map two reference plate sizes onto the convenient plate size, sorted
 * by descending X. If both plates give approximately the same scale, one scale computed for their
 * averaged size is produced. Otherwise matrixCount chooses the method. Zero steps adaptively from
 * the larger plate down to the smaller one, one keeps the plates unscaled, and higher counts
 * interpolate evenly between the two plates. Each result carries its scale along with both plate
 * sizes rescaled by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.ImgLib;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.RecogStencil;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Recar2.Algorithms
{
    public class StandardResizeImageAlgrithm : IResizeImageAlgorithm
    {
        public IEnumerable<ExtScale> GetScales(
            Size matrixSize, PlateSize realSize1, PlateSize realSize2, int matrixCount,
            ConvenientAlgorithmParameters parameters, RecogStencilAlgParameters recogParameters)
        {
            return GetScales(
                Utility.GetPlateSizeInPixels(matrixSize, realSize1, ConvenientAlgorithmParameters.Minimum.PlateSize),
                Utility.GetPlateSizeInPixels(matrixSize, realSize2, ConvenientAlgorithmParameters.Minimum.PlateSize),
                ConvenientAlgorithmParameters.Minimum.PlateSize, parameters.ConvenientPlateSize, matrixCount)
                .OrderByDescending(s => s.X);
        }

        private IEnumerable<ExtScale> GetScales(
            Size realSize1, Size realSize2, Size plateMinSize, Size convenientSize, int matrixCount)
        {
            Argument.IsFalse(realSize1.Width == 0 || realSize1.Height == 0, "realSize1", "Width or height is zero.");
            Argument.IsFalse(realSize2.Width == 0 || realSize2.Height == 0, "realSize2", "Width or height is zero.");

            // Plates are ordered by height, and width breaks a tie. When both sizes are identical,
            // minRealZone and maxRealZone are both realSize2.
            var minRealZone = realSize1.Height < realSize2.Height || (realSize1.Height == realSize2.Height && realSize1.Width < realSize2.Width)
                ? realSize1
                : realSize2;
            var maxRealZone = realSize1.Height > realSize2.Height || (realSize1.Height == realSize2.Height && realSize1.Width > realSize2.Width)
                ? realSize1
                : realSize2;

            if (Utility.GetScale(convenientSize, realSize1).ApproximatelyEquals(Utility.GetScale(convenientSize, realSize2)))
            {
                // The averaged size uses integer division, so 81 and 90 average to 85.
                var avgScale = Utility.GetScale(convenientSize, new Size((realSize1.Width + realSize2.Width) / 2, (realSize1.Height + realSize2.Height) / 2));
                yield return new ExtScale(
                    avgScale,
                    minRealZone.ApplyScale(avgScale), maxRealZone.ApplyScale(avgScale));
                yield break;
            }

            switch (matrixCount)
            {
                // Starting from the larger plate, each pass produces a scale for the current zone
                // and then derives a smaller zone from it. Stepping stops once the height no
                // longer exceeds the smaller plate, once the scale approximately matches the final
                // one, or after Maximum.MatrixCount passes. The scale for the smaller plate is
                // always produced last.
                case 0:
                    var height = maxRealZone.Height;
                    var currentZone = maxRealZone;
                    for (var i = 0; height > minRealZone.Height && i < ConvenientAlgorithmParameters.Maximum.MatrixCount; ++i)
                    {
                        var scale = Utility.GetScale(convenientSize, currentZone);
                        if (scale.ApproximatelyEquals(Utility.GetScale(convenientSize, minRealZone)))
                        {
                            break;
                        }

                        yield return new ExtScale(scale, minRealZone.ApplyScale(scale), maxRealZone.ApplyScale(scale));

                        // The next zone's height is the minimum plate height divided by this
                        // scale's Y. Its width uses the mean of the current and smaller zones'
                        // aspect ratios. For example, ratios of 4.0 and 3.0 give 3.5, so a height
                        // of 30 yields a width of 105.
                        var secondH = (int)Math.Round(plateMinSize.Height / scale.Y);
                        var secondW = (int)Math.Round(((double)currentZone.Width / currentZone.Height + 
                            (double)minRealZone.Width / minRealZone.Height) / 2 * secondH);
                        currentZone = new Size(secondW, secondH);
                        height = secondH;
                    }

                    var lastScale = Utility.GetScale(convenientSize, minRealZone);
                    var lastMinZone = minRealZone.ApplyScale(lastScale);
                    var lastMaxZone = maxRealZone.ApplyScale(lastScale);
                    yield return new ExtScale(lastScale, lastMinZone, lastMaxZone);
                    break;
                case 1:
                    yield return new ExtScale(Scale.Default, minRealZone, maxRealZone);
                    break;
                // Sizes are interpolated linearly between the smaller and larger plates. For
                // example, with 3 matrixes and widths 40 and 100, coefX is 30, giving widths 40,
                // 70 and 100. A negative count produces no scales.
                default:
                    double coefX = (maxRealZone.Width - minRealZone.Width) / (double)(matrixCount - 1);
                    double coefY = (maxRealZone.Height - minRealZone.Height) / (double)(matrixCount - 1);
                    var scales = new LinkedList<Scale>();
                    for (var i = 0; i < matrixCount; ++i)
                    {
                        var width = minRealZone.Width + (int)Math.Round((i * coefX));
                        var zoneHeight = minRealZone.Height + (int)Math.Round((i * coefY));
                        var scale = Utility.GetScale(convenientSize, new SizeF(width, zoneHeight));
                        // A scale approximately equal to one already produced is skipped, so fewer
                        // than matrixCount results may come out.
                        if (!scales.Any(s => s.ApproximatelyEquals(scale)))
                        {
                            scales.AddLast(scale);
                            var minZone = minRealZone.ApplyScale(scale);
                            var maxZone = maxRealZone.ApplyScale(scale);
                            yield return new ExtScale(scale, minZone, maxZone);
                        }
                    }
                    break;
            }
        }
    }
}
