/*
 * Two plate color schemes; PlateStencil.Undefined uses BlackOnWhite.
 */
namespace Recar2
{
	public enum StencilColor
	{
		BlackOnWhite,
		WhiteOnBlack
	}
}
