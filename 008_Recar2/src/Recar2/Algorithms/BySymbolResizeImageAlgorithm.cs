/*
 * Turns the two configured real plate sizes into the scales used by the by-symbol resize strategy.
 * Both sizes are first converted to pixels and checked against the recognizer's minimum and
 * maximum plate window. If both already fit, one unscaled entry is produced. Otherwise the image
 * is shrunk so the larger plate fits the maximum size, and a second scale is added when that would
 * make the smaller plate too small. The results are sorted by ascending horizontal factor.
 */
using System.Collections.Generic;
using System.Linq;
using Recar2.Algorithms.ResizeAlgorithm;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	public class BySymbolResizeImageAlgorithm : IResizeImageAlgorithm
	{
		public IEnumerable<ExtScale> GetScales(ResizeContext resizeContext)
		{
			// GetPlateSizeInPixels raises each dimension to at least
			// ConvenientAlgorithmParameters.Minimum.PlateSize before the window check.
			var scales = GetScales(
				Utility.GetPlateSizeInPixels(resizeContext.MatrixSize, resizeContext.RealSize1, ConvenientAlgorithmParameters.Minimum.PlateSize),
				Utility.GetPlateSizeInPixels(resizeContext.MatrixSize, resizeContext.RealSize2, ConvenientAlgorithmParameters.Minimum.PlateSize),
				new Size(resizeContext.RecogParameters.MinPlateWidth, resizeContext.RecogParameters.MinPlateHeight),
				new Size(resizeContext.RecogParameters.MaxPlateWidth, resizeContext.RecogParameters.MaxPlateHeight));

			// Sorting by ascending X puts the strongest shrink first.
			return scales.OrderBy(s => s.X);
		}

		private IEnumerable<ExtScale> GetScales(Size realSize1, Size realSize2, Size minSize, Size maxSize)
		{
			Dalledor.Verify.Argument.IsFalse(realSize1.Width == 0 || realSize1.Height == 0, "realSize1", "Width or height is zero.");
			Dalledor.Verify.Argument.IsFalse(realSize2.Width == 0 || realSize2.Height == 0, "realSize2", "Width or height is zero.");

			// The split is by height only. When the heights are equal, realSize2 becomes the
			// minimum and realSize1 the maximum.
			var minRealSize = realSize1.Height < realSize2.Height ? realSize1 : realSize2;
			var maxRealSize = realSize1.Height >= realSize2.Height ? realSize1 : realSize2;

			if (minRealSize.Width >= minSize.Width && minRealSize.Height >= minSize.Height
				&& maxRealSize.Width <= maxSize.Width && maxRealSize.Height <= maxSize.Height)
			{
				yield return new ExtScale(Scale.Default, minRealSize, maxRealSize);
				yield break;
			}

			// GetScale caps the factors at Scale.Default, so this step can only shrink. The
			// smaller plate is then measured at the same factor. For example, a maximum height of
			// 60 against a larger plate of 120 gives 0.5, and a smaller plate of 40 becomes 20.
			var maxScale = Utility.GetScale(maxSize, maxRealSize);
			var reqMinSize = minRealSize.ApplyScale(maxScale);
			yield return new ExtScale(maxScale, reqMinSize, maxRealSize);

			// The second scale is needed only if the shrink above pushed the smaller plate below
			// the minimum window. It sizes the smaller plate to the minimum instead, and the
			// larger plate follows at that factor.
			if (reqMinSize.Width < minSize.Width || reqMinSize.Height < minSize.Height)
			{
				var minScale = Utility.GetScale(minSize, minRealSize);
				var size = maxRealSize.ApplyScale(minScale);
				yield return new ExtScale(minScale, minRealSize, size);
			}
		}
	}
}
