/*
 * Three visual theme identifiers; default(ThemeTypes), value zero, is WindowsXP.
 */
namespace Dalledor.Controls
{
	public enum ThemeTypes
	{
		WindowsXP,
		Office2000,
		Office2003
	}
}
