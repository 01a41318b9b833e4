using System.Drawing;
using Dalledor;

namespace Recar2.Controls.Stencils;

/// <summary>
/// The bitmaps load on first access and are then shared by all users.
/// </summary>
internal static class AzStencilResources
{
	/// <summary>
	///   Gets the flag image.
	/// </summary>
	[NotNull]
	public static Lazy<Bitmap> SvgFlagAz { get; } = Utility.LazyLoadBitmap("Recar2.Resources.FlagAz.png");

	/// <summary>
	///   Gets the symbol image.
	/// </summary>
	[NotNull]
	public static Lazy<Bitmap> SvgSymbAz { get; } = Utility.LazyLoadBitmap("Recar2.Resources.SymbAz.png");
}
