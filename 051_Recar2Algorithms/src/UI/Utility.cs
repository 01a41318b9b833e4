/*
 * Decides whether an image or size is too small to work with. Null, empty, or narrower or shorter
 * than the minimum ROI of ConvenientAlgorithmParameters counts as empty. A width exactly equal to
 * the minimum passes, and one less fails. There are overloads for Dalledor and System.Drawing
 * sizes, and the nullable forms treat a missing value as empty.
 */
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Primitives;
using Dalledor.Video;
using System.Drawing;
using Size = Dalledor.Primitives.Size;

namespace Recar2.Algorithms.UI
{
	internal static class Utility
	{
		public static bool MatrixIsConsideredEmpty( IImageMatrix imageMatrix )
		{
			// Short-circuit evaluation ensures Width and Height are read only after the null and
			// IsEmpty checks pass.
			return imageMatrix == null || imageMatrix.IsEmpty || imageMatrix.Width < ConvenientAlgorithmParameters.Minimum.Roi.Width || imageMatrix.Height < ConvenientAlgorithmParameters.Minimum.Roi.Height;
		}

		public static bool ImageSizeIsConsideredEmpty( Size size )
		{
			return size.IsEmpty || size.Width < ConvenientAlgorithmParameters.Minimum.Roi.Width || size.Height < ConvenientAlgorithmParameters.Minimum.Roi.Height;
		}

		public static bool ImageSizeIsConsideredEmpty( Size? size )
		{
			return !size.HasValue || ImageSizeIsConsideredEmpty( size.Value );
		}

		/// <summary>
		/// Same rule as the Dalledor Size overload, for System.Drawing sizes; null counts as empty.
		/// </summary>
		public static bool ImageSizeIsConsideredEmpty( System.Drawing.Size size )
		{
			return size.IsEmpty || size.Width < ConvenientAlgorithmParameters.Minimum.Roi.Width || size.Height < ConvenientAlgorithmParameters.Minimum.Roi.Height;
		}

		public static bool ImageSizeIsConsideredEmpty( System.Drawing.Size? size )
		{
			return !size.HasValue || ImageSizeIsConsideredEmpty( size.Value );
		}
	}
}
