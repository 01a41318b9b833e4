/*
 * Returns true when the first variant's symbol rectangle has a greater Y than the second's; equal
 * Y gives false, and both arguments are checked for null.
 */
namespace Recar2.Algorithms
{
	using Dalledor;

	internal static class PlateVariantExtensions
	{
		public static bool IsCloserToBottomThan(this PlateVariant variant, PlateVariant anotherVariant)
		{
			Verify.Argument.IsNotNull(variant, nameof(variant));
			Verify.Argument.IsNotNull(anotherVariant, nameof(anotherVariant));

			return variant.Variant.SymbolsRect.Y > anotherVariant.Variant.SymbolsRect.Y;
		}
	}
}
