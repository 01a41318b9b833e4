/*
 * Three severity levels, Information, Warning and Error; default(ExceptionFormStyle) is
 * Information.
 */
namespace Dalledor.Diagnostics
{
	public enum ExceptionFormStyle
	{
		Information,
		Warning,
		Error
	}
}
