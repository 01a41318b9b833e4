/*
 * Compares two plate variants by the Y of their symbol rectangles. The first one counts as nearer
 * only when its Y is strictly greater.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    internal static class PrimitiveExtensions
    {
        public static bool IsNearThan(this PlateVariant variant, PlateVariant anotherVariant)
        {
            Argument.IsNotNull(variant, "variant");
            Argument.IsNotNull(anotherVariant, "anotherVariant");

            return variant.Variant.SymbolsRect.Y > anotherVariant.Variant.SymbolsRect.Y;
        }
    }
}
