/*
 * Computes the scales that bring the two configured real plate sizes to the convenient plate size,
 * returned in descending order of horizontal factor. If both sizes need nearly the same scale, one
 * averaged scale is returned. Otherwise the matrix count picks the mode. A count of 0 steps
 * adaptively from the larger plate down to the smaller one. A count of 1 returns one unscaled
 * entry. Larger counts interpolate evenly between the two sizes. Each entry carries the smaller
 * and larger plate sizes as they look after scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Recar2.Algorithms.ResizeAlgorithm;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	public class StandardResizeImageAlgorithm : IResizeImageAlgorithm
	{
		public IEnumerable<ExtScale> GetScales(ResizeContext resizeContext)
		{
			var plateMinSize = ConvenientAlgorithmParameters.Minimum.PlateSize;
			var scales = GetScales(
				Utility.GetPlateSizeInPixels(resizeContext.MatrixSize, resizeContext.RealSize1, plateMinSize),
				Utility.GetPlateSizeInPixels(resizeContext.MatrixSize, resizeContext.RealSize2, plateMinSize),
				plateMinSize,
				resizeContext.ConvenientParameters.ConvenientPlateSize,
				resizeContext.MatrixCount);

			return scales.OrderByDescending(s => s.X);
		}

		private IEnumerable<ExtScale> GetScales(Size realSize1, Size realSize2, Size plateMinSize, Size convenientSize, int matrixCount)
		{
			Dalledor.Verify.Argument.IsFalse(realSize1.Width == 0 || realSize1.Height == 0, "realSize1", "Width or height is zero.");
			Dalledor.Verify.Argument.IsFalse(realSize2.Width == 0 || realSize2.Height == 0, "realSize2", "Width or height is zero.");

			// Ties in height are broken by width. If both sizes are identical, realSize2 is used
			// as both the minimum and the maximum.
			var minRealZone = realSize1.Height < realSize2.Height || (realSize1.Height == realSize2.Height && realSize1.Width < realSize2.Width) ? realSize1 : realSize2;
			var maxRealZone = realSize1.Height > realSize2.Height || (realSize1.Height == realSize2.Height && realSize1.Width > realSize2.Width) ? realSize1 : realSize2;

			// ApproximatelyEquals allows up to 0.09 difference on each axis. The average size uses
			// integer division.
			if (Utility.GetScale(convenientSize, realSize1).ApproximatelyEquals(Utility.GetScale(convenientSize, realSize2)))
			{
				var p = Utility.GetScale(convenientSize, new Size((realSize1.Width + realSize2.Width) / 2, (realSize1.Height + realSize2.Height) / 2));
				yield return new ExtScale(p, minRealZone.ApplyScale(p), maxRealZone.ApplyScale(p));
				yield break;
			}

			switch (matrixCount)
			{
				// Each step yields the scale for the current zone. The next zone's height is the
				// one that the plate minimum height reaches at that scale, and its width comes
				// from the mean aspect ratio of the current zone and the smaller zone. The loop
				// stops at the smaller zone's height, at a scale close to the smaller zone's
				// scale, or after Maximum.MatrixCount steps. The smaller zone's own scale is
				// always added last.
				case 0:
					int max = maxRealZone.Height;
					var current = maxRealZone;
					int m = 0;

					while (max > minRealZone.Height && m < ConvenientAlgorithmParameters.Maximum.MatrixCount)
					{
						var scale = Utility.GetScale(convenientSize, current);

						if (scale.ApproximatelyEquals(Utility.GetScale(convenientSize, minRealZone)))
						{
							break;
						}

						yield return new ExtScale(scale, minRealZone.ApplyScale(scale), maxRealZone.ApplyScale(scale));

						// For example, with a plate minimum height of 10 and a scale.Y of 0.25,
						// the next zone height is 40.
						int actualMax = (int)Math.Round(plateMinSize.Height / scale.Y);
						int m1 = (int)Math.Round(((double)current.Width / current.Height + (double)minRealZone.Width / minRealZone.Height) / 2 * actualMax);
						current = new Size(m1, actualMax);
						max = actualMax;

						m++;
					}

					var minScale = Utility.GetScale(convenientSize, minRealZone);
					yield return new ExtScale(minScale, minRealZone.ApplyScale(minScale), maxRealZone.ApplyScale(minScale));
					break;

				case 1:
					// The real zone sizes pass through unchanged.
					yield return new ExtScale(Scale.Default, minRealZone, maxRealZone);
					break;

				default:
					// Sizes are spaced evenly from the smaller zone to the larger one. For
					// example, heights 20 and 60 with a count of 3 give a step of 20, so the
					// heights are 20, 40 and 60.
					double coefX = ((double)maxRealZone.Width - minRealZone.Width) / (matrixCount - 1);
					double coefY = ((double)maxRealZone.Height - minRealZone.Height) / (matrixCount - 1);

					var scales = new LinkedList<Scale>();

					for (var i = 0; i < matrixCount; i++)
					{
						var width = minRealZone.Width + (int)Math.Round(i * coefX);
						var height = minRealZone.Height + (int)Math.Round(i * coefY);
						var scale = Utility.GetScale(convenientSize, new SizeF(width, height));

						// Scales that nearly match one already produced are skipped, so fewer than
						// matrixCount entries can come out.
						if (!scales.Any(s => s.ApproximatelyEquals(scale)))
						{
							scales.AddLast(scale);
							yield return new ExtScale(scale, minRealZone.ApplyScale(scale), maxRealZone.ApplyScale(scale));
						}
					}

					break;
			}
		}
	}
}
