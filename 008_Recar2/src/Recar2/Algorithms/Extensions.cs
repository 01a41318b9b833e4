using System;
using System.Runtime.CompilerServices;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	internal static partial class Extensions
	{
		private const double PlateZoneSizeTolerance = 0.09;

		/// <summary>
		/// Apply scale.
		/// </summary>
		/// <returns>Returns resulted size.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Size ApplyScale(this Size size, Scale scale) => 
			new Size((int)Math.Round(scale.X * size.Width), (int)Math.Round(scale.Y * size.Height));

		/// <summary>
		/// Apply scale.
		/// </summary>
		/// <returns>Returns resulted size.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Size ApplyScale(this Size size, ExtScale scale) =>
			new Size((int)Math.Round(scale.X * size.Width), (int)Math.Round(scale.Y * size.Height));

		/// <summary>
		/// Limit zoom to max value.
		/// </summary>
		/// <returns>Returns scale resulted.</returns>
		public static Scale LimitZoomIn(this Scale scale) =>
			new Scale(Math.Min(scale.X, Scale.Default.X), Math.Min(scale.Y, Scale.Default.Y));

		/// <summary>
		/// Check if is approximately equals.
		/// </summary>
		/// <returns>Returns true if equals.</returns>
		public static bool ApproximatelyEquals(this Scale scale1, Scale scale2) =>
			Math.Abs(scale1.X - scale2.X) < PlateZoneSizeTolerance && Math.Abs(scale1.Y - scale2.Y) < PlateZoneSizeTolerance;

		/// <summary>
		/// Round in default.
		/// </summary>
		/// <returns>Returns scale resulted.</returns>
		public static Scale ApproximatelyDefault1(this Scale scale)
		{
			double x = scale.X, y = scale.Y;

			if (Math.Abs(x - Scale.Default.X) < PlateZoneSizeTolerance)
			{
				x = Scale.Default.X;
			}

			if (Math.Abs(y - Scale.Default.Y) < PlateZoneSizeTolerance)
			{
				y = Scale.Default.Y;
			}

			return new Scale(x, y);
		}

		/// <summary>
		/// Round in default.
		/// </summary>
		/// <returns>Returns scale resulted.</returns>
		public static Scale ApproximatelyDefault(this Scale scale) => scale.ApproximatelyEquals(Scale.Default) ? Scale.Default : scale; 
	}
}
