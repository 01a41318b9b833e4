/*
 * Symbol kind of a position; mixed alphabets yield Unknown.
 */
namespace Recar2
{
	public enum StencilSymbolType
	{
        Unknown,
		Digit,
		Letter
	}
}
