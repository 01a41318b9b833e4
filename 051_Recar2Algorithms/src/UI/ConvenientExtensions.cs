/*
 * Small helpers for the setup UI. A rectangle counts as specified only with positive width and
 * height. Fractions in 0..1 convert to percents and back, for example 0.25 to 25 and 25 to 0.25.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
	internal static class ConvenientExtensions
	{
		public static bool IsSpecified( this Rectangle rect )
		{
			return rect.Width > 0 && rect.Height > 0;
		}

		public static decimal ToPercent( this double value )
		{
			Verify.Argument.IsInRange( 0.0, value, 1.0, nameof( value ) );
			return (decimal)( 100.0 * value );
		}

		public static decimal ToPercent( this float value )
		{
			Verify.Argument.IsInRange( 0.0, value, 1.0, nameof( value ) );
			return (decimal)( 100.0 * value );
		}

		public static float FromPercent( this decimal value )
		{
			// The lower bound is 0.1, not 0, so a zero percent throws here.
			Verify.Argument.IsInRange( 0.1M, value, 100.0M, nameof( value ) );
			return (float)( value / 100.0M );
		}
	}
}
