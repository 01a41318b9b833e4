/*
 * Holds helpers shared by the resize algorithms and ConvenientAlgorithm. They compute a capped,
 * snapped scale between sizes, rasterize a relative ROI polygon into a binary mask, and convert a
 * configured plate size to pixels with a lower bound.
 */
using System;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	internal static class Utility
	{
		/// <summary>
		/// Helper method to calculate scale.
		/// </summary>
		/// <param name="required">Required size of matrix.</param>
		/// <param name="size">Size that need to be resized.</param>
		/// <returns>Factor.</returns>
		public static Scale GetScale(SizeF required, SizeF size)
		{
			// A zero dimension gives a factor of 0 on that axis. Each factor is then capped at
			// Scale.Default, and the pair is snapped to Scale.Default when both axes are within
			// 0.09 of it.
			var scale = new Scale(size.Width != 0 ? (double)required.Width / size.Width : 0,
				size.Height != 0 ? (double)required.Height / size.Height : 0).LimitZoomIn().ApproximatelyDefault();

			return scale;
		}

		public static BinaryMatrix GetRoiMask(Size size, AreaF roi)
		{
			BinaryMatrix mask = new BinaryMatrix(size.Width, size.Height);
			
			if (!mask.IsEmpty)
			{
				// Fewer than three points cannot form a polygon, so the whole frame is used
				// instead.
				if (roi.Points.Length < 3)
				{
					roi = AreaF.FullRect;
				}
				
				var points = GetFactorAndClippingPoints(roi.Points, size);
				mask.FillPolygon(points);
			}

			return mask;
		}

		private static int Clamp(int value, int min, int max)
		{
			if (value <= min)
			{
				return min;
			}
			else if (value >= max)
			{
				return max;
			}

			return value;
		}

		private static Point[] GetFactorAndClippingPoints(PointF[] points, Size size)
		{
			return Array.ConvertAll<PointF, Point>(points, p =>
			{
				// ROI points are fractions of the frame. They are multiplied by size minus 1, then
				// truncated and clamped into the matrix. For example, an x of 0.5 on a width of
				// 640 gives 319.
				var x = (int)(p.X * (size.Width - 1));
				var y = (int)(p.Y * (size.Height - 1));

				return new Point(Clamp(x, 0, size.Width - 1), Clamp(y, 0, size.Height - 1));
			});
		}

		public static Size GetPlateSizeInPixels(Size matrixSize, PlateSize plateSize, Size minSize)
		{
			Size predictedMinSize;

			switch (plateSize.Mode)
			{
				// Relative sizes are fractions of the matrix, so 0.05 of a 1920-pixel width gives
				// 96. Pixel sizes are taken as they are, truncated to whole numbers.
				case PlateSizeMode.Relative:
					predictedMinSize = new Size((int)(plateSize.Position.Width * matrixSize.Width),
						(int)(plateSize.Position.Height * matrixSize.Height));
					break;
				case PlateSizeMode.Pixel:
					predictedMinSize = new Size((int)plateSize.Position.Width, (int)plateSize.Position.Height);
					break;
				default:
					// Any other mode throws.
					throw new ArgumentOutOfRangeException();
			}

			// Width and height are each raised to the minimum on their own, so the original aspect
			// ratio can change.
			if (predictedMinSize.Width < minSize.Width)
			{
				predictedMinSize = new Size(minSize.Width, predictedMinSize.Height);
			}

			if (predictedMinSize.Height < minSize.Height)
			{
				predictedMinSize = new Size(predictedMinSize.Width, minSize.Height);
			}

			return predictedMinSize;
		}
	}
}
