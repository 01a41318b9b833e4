namespace Recar2.Controls;

/// <summary>
/// Conversions of design-space sizes to whole pixels.
/// </summary>
internal static class SingleExtensions
{
	/// <summary>
	/// Drops the fraction, rounding toward zero: 84.9f gives 84.
	/// </summary>
	public static int TruncateToInt32(this float value) => (int)value;
}
