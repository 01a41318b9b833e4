using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Recar2.Algorithms;

namespace Dalledor.Verify
{
	/// <summary>
	/// Argument checks of the recognition algorithms: a symbol position must exist in the stencil,
	/// and a region must lie inside the frame it is cut from.
	/// </summary>
	public static partial class Argument
	{
		/// <summary>
		/// Checks that <paramref name="position"/> is a symbol position of <paramref name="layout"/>,
		/// that is, from 0 up to the number of its symbols less one.
		/// </summary>
		/// <param name="layout">The symbol layout of a stencil.</param>
		/// <param name="position">The position to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="layout"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="position"/> is not a position of <paramref name="layout"/>.</exception>
		[AssertionMethod]
		public static void IsValidStencilPosition(
			[NotNull] StencilSymbolLayout layout,
			int position,
			[InvokerParameterName, CallerArgumentExpression("position")] string paramName = null)
		{
			if(layout == null)
			{
				throw new ArgumentNullException(nameof(layout));
			}
			ThrowIfNotStencilPosition(layout.Symbols.Length, position, paramName);
		}

		/// <summary>
		/// Checks that <paramref name="position"/> is a symbol position of <paramref name="stencil"/>
		/// (see <see cref="Recar2.PlateStencil.HasPosition(int)"/>).
		/// </summary>
		/// <param name="stencil">The plate stencil.</param>
		/// <param name="position">The position to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stencil"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="position"/> is not a position of <paramref name="stencil"/>.</exception>
		[AssertionMethod]
		public static void IsValidStencilPosition(
			[NotNull] Recar2.PlateStencil stencil,
			int position,
			[InvokerParameterName, CallerArgumentExpression("position")] string paramName = null)
		{
			if(stencil == null)
			{
				throw new ArgumentNullException(nameof(stencil));
			}
			if(!stencil.HasPosition(position))
			{
				ThrowIfNotStencilPosition(stencil.SymbolCount, position, paramName);
			}
		}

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
			System.Drawing.Rectangle rect,
			[InvokerParameterName, CallerArgumentExpression("rect")] string paramName = null)
		{
			ThrowIfNotMatrixRect(matrix, rect.X, rect.Y, rect.Width, rect.Height, paramName);
		}

		private static void ThrowIfNotStencilPosition(int symbolCount, int position, string paramName)
		{
			if(position < 0 || position >= symbolCount)
			{
				throw new ArgumentOutOfRangeException(paramName, position,
					string.Format(CultureInfo.InvariantCulture, "The stencil has no symbol position {0} (it has {1} symbols).", position, symbolCount));
			}
		}

		private static void ThrowIfNotMatrixRect(Dalledor.Imaging.IMatrix matrix, int x, int y, int width, int height, string paramName)
		{
			if(matrix == null)
			{
				throw new ArgumentNullException(nameof(matrix));
			}
			// Right and bottom edges are computed in long so that a huge size cannot wrap around.
			if(x < 0 || y < 0 || width < 0 || height < 0 ||
				(long)x + width > matrix.Width || (long)y + height > matrix.Height)
			{
				throw new ArgumentOutOfRangeException(paramName,
					string.Format(CultureInfo.InvariantCulture,
						"Rectangle {{X={0}, Y={1}, Width={2}, Height={3}}} is not inside the {4}x{5} matrix.",
						x, y, width, height, matrix.Width, matrix.Height));
			}
		}
	}
}
