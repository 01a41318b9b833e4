using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Verify
{
	/// <summary>
	/// The region check of <see cref="Argument"/> for the library's own rectangle,
	/// <see cref="Dalledor.Primitives.Rectangle"/> (the other overload takes System.Drawing's).
	/// </summary>
	public static partial class Argument
	{
		/// <summary>
		/// Checks that <paramref name="rect"/> lies inside <paramref name="matrix"/>: it has no negative
		/// size and none of its edges is outside the matrix. An empty rectangle inside the matrix passes.
		/// </summary>
		/// <param name="matrix">The image matrix the region is taken from.</param>
		/// <param name="rect">The region to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="rect"/> is not inside <paramref name="matrix"/>.</exception>
		[AssertionMethod]
		public static void IsValidMatrixRect(
			[NotNull] Dalledor.Imaging.IMatrix matrix,
			Dalledor.Primitives.Rectangle rect,
			[InvokerParameterName, CallerArgumentExpression("rect")] string paramName = null)
		{
			ThrowIfNotMatrixRect(matrix, rect.X, rect.Y, rect.Width, rect.Height, paramName);
		}
	}
}
