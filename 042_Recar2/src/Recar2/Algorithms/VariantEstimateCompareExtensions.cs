using Dalledor;
using System.Linq;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Представляет методы высшего порядка сравнения объектов <see cref="VariantEstimate"/>.
    /// </summary>
    public static class VariantEstimateCompareExtensions
    {
        /// <summary>
        /// Сравнивает данную оценку варианта с заданной оценкой варианта
        /// и определяет, является ли данная оценка более сильной.
        /// </summary>
        public static bool IsBetterThan(this VariantEstimate estimate, VariantEstimate anotherEstimate)
        {
            // Both estimates are required; a null on either side throws rather than counting as
            // worse.
            Verify.Argument.IsNotNull(estimate, nameof(estimate));
            Verify.Argument.IsNotNull(anotherEstimate, nameof(anotherEstimate));

            // Confidence is weighted by the stencil weight; 0.9 at weight 0.5 gives 0.45 and loses
            // to 0.6 at weight 1. Equal products mean neither is better.
            return (estimate.Confidence * estimate.StencilWeight) > (anotherEstimate.Confidence * anotherEstimate.StencilWeight);
        }

        public static bool IsBetterThan(this SRVariant variant, SRVariant anotherVariant)
        {
            Verify.Argument.IsNotNull(variant, nameof(variant));
            Verify.Argument.IsNotNull(anotherVariant, nameof(anotherVariant));

            // More recognised symbols wins outright, but the weighted estimate can also win when
            // this variant has fewer recognised symbols, so the check is not a strict tie-breaker.
            return variant.Symbols.Count(s => s.IsRecognized) > anotherVariant.Symbols.Count(s => s.IsRecognized)
                || variant.Estimate.IsBetterThan(anotherVariant.Estimate);
        }
    }
}
