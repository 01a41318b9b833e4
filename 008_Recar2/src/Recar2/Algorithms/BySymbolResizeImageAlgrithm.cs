/*
 * Works out the image scales at which two reference plate sizes fall inside the pixel range set by
 * the recognition parameters. The public GetScales converts both plate sizes to pixels, calls the
 * private iterator, and sorts its results by ascending X. If both plates already fit, one default
 * scale is produced. Otherwise the first scale is fitted to the larger plate against the maximum
 * size. A second scale, fitted to the smaller plate against the minimum size, is added only when
 * the first one shrinks the smaller plate below the minimum.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class BySymbolResizeImageAlgrithm : IResizeImageAlgorithm
    {
        public IEnumerable<ExtScale> GetScales(
            Size matrixSize, PlateSize realSize1, PlateSize realSize2, int matrixCount,
            ConvenientAlgorithmParameters parameters, RecogStencilAlgParameters recogParameters)
        {
            return GetScales(
                Utility.GetPlateSizeInPixels(matrixSize, realSize1, ConvenientAlgorithmParameters.Minimum.PlateSize),
                Utility.GetPlateSizeInPixels(matrixSize, realSize2, ConvenientAlgorithmParameters.Minimum.PlateSize),
                new Size(recogParameters.MinPlateWidth, recogParameters.MinPlateHeight),
                new Size(recogParameters.MaxPlateWidth, recogParameters.MaxPlateHeight),
                matrixCount)
                .OrderBy(s => s.X);
        }

        private IEnumerable<ExtScale> GetScales(
            Size realSize1, Size realSize2, Size minSize, Size maxSize, int matrixCount)
        {
            Argument.IsFalse(realSize1.Width == 0 || realSize1.Height == 0, "realSize1", "Width or height is zero.");
            Argument.IsFalse(realSize2.Width == 0 || realSize2.Height == 0, "realSize2", "Width or height is zero.");

            // The plates are told apart by height alone; with equal heights the minimum is
            // realSize2 and the maximum is realSize1, so the two never refer to the same argument.
            var minRealSize = realSize1.Height < realSize2.Height ? realSize1 : realSize2;
            var maxRealSize = realSize1.Height >= realSize2.Height ? realSize1 : realSize2;

            // Width and height are checked separately, so a plate that is wide enough but too
            // short still falls through to rescaling.
            if (minRealSize.Width >= minSize.Width && minRealSize.Height >= minSize.Height &&
                maxRealSize.Width <= maxSize.Width && maxRealSize.Height <= maxSize.Height)
            {
                yield return new ExtScale(Scale.Default, minRealSize, maxRealSize);
                yield break;
            }

            var maxScale = Utility.GetScale(maxSize, maxRealSize);
            var reqMinSize = minRealSize.ApplyScale(maxScale);
            yield return new ExtScale(maxScale, reqMinSize, maxRealSize);

            // The smaller plate size after the first scale is compared against the minimum in both
            // dimensions; if either is too small, a second scale is derived from minSize and the
            // unscaled smaller plate.
            if (reqMinSize.Width < minSize.Width || reqMinSize.Height < minSize.Height)
            {
                var scale = Utility.GetScale(minSize, minRealSize);
                var size = maxRealSize.ApplyScale(scale);
                yield return new ExtScale(scale, minRealSize, size);
            }
        }
    }
}
